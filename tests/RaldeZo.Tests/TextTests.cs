/*
 * Tests pin the exact output of the number-to-words helpers, the numeric parsing and base
 * conversion extensions, label, string and HTML helpers, and the exception message extension. Each
 * test passes literal inputs and compares the exact result. No state is shared, so the tests can
 * run in any order.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace RaldeZo.Tests
{
    public class TextTests
    {
        [Fact]
        public void BahtTextWritesAnAmountInThai()
        {
            Assert.Equal("หนึ่งพันสองร้อยสามสิบสี่บาทห้าสิบสตางค์", NumberingHelper.BahtText("1234.50"));
        }

        /// <summary>
        /// Cases cover the special ones-digit form after a tens or higher digit, grouping by
        /// millions, a minus sign, an amount under one baht, and unparsable or empty input, which
        /// yields an empty string.
        /// </summary>
        [Theory]
        [InlineData("1", "หนึ่งบาทถ้วน")]
        [InlineData("11", "สิบเอ็ดบาทถ้วน")]
        [InlineData("21", "ยี่สิบเอ็ดบาทถ้วน")]
        [InlineData("101", "หนึ่งร้อยเอ็ดบาทถ้วน")]
        [InlineData("1000000", "หนึ่งล้านบาทถ้วน")]
        [InlineData("1000001", "หนึ่งล้านเอ็ดบาทถ้วน")]
        [InlineData("21000000", "ยี่สิบเอ็ดล้านบาทถ้วน")]
        [InlineData("-5", "ลบห้าบาทถ้วน")]
        [InlineData("0.25", "ศูนย์บาทยี่สิบห้าสตางค์")]
        [InlineData("3.21", "สามบาทยี่สิบเอ็ดสตางค์")]
        [InlineData("3.01", "สามบาทหนึ่งสตางค์")]
        [InlineData("abc", "")]
        [InlineData("", "")]
        public void BahtTextRules(string amount, string expected)
        {
            Assert.Equal(expected, NumberingHelper.BahtText(amount));
        }

        [Fact]
        public void BahtTextDigitByDigitStang()
        {
            // The trailing argument 2 makes the stang read digit by digit, so ".05" reads as a
            // zero word followed by a five word rather than as a single number.
            Assert.Equal("หนึ่งบาทศูนย์ห้าสตางค์", NumberingHelper.BahtText("1.05", "บาท", "สตางค์", 2));
        }

        /// <summary>
        /// Collapses runs of spaces to one, so the assertions don't depend on how many spaces the
        /// English writer emits between words, e.g. "One  Baht" becomes "One Baht".
        /// </summary>
        private static string Words(string text) => Regex.Replace(text, " +", " ");

        [Fact]
        public void BahtTextInEnglishWritesAnAmountInEnglish()
        {
            // With default arguments the expected text has no currency unit words and ends in
            // "Only".
            Assert.Equal("One Thousand Two Hundred And Thirty Four And Fifty Only", Words(NumberingHelper.BahtTextInEnglish("1234.50")));
        }

        /// <summary>
        /// With units given, "0" yields just "Zero", but "0.50" still names zero baht. A single
        /// fraction digit counts as tens, so "5.5" is fifty satang.
        /// </summary>
        [Theory]
        [InlineData("0", "Zero")]
        [InlineData("15", "Fifteen Baht Only")]
        [InlineData("1000001", "One Million One Baht Only")]
        [InlineData("2000000.05", "Two Million Baht And Five Satang Only")]
        [InlineData("21.21", "Twenty One Baht And Twenty One Satang Only")]
        [InlineData("1000000000", "One Billion Baht Only")]
        [InlineData("0.50", "Zero Baht And Fifty Satang Only")]
        [InlineData("5.5", "Five Baht And Fifty Satang Only")]
        public void BahtTextInEnglishRules(string amount, string expected)
        {
            Assert.Equal(expected, Words(NumberingHelper.BahtTextInEnglish(amount, "Baht", "Satang", 1)));
        }

        [Fact]
        public void NumbersParseFromText()
        {
            // The currency symbol and thousands separator are ignored, and unparsable text gives
            // 0.
            Assert.Equal(1234.50m, "$1,234.50".ToDecimal());
            Assert.Equal(0m, "abc".ToDecimal());
            Assert.True("1,234".IsInteger());
            // 9999999999 exceeds the Int32 maximum of 2147483647, so it fails IsInteger and ToInt
            // gives 0, but it fits Int64.
            Assert.False("9999999999".IsInteger());
            Assert.False("".IsInteger());
            Assert.True("9999999999".IsInteger64());
            Assert.True("-1.5e3".IsDouble());
            Assert.False("1.2.3".IsDouble());
            // All characters must be digits and the length must fall between 3 and 5 inclusive:
            // length 5 passes, length 6 fails.
            Assert.True("12345".IsNumber(3, 5));
            Assert.False("ab123".IsNumber(3, 5));
            Assert.False("123456".IsNumber(3, 5));
            Assert.Equal(42, "42".ToInt());
            Assert.Equal(0, "9999999999".ToInt());
            Assert.Equal(0, "x".ToInt());
            Assert.Equal(9999999999L, "9999999999".ToInt64());
            Assert.Equal(0L, ((string)null).ToInt64());
            Assert.Equal(1234.5, "1,234.5".ToDouble());
            Assert.Equal(0, "x".ToDouble());
        }

        [Fact]
        public void NumberBasesConvert()
        {
            Assert.Equal("101", NumberingHelper.ToBinary(5));
            // The optional width left-pads with zeros, e.g. "101" padded to 8 gives "00000101".
            Assert.Equal("00000101", NumberingHelper.ToBinary(5, 8));
            Assert.Equal("17", NumberingHelper.ToOct(15));
            Assert.Equal("0017", NumberingHelper.ToOct(15, 4));
            Assert.Equal("FF", NumberingHelper.ToHex(255));
            Assert.Equal("00FF", NumberingHelper.ToHex(255, 4));
            Assert.Equal(5, NumberingHelper.BinaryToInt("101"));
            Assert.Equal(15, NumberingHelper.OctToInt("17"));
            // ToHex emits uppercase, but HexToInt accepts lowercase.
            Assert.Equal(255, NumberingHelper.HexToInt("ff"));
        }

        [Fact]
        public void DisplayCountLabelsWithACount()
        {
            // An existing "(n)" suffix is replaced. A count of 1 drops the trailing "s", and 0
            // removes the count entirely.
            Assert.Equal("Items (3)", "Items".DisplayCount(3));
            Assert.Equal("Item (1)", "Items (3)".DisplayCount(1));
            Assert.Equal("Items", "Items (2)".DisplayCount(0));
        }

        [Fact]
        public void StringHelperChecksAndTrims()
        {
            Assert.True("café".IsValidLatin1());
            Assert.False("สวัสดี".IsValidLatin1());
            Assert.Equal("a b", "  a b ".TrimOrNull());
            Assert.Null(((string)null).TrimOrNull());
            Assert.Equal("jpg", "photos/a.jpg".ToFileExt());
            // A name with no dot gives an empty extension, and so does null, whereas TrimOrNull
            // keeps null.
            Assert.Equal("", "README".ToFileExt());
            Assert.Equal("", ((string)null).ToFileExt());
        }

        [Fact]
        public void HtmlHelperStripsReplacesAndReads()
        {
            // Whitespace between tags is removed, and runs of spaces inside text collapse to one.
            Assert.Equal("<div><p>a b</p></div>", HtmlHelper.RemoveWhitespaces("  <div>\n  <p>a  b</p>\n</div> "));
            Assert.Equal("<html><title>New</title></html>", HtmlHelper.ReplaceTitle("<html><title>Old</title></html>", "New"));
            // An empty replacement leaves the original title unchanged.
            Assert.Equal("<title>Old</title>", HtmlHelper.ReplaceTitle("<title>Old</title>", ""));
            Assert.Equal("p{color:red}", HtmlHelper.GetStyle("<head><style type=\"text/css\">p{color:red}</style></head>"));
        }

        [Fact]
        public void AdditionalMessageShowsTwoInnerLevels()
        {
            var ex = new Exception("top", new InvalidOperationException("mid", new ArgumentException("low", new Exception("deep"))));

            // Only the two levels under the top exception appear, indented one tab per depth. Each
            // shows the full type name joined directly to its message, followed by a newline. The
            // fourth level is left out, and an exception with no inner one gives "".
            Assert.Equal("\tSystem.InvalidOperationExceptionmid" + Environment.NewLine + "\t\tSystem.ArgumentExceptionlow" + Environment.NewLine, ex.GetAdditionalMessage());
            Assert.Equal("", new Exception("alone").GetAdditionalMessage());
        }
    }
}
