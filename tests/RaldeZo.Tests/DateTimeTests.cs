/*
 * Pins the date and duration helpers to fixed results: year-month-day spans with Thai wording,
 * ages, duration text in Thai and English, parsing duration text, rounding to a minute step,
 * clearing seconds, SQL date text and elapsed time. Inputs for tests that read the clock are built
 * from DateTime.Today or DateTime.Now, so the expected values hold on any day.
 */
using System;
using System.Globalization;
using Xunit;

namespace RaldeZo.Tests
{
    public class DateTimeTests
    {
        [Fact]
        public void DateSpanCountsAndWritesThaiWords()
        {
            var span = new DateSpan(new DateTime(2019, 11, 15), new DateTime(2021, 2, 20));

            // From 15 November 2019, one year reaches 15 November 2020, three more months reach 15
            // February 2021, and five days are left to 20 February.
            Assert.Equal((1, 3, 5), (span.Years, span.Months, span.Days));
            Assert.Equal("1 ปี 3 เดือน 5 วัน", span.ToStringInThaiWords());
        }

        [Theory]
        [InlineData(2020, 1, 31, 2020, 3, 1, "1 เดือน 1 วัน")]
        [InlineData(2020, 5, 20, 2021, 5, 10, "11 เดือน 21 วัน")]
        [InlineData(2020, 1, 1, 2022, 1, 1, "2 ปี")]
        [InlineData(2022, 1, 1, 2020, 1, 1, "0 วัน")]
        public void DateSpanBorrowsMonthsAndYears(int sy, int sm, int sd, int ey, int em, int ed, string expected)
        {
            // The cases expect zero parts to be left out of the words and an end before the start
            // to give 0 วัน.
            Assert.Equal(expected, new DateSpan(new DateTime(sy, sm, sd), new DateTime(ey, em, ed)).ToStringInThaiWords());
        }

        [Fact]
        public void DateSpanFromStartEndsToday()
        {
            DateTime start = DateTime.Today.AddYears(-2).AddDays(-40);
            var untilToday = new DateSpan(start);
            var until = new DateSpan(start, DateTime.Today);

            Assert.Equal((until.Years, until.Months, until.Days), (untilToday.Years, untilToday.Months, untilToday.Days));
            Assert.Equal(0, new DateSpan(DateTime.Today.AddDays(1)).Days);
        }

        [Fact]
        public void GetYearsOldCountsPassedBirthdays()
        {
            Assert.Equal(30, DateTime.Today.AddYears(-30).AddDays(-1).GetYearsOld());
            // A birthday falling tomorrow has not passed yet, so the age is one less.
            Assert.Equal(29, DateTime.Today.AddYears(-30).AddDays(1).GetYearsOld());
        }

        [Fact]
        public void DurationTextInThaiAndEnglish()
        {
            // The int receiver counts seconds, so 90 gives one minute 30 seconds; the call without
            // a language gives the same Thai text as th.
            Assert.Equal("1น. 30วิ", 90.ToShortTimeString());
            Assert.Equal("1 ชั่วโมง 1 นาที 1 วินาที", 3661.ToLongTimeString());
            Assert.Equal("1 hour 1 minute 1 second", 3661.ToLongTimeString("en"));
            Assert.Equal("1 ชั่วโมง 1 นาที 1 วินาที", 3661.ToLongTimeString("th"));
            // The extra 300 ms keeps the age above five whole minutes while the test runs, and the
            // seconds are not shown.
            Assert.Equal("5 นาที", DateTime.Now.AddMinutes(-5).AddMilliseconds(-300).ToTimeRemainingString());
            Assert.Equal("5น.", DateTime.Now.AddMinutes(-5).AddMilliseconds(-300).ToTimeRemainingStringShort());
        }

