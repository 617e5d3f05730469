/*
 * Does calendar arithmetic with plain integer indexes. Months are numbered one after another from
 * January 1970. Weeks are numbered from a Sunday anchor in 1970 and run Monday through Sunday.
 * MonthDate and WeekDate objects are built from these indexes. GetWeekStartAndEndDate works
 * separately: after Check rejects bad arguments, it walks forward day by day to find the
 * Monday-to-Sunday range for a week of a month, a whole month or a whole year.
 */
using System;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.IDAL;
using TortaVia.NetTrmp.Common.DALFactory;



namespace TortaVia.NetTrmp.Common.BLL
    
{
	//Date
	public static  class Date
	{
	    /// <summary>
        /// 获取时间的月份索引
        /// </summary>
        /// <returns>月份索引</returns>
        public static int GetMonthIdx()
        {
            return GetMonthIdx(DateTime.Now);
        }
        /// <summary>
        /// 获取指定时间的月份索引
        /// </summary>
        /// <param name="date">指定时间</param>
        /// <returns>月份索引</returns>
        public static int GetMonthIdx(DateTime date)
        { 
            // January 1970 gives 1, December 1970 gives 12 and January 1971 gives 13, so
            // consecutive months always differ by exactly one.
            return (date.Year - 1970) * 12 + date.Month;
        }
        /// <summary>
        /// 获取指定月份索引的月份对象(包括具体的开始、结束日期)
        /// </summary>
        /// <param name="monthIdx">月份索引</param>
        /// <returns>月份对象</returns>
        public static MonthDate  GetMonthDate(int monthIdx)
        {
            return new MonthDate(monthIdx);
        }
        /// <summary>
        /// 获取时间的星期索引
        /// </summary>
        /// <returns>星期索引</returns>
        public static int GetWeekIdx()
        {
            return GetWeekIdx(DateTime.Now);
        }
        /// <summary>
        /// 获取指定时间的星期索引
        /// </summary>
        /// <param name="date">指定时间</param>
        /// <returns>星期索引</returns>
        public static int GetWeekIdx(DateTime date)
        { 
            DateTime t1970 = new DateTime(1970, 1, 4);//1970年1月4日，星期日，第1周，周日为周起始时间
            // The day subtracted before dividing makes each index run Monday through Sunday. The
            // Monday after the anchor gives 1, the Sunday six days later still gives 1 (6/7 floors
            // to 0), and the next Monday gives 2. The anchor itself gives 0. Flooring keeps dates
            // before the anchor at zero or negative indexes.
            return (int)Math.Floor(Math.Floor((date.Date - t1970).TotalDays - 1) / 7) + 1;
        }
        /// <summary>
        /// 获取指定索引的星期对象(包括具体的开始、结束日期)
        /// </summary>
        /// <param name="weekIdx">星期索引</param>
        /// <returns>星期对象</returns>
        public static WeekDate GetWeekDate(int weekIdx)
        {
            return new WeekDate(weekIdx);
        }

        /// <summary>
        /// 获取指定时间所在的星期对象(包括具体的开始、结束日期)
        /// </summary>
        /// <param name="date">指定时间</param>
        /// <returns>星期对象</returns>
        public static WeekDate GetWeekDate(DateTime date)
        {
            return new WeekDate(GetWeekIdx(date));
        }

        /// <summary>
        /// 获取指定年、月、周的周对象
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <param name="week">周</param>
        /// <returns>周对象</returns>
        public static WeekDate GetWeekDate(int year, int month, int week)
        {
            DateTime firstDate = new DateTime(year, month, 1);
            // Tries the first of the month and then five more dates, 7 days apart, which reaches
            // every calendar week the month can touch. It returns the first WeekDate whose week,
            // month and year all match, or null when none does.
            for(int i=0;i<=5;i++)
            {
                if (i > 0) firstDate = firstDate.AddDays(7);
                WeekDate wd = GetWeekDate(firstDate);
                if (wd.WeekOfMonth == week && wd.MonthOfYear == month && wd.Year==year)
                    return wd;
            }
            return null;
        }

