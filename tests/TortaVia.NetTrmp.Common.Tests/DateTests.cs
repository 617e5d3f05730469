using System;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class DateTests
    {
        [Fact]
        public void MonthAndWeekIndexesRoundTrip()
        {
            var date = new DateTime(2021, 4, 14);
            // April 2021 gives 51 * 12 + 4 = 616.
            Assert.Equal(51 * 12 + 4, Date.GetMonthIdx(date));
            var month = Date.GetMonthDate(Date.GetMonthIdx(date));
            Assert.Equal(new DateTime(2021, 4, 1), month.StartDate);
            Assert.Equal(new DateTime(2021, 4, 30), month.EndDate);

            // weeks run Monday to Sunday; Sunday still belongs to the week that began the Monday before
            Assert.Equal(Date.GetWeekIdx(new DateTime(2021, 4, 12)), Date.GetWeekIdx(new DateTime(2021, 4, 18)));
            Assert.Equal(Date.GetWeekIdx(new DateTime(2021, 4, 18)) + 1, Date.GetWeekIdx(new DateTime(2021, 4, 19)));
            var week = Date.GetWeekDate(date);
            Assert.Equal(new DateTime(2021, 4, 12), week.StartDate);
            Assert.Equal(new DateTime(2021, 4, 18), week.EndDate);
            // The first Monday of April 2021 is the 5th, so the week starting on the 12th is week
            // 2 of the month.
            Assert.Equal(2, week.WeekOfMonth);
        }

        [Fact]
        public void WeekOfMonthCountsTheMonthsMondays()
        {
            // Week 1 of May starts on the month's first Monday (3 May), not on 1 May.
            var week = Date.GetWeekDate(2021, 5, 1);
            Assert.Equal(new DateTime(2021, 5, 3), week.StartDate);
            // April 2021 has only four Mondays (5, 12, 19, 26). Week 5 therefore yields null here,
            // while the range call throws.
            Assert.Null(Date.GetWeekDate(2021, 4, 5));
            Assert.Throws<ArgumentOutOfRangeException>(() => Date.GetWeekStartAndEndDate(2021, 4, 5));
            // May 2021 has five Mondays: 3, 10, 17, 24 and 31.
            Assert.Equal(5, Date.GetMonthWeekNumber(2021, 5));
            var range = Date.GetWeekStartAndEndDate(2021, 5, 5);
            // The last week of a month runs on into the next month, here ending on 6 June.
            Assert.Equal(new DateTime(2021, 5, 31), range.StartDate);
            Assert.Equal(new DateTime(2021, 6, 6), range.EndDate);
        }

        [Fact]
        public void MonthRangeRunsFromFirstMondayToBeforeNextMonthsFirstMonday()
        {
            // With no week given, the range covers the whole month. It ends the day before the
            // next month's first Monday.
            var april = Date.GetWeekStartAndEndDate(2021, 4, null);
            var may = Date.GetWeekStartAndEndDate(2021, 5, null);
            Assert.Equal(new DateTime(2021, 4, 5), april.StartDate);
            Assert.Equal(new DateTime(2021, 5, 2), april.EndDate);
            Assert.Equal(new DateTime(2021, 5, 3), may.StartDate);
            Assert.Equal(new DateTime(2021, 6, 6), may.EndDate);

            // With neither month nor week given, the range runs from 2021's first Monday (4 Jan)
            // to the day before 2022's first Monday (3 Jan).
            var year = Date.GetWeekStartAndEndDate(2021, null, null);
            Assert.Equal(new DateTime(2021, 1, 4), year.StartDate);
            Assert.Equal(new DateTime(2022, 1, 2), year.EndDate);
        }

        [Fact]
        public void CheckRefusesOutOfRangeArguments()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => Date.Check(2021, 4, 6));
            // A week given without a month is refused as a null argument, not as a range error.
            Assert.Throws<ArgumentNullException>(() => Date.Check(2021, null, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => Date.Check(2021, 13, null));
            Assert.True(Date.Check(2021, 12, 5));
        }
    }
}
