/*
 * Checks how HolidayViewModel splits a comma-separated holiday entry into name, date and calendar
 * code, and that every entry in the Holidays.txt copied beside the tests parses. A missing or
 * unreadable date is expected to give DateTime.MinValue, and a missing code 0.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using AutoMate.Triggers.Stock.UI.ViewModels;
using Xunit;

namespace AutoMate.Triggers.Stock.UI.Tests
{
    public class HolidayViewModelTests
    {
        [Theory]
        [InlineData("New Year,2026-01-01,1", "2026-01-01", 1)]
        [InlineData("New Year,2026-01-01", "2026-01-01", 0)]
        [InlineData("New Year", null, 0)]
        [InlineData("New Year,not a date,1", null, 1)]
        public void EntryGivesNameDateAndCode(string entry, string date, int code)
        {
            var holiday = new HolidayViewModel(entry);

            Assert.Equal("New Year", holiday.Name);
            // Expected dates are parsed with the invariant culture, so the ISO strings read alike
            // on any machine; null stands for DateTime.MinValue.
            Assert.Equal(date == null ? DateTime.MinValue : DateTime.Parse(date, CultureInfo.InvariantCulture), holiday.Date);
            Assert.Equal(code, holiday.CalendarCode);
        }

        [Fact]
        public void NonNumericCodeThrows()
        {
            // An unreadable date falls back to MinValue, but a non-numeric code is expected to
            // throw.
            Assert.Throws<FormatException>(() => new HolidayViewModel("New Year,2026-01-01,first"));
        }

        [Fact]
        public void EveryShippedHolidayParsesToARealDate()
        {
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Holidays.txt"))
                .Where(line => line.Trim().Length > 0).ToArray();
            // Lines starting with '[' are section headers; every other non-blank line is an entry.
            string[] entries = lines.Where(line => !line.StartsWith("[")).ToArray();

            // The editor reads the text before the first '[' as nothing and a section's name up to ']'.
            Assert.StartsWith("[", lines[0]);
            Assert.All(lines.Except(entries), section => Assert.Contains("]", section));
            Assert.NotEmpty(entries);
            // MinValue is the fallback for a missing or unreadable date, so it marks an entry that
            // failed to parse.
            Assert.All(entries, entry => Assert.NotEqual(DateTime.MinValue, new HolidayViewModel(entry).Date));
        }
    }
}