        /// <summary>
        /// 检查参数是否合法
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="week"></param>
        public static bool Check(int year, int? month, int? week)
        {
            // Throws when an argument is invalid and never returns false. A week needs a month,
            // weeks must be 1 to 5, months 1 to 12, and years 0 to 9999.
            if (week.HasValue && (week.Value < 1 || week.Value > 5))
                throw new ArgumentOutOfRangeException("week");
            if (week.HasValue && !month.HasValue)
                throw new ArgumentNullException("month");
            if (month.HasValue && (month.Value < 1 || month.Value > 12))
                throw new ArgumentOutOfRangeException("month");
            if (year < 0 || year > 9999)
                throw new ArgumentOutOfRangeException("year");
            return true;

        }
        /// <summary>
        /// 获取指定年月周开始时间（某个周的开始时间为周一）和结束时间（某个周的结束时间为周日）
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月，有效值为1-12</param>
        /// <param name="week">周，有效值为1-5</param>
        /// <returns></returns>
        public static TortaVia.NetTrmp.Common.Model.DateRange GetWeekStartAndEndDate(int year, int? month, int? week)
        {
            Check(year, month, week);
            DateTime startDate = DateTime.MinValue;
            if (week.HasValue)
            {
                // Walks forward from the 1st and counts Mondays until the count reaches the
                // requested week. Example: if the 1st is a Wednesday, week 2 stops on the 13th and
                // the range is the 13th to the 19th.
                int mondayCount = 0;
                startDate = new DateTime(year, month.Value, 1);
                while (true)
                {
                    if (startDate.DayOfWeek == DayOfWeek.Monday)
                    {
                        mondayCount++;
                    }
                    if (mondayCount == week.Value)
                    {
                        break;
                    }
                    startDate = startDate.AddDays(1);
                }
                // Asking for a fifth Monday in a month that has only four carries the walk into
                // the next month, and this throws.
                if (startDate.Month != month.Value)
                    throw new ArgumentOutOfRangeException("week");
                return new DateRange(startDate, startDate.AddDays(6));
            }
            else if (month.HasValue)
            {
                DateTime firstMonday = new DateTime(year, month.Value, 1);
                while (firstMonday.DayOfWeek != DayOfWeek.Monday)
                {
                    firstMonday = firstMonday.AddDays(1);
                }
                // Adding 28 days to the first Monday gives the fifth Monday, if the month has one.
                // With a fifth Monday, the range ends on the Sunday after it; without one, it ends
                // on the Sunday before that date. Either way the end may fall in the next month.
                // Example: first Monday on the 5th of a 30-day month: the 33rd overflows, so the
                // range ends on the 2nd of the next month.
                DateTime endDate = firstMonday.AddDays(28);
                if (endDate.Month == month)
                {
                    endDate = endDate.AddDays(6);
                }
                else
                {
                    endDate = endDate.AddDays(-1);
                }
                return new DateRange(firstMonday, endDate);
            }
            else
            {
                DateTime firstMonday = new DateTime(year, 1, 1);
                while (firstMonday.DayOfWeek != DayOfWeek.Monday)
                {
                    firstMonday = firstMonday.AddDays(1);
                }
                // The year's range ends the day before the first Monday of the next year, so the
                // last week that begins in this year is included in full.
                startDate = new DateTime(year + 1, 1, 1);
                while (startDate.DayOfWeek != DayOfWeek.Monday)
                {
                    startDate = startDate.AddDays(1);
                }
                startDate = startDate.AddDays(-1);
                return new DateRange(firstMonday, startDate);
            }
        }
        /// <summary>
        /// 获取某年某月的周数
        /// </summary>
        /// <param name="y"></param>
        /// <param name="m"></param>
        public static int GetMonthWeekNumber(int y, int m)
        {

            //获取下个月第一天
            DateTime dt = new DateTime(y, m, 1);
            // Taking the 1st of the next month and stepping back one day gives the last day of any
            // month, and in December rolls over correctly. That day's WeekDate supplies the week
            // number.
            dt = dt.AddMonths(1);
            //获取本月最后一天是当月的第几周
            return GetWeekDate(dt.AddDays(-1)).WeekOfMonth;

        }

	}
}
