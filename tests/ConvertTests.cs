/*
 * Covers the text conversions in Dorvitec.Commons and Utils.HashString. Convert here resolves to
 * the Dorvitec.Commons class ahead of System.Convert, because enclosing namespaces are searched
 * before the file's using directives. The cases pin down what each conversion gives for bad, empty
 * or DBNull input, and how the start and length arguments pick a substring.
 */
using System;
using Xunit;

namespace Dorvitec.Commons.Tests
{
    public class ConvertTests
    {
        [Fact]
        public void ConvertToBoolTakesOneAndTrueOnly()
        {
            Assert.True(Convert.ConvertToBool("1"));
            // Surrounding spaces are allowed around "True".
            Assert.True(Convert.ConvertToBool(" True "));
            // Any text other than "1" or "True" gives false, including "yes".
            Assert.False(Convert.ConvertToBool("yes"));
            Assert.False(Convert.ConvertToBool(DBNull.Value));
        }

        [Fact]
        public void ConvertToIntAndDecimalParseTheWholeTextOrASubstring()
        {
            Assert.Equal(2024, Convert.ConvertToInt("2024"));
            // Start 2, length 4 takes "2024" out of "ID2024X".
            Assert.Equal(2024, Convert.ConvertToInt("ID2024X", 2, 4));
            // A start past the end of "123" falls back to parsing the whole text.
            Assert.Equal(123, Convert.ConvertToInt("123", 5, 1));
            Assert.Equal(0, Convert.ConvertToInt("abc"));
            // Start 1 with length 5 runs past the end of "123" and throws rather than falling
            // back.
            Assert.Throws<ArgumentOutOfRangeException>(() => Convert.ConvertToInt("123", 1, 5));

            Assert.Equal(12.5M, Convert.ConvertToDecimal("12.5"));
            // Length -1 takes the rest of the text from index 3, so "EUR12.5" gives "12.5".
            Assert.Equal(12.5M, Convert.ConvertToDecimal("EUR12.5", 3, -1));
            Assert.Equal(0M, Convert.ConvertToDecimal("twelve"));
        }

        [Fact]
        public void ConvertToEnumTakesNamesAndNumbers()
        {
            Assert.Equal(DayOfWeek.Monday, Convert.ConvertToEnum<DayOfWeek>("Monday"));
            // Numbers map by enum value; DayOfWeek counts from Sunday as 0, so 3 is Wednesday.
            Assert.Equal(DayOfWeek.Wednesday, Convert.ConvertToEnum<DayOfWeek>("3"));
            // An unknown name throws instead of giving a default.
            Assert.Throws<ArgumentException>(() => Convert.ConvertToEnum<DayOfWeek>("Someday"));
        }

        [Fact]
        public void ConvertToDateTimeGivesMinValueForBadText()
        {
            Assert.Equal(new DateTime(2026, 12, 13, 8, 30, 0), Convert.ConvertToDateTime("2026-12-13 08:30"));
            // Text that does not parse gives DateTime.MinValue, not an exception.
            Assert.Equal(DateTime.MinValue, Convert.ConvertToDateTime("not a date"));
        }

        [Fact]
        public void ConvertToGuidGivesEmptyForEmptyText()
        {
            Guid guid = Guid.NewGuid();
            Assert.Equal(guid, Convert.ConvertToGuid(guid.ToString()));
            Assert.Equal(Guid.Empty, Convert.ConvertToGuid(""));
            Assert.Equal(Guid.Empty, Convert.ConvertToGuid(DBNull.Value));
        }

        [Fact]
        public void ParseTimeSplitsHoursAndMinutes()
        {
            int hour, minute;
            // With no colon the minute is 0.
            Convert.ParseTime("8", out hour, out minute);
            Assert.Equal((8, 0), (hour, minute));
            // Anything after the minutes, here the seconds, is ignored.
            Convert.ParseTime("8:30:15", out hour, out minute);
            Assert.Equal((8, 30), (hour, minute));
        }

        [Fact]
        public void HashStringGivesTheSha1InBase64()
        {
            // Compares against a fixed expected value for "abc".
            Assert.Equal("qZk+NkcGgWq6PiVxeFDCbJzQ2J0=", Utils.HashString("abc"));
        }
    }
}
