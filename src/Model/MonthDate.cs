/*
 * Turns a month index into that month's year, its month number and its first and last days.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 月份对象：月份索引为 (年-1970)*12+月，1970年1月为 1
    /// </summary>
    public class MonthDate
    {
        public MonthDate(int monthIdx)
        {
            MonthIdx = monthIdx;
            // For index 14, 1970-01-01 plus 13 months gives 1971-02-01; index 1 gives 1970-01-01.
            StartDate = new DateTime(1970, 1, 1).AddMonths(monthIdx - 1);
            // One month later, less one day, gives 1971-02-28 for index 14.
            EndDate = StartDate.AddMonths(1).AddDays(-1);
            Year = StartDate.Year;
            Month = StartDate.Month;
        }

        public int MonthIdx { get; private set; }
        public int Year { get; private set; }
        public int Month { get; private set; }
        public DateTime StartDate { get; private set; }
        public DateTime EndDate { get; private set; }
    }
}
