/*
 * Turns a week index into that week's Monday-to-Sunday dates and the year, month and week-of-month
 * of its Monday, all set once in the constructor.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 星期对象：周一至周日，1970年1月5日（周一）所在周索引为 1；周归属其周一所在的年、月，该月第几个周一即第几周
    /// </summary>
    public class WeekDate
    {
        public WeekDate(int weekIdx)
        {
            WeekIdx = weekIdx;
            StartDate = new DateTime(1970, 1, 5).AddDays((weekIdx - 1) * 7);
            EndDate = StartDate.AddDays(6);
            Year = StartDate.Year;
            MonthOfYear = StartDate.Month;
            // A Monday on day 8 gives (8 - 1) / 7 + 1 = 2, while a Monday on any of days 1 to 7
            // gives 1.
            WeekOfMonth = (StartDate.Day - 1) / 7 + 1;
        }

        public int WeekIdx { get; private set; }
        public int Year { get; private set; }
        public int MonthOfYear { get; private set; }
        public int WeekOfMonth { get; private set; }
        public DateTime StartDate { get; private set; }
        public DateTime EndDate { get; private set; }
    }
}
