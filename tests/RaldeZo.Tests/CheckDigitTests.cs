/*
 * Holds the check-digit and postal cost helpers to known values, re-checking the barcode by its
 * own weighted sum and trying postal costs at band edges and one weight past the last Letter band.
 */
using System;
using Xunit;

namespace RaldeZo.Tests
{
    public class CheckDigitTests
    {
        [Fact]
        public void BarcodeHoldsTheUserIdAndACheckDigit()
        {
            string barcode = Barcode.GenerateBarcode(42);

            // Fourteen digits: four, then the id padded to five as 00042, then five more, the last
            // being the check digit that Substring(13) reads.
            Assert.Matches("^\\d{4}00042\\d{5}$", barcode);
            // Character codes weighted from length+1 down to 2; the check digit is 9 minus the sum mod 9.
            int sum = 0;
            for (int i = 0; i < 13; i++)
            {
                sum += barcode[i] * (14 - i);
            }
            // sum % 9 lies in 0 to 8, so the expected check digit is 1 to 9 and never 0.
            Assert.Equal((9 - sum % 9).ToString(), barcode.Substring(13));
        }

        [Fact]
        public void LuhnCheckDigitAndCheck()
        {
            Assert.Equal("3", LuhnAlgorithm.GetLuhnCheckDigit("7992739871"));
            // Under Luhn's rule for 19, the 9 is doubled to 18 and counted as 1 + 8 = 9, and
            // adding the 1 gives 10, a multiple of ten, so the check digit is 0 and 190 passes.
            Assert.Equal("0", LuhnAlgorithm.GetLuhnCheckDigit("19"));
            Assert.True(LuhnAlgorithm.PassesTheLuhnCheck("79927398713"));
            Assert.True(LuhnAlgorithm.PassesTheLuhnCheck("190"));
            Assert.False(LuhnAlgorithm.PassesTheLuhnCheck("79927398710"));
        }

        [Theory]
        [InlineData(12, 345678, "EE123456785TH")]
        [InlineData(0, 0, "EE000000005TH")]
        [InlineData(0, 8, "EE000000080TH")]
        public void EmsCodeCheckDigit(int companyCode, int serial, string expected)
        {
            // The cases expect the prefix, companyCode in two digits, serial in six, one check
            // digit, then TH; all-zero digits give check digit 5.
            Assert.Equal(expected, Util.GenerateEMSCode("EE", companyCode, serial));
        }

        [Theory]
        [InlineData("1101700207536", true)]
        [InlineData("1-1017-00207-53-6", true)]
        [InlineData("1 1017 00207 53 6", true)]
        [InlineData("1101700207535", false)]
        [InlineData("110170020753", false)]
        [InlineData("11017002075a6", false)]
        public void NationalIdCheck(string id, bool valid)
        {
            // Dashes and spaces between the same thirteen digits are accepted; a changed last
            // digit, a missing digit or a letter gives false.
            Assert.Equal(valid, Util.IsNationalIDValid(id));
        }

        [Theory]
        [InlineData(0.5, PostalCostCalculator.PostalType.Letter, 3)]
        [InlineData(20, PostalCostCalculator.PostalType.Letter, 3)]
        [InlineData(21, PostalCostCalculator.PostalType.Letter, 5)]
        [InlineData(20.5, PostalCostCalculator.PostalType.Letter, 5)]
        [InlineData(2000, PostalCostCalculator.PostalType.Letter, 45)]
        [InlineData(100, PostalCostCalculator.PostalType.RegisteredLetter, 18)]
        [InlineData(500, PostalCostCalculator.PostalType.cerifiedLetter, 31)]
        [InlineData(10001, PostalCostCalculator.PostalType.EMS, 519)]
        [InlineData(20000, PostalCostCalculator.PostalType.EMS, 804)]
        public void PostalCostByBand(double weight, PostalCostCalculator.PostalType type, int cost)
        {
            // Band edges are inclusive: 20 g still costs 3 as a Letter, while 20.5 already costs
            // 5.
            Assert.Equal(cost, PostalCostCalculator.CalculateCost(weight, type));
        }

        [Fact]
        public void PostalCostOverTheLastBandThrows()
        {
            Assert.Throws<InvalidOperationException>(() => PostalCostCalculator.CalculateCost(2001, PostalCostCalculator.PostalType.Letter));
        }
    }
}