        [Fact]
        public void DurationTextDropsZeroPartsAndFallsBack()
        {
            Assert.Equal("1ว. 2ชม. 5วิ", new TimeSpan(1, 2, 0, 5).ToShortTimeString());
            Assert.Equal("0น.", 0.ToShortTimeString());
            Assert.Equal("0 นาที", TimeSpan.FromMilliseconds(500).ToLongTimeString());
            Assert.Equal("2 days 3 hours", new TimeSpan(2, 3, 0, 0).ToLongTimeString("en"));
            Assert.Equal("1 day 2 minutes", new TimeSpan(1, 0, 2, 0).ToLongTimeString("en"));
            Assert.Equal("0 minutes", 0.ToLongTimeString("en"));
        }

        [Theory]
        [InlineData("1ว 2ช 30น", 1, 2, 30, 0)]
        [InlineData("30วิ", 0, 0, 0, 30)]
        [InlineData("01:30:00", 0, 1, 30, 0)]
        [InlineData("2 วัน 3 ชั่วโมง 4 นาที 5 วินาที", 2, 3, 4, 5)]
        [InlineData("30ช", 1, 6, 0, 0)]
        [InlineData("1ว 30วิ", 1, 0, 0, 30)]
        [InlineData("abc", 0, 0, 0, 0)]
        [InlineData("", 0, 0, 0, 0)]
        [InlineData(null, 0, 0, 0, 0)]
        public void ToTimeSpanParsesThaiDurations(string text, int days, int hours, int minutes, int seconds)
        {
            // Units may be short marks or whole Thai words, hh:mm:ss is read too, 30 hours carries
            // into one day six hours, and text with no number, empty text or null gives a zero
            // span.
            Assert.Equal(new TimeSpan(days, hours, minutes, seconds), text.ToTimeSpan());
        }

        [Fact]
        public void ThresholdTimeRoundsUpAndDown()
        {
            var day = new DateTime(2026, 12, 18);
            // The cases expect 10:08:30.250 to go up to 10:15, 10:07:59 down to 10:00 and 10:53 up
            // across the hour to 11:00, while a step of 0 leaves the time as it is.
            Assert.Equal(day.AddHours(10.25), day.Add(new TimeSpan(0, 10, 8, 30, 250)).ToThresholdTime(15));
            Assert.Equal(day.AddHours(10), day.Add(new TimeSpan(10, 7, 59)).ToThresholdTime(15));
            Assert.Equal(day.AddHours(11), day.Add(new TimeSpan(10, 53, 0)).ToThresholdTime(15));
            Assert.Equal(day.Add(new TimeSpan(10, 7, 59)), day.Add(new TimeSpan(10, 7, 59)).ToThresholdTime(0));
        }

        [Fact]
        public void ClearSecondsAndMilliseconds()
        {
            DateTime time = new DateTime(2026, 12, 18, 10, 8, 30, 250);
            Assert.Equal(new DateTime(2026, 12, 18, 10, 8, 0), time.ClearSecond());
            Assert.Equal(new DateTime(2026, 12, 18, 10, 8, 30), time.ClearMilliSeconds());
            Assert.Equal(TimeSpan.FromSeconds(1), TimeSpan.FromMilliseconds(1500).ClearMilliSeconds());
        }

        [Fact]
        public void SqlDateAndElapsed()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // th-TH formats dates in the Thai Buddhist calendar by default, yet the expected text
            // keeps the Gregorian year 2026 in month/day/year order; finally restores the culture
            // for other tests.
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("th-TH");
            try
            {
                Assert.Equal("#03/05/2026#", DateTimeHelper.ToSQLDateString(new DateTime(2026, 3, 5)));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal(TimeSpan.FromHours(26), new DateTime(2026, 1, 1).Elapsed(new DateTime(2026, 1, 2, 2, 0, 0)));
            TimeSpan elapsed = DateTime.Now.AddHours(-1).Elapsed();
            // Without an argument the span runs to now; the upper bound leaves 36 seconds for the
            // time the test takes.
            Assert.InRange(elapsed, TimeSpan.FromHours(1), TimeSpan.FromHours(1.01));
        }
    }
}
