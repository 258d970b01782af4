/*
 * Converts between strings and numbers: validators and parsers that return 0 instead of throwing,
 * Thai and English spelled-out currency amounts, radix conversions and byte-count text. The Is*
 * checks parse with the Thai culture, and the To* converters call them first and parse only
 * strings that passed. BahtText picks each Thai word from a digit's place modulo six, while
 * BahtTextInEnglish splits the integer part into three-digit groups.
 */
using System;
using System.Text.RegularExpressions;

namespace RaldeZo
{
    public static class NumberingHelper
    {
        public static decimal ToDecimal(this string str)
        {
            decimal res;
            // TryParse leaves res at 0 on failure, so "abc" gives 0; Currency style with en-US
            // accepts forms like "$1,234.50", giving 1234.50.
            Decimal.TryParse(str, System.Globalization.NumberStyles.Currency, FormatProviderHelper.formatProviderEN, out res);
            return res;
        }

        public static bool IsInteger(this string str)
        {
            // A null str throws at Length; ToInt and ToInt64 check for null before calling.
            if (str.Length == 0) return false;
            else
            {
                int i;
                return int.TryParse(str, System.Globalization.NumberStyles.Any, FormatProviderHelper.formatProviderTH, out i);
            }
        }

        public static bool IsNumber(this string str, int minimumLength, int maximumLength)
        {
            // Builds e.g. "^\d{4,6}$" for 4 and 6, so the whole string must be 4 to 6 digits with
            // no sign or separator.
            var regex = new Regex(@"^\d{" + minimumLength.ToString() + "," + maximumLength.ToString() + "}$");
            return regex.IsMatch(str);
        }

        public static bool IsInteger64(this string str)
        {
            if (str.Length == 0) return false;
            else
            {
                long i;
                return Int64.TryParse(str, System.Globalization.NumberStyles.Any, FormatProviderHelper.formatProviderTH, out i);
            }
        }

        public static bool IsDouble(this string str)
        {
            if (str.Length == 0) return false;
            else
            {
                double i;
                // Unlike IsInteger this rejects currency symbols and parentheses, but still allows
                // thousands separators and exponents such as "1.5E3".
                return Double.TryParse(str, System.Globalization.NumberStyles.AllowDecimalPoint |
                        System.Globalization.NumberStyles.AllowExponent |
                        System.Globalization.NumberStyles.AllowLeadingSign |
                        System.Globalization.NumberStyles.AllowLeadingWhite |
                        System.Globalization.NumberStyles.AllowThousands |
                        System.Globalization.NumberStyles.AllowTrailingWhite, FormatProviderHelper.formatProviderTH, out i);
            }
        }

        public static int ToInt(this string str)
        {
            // Returns 0 for null, empty or text IsInteger rejects, so 0 also stands for invalid
            // input.
            if (!string.IsNullOrEmpty(str) && IsInteger(str))
            {
                return Int32.Parse(str, System.Globalization.NumberStyles.Any);
            }
            else
            {
                return 0;
            }
        }

        public static Int64 ToInt64(this string str)
        {
            if (!string.IsNullOrEmpty(str) && IsInteger64(str))
            {
                return Int64.Parse(str, System.Globalization.NumberStyles.Any);
            }
            else
            {
                return 0L;
            }
        }

        public static double ToDouble(this string str)
        {
            if (!string.IsNullOrEmpty(str) && IsDouble(str))
            {
                return Double.Parse(str, System.Globalization.NumberStyles.AllowDecimalPoint |
                        System.Globalization.NumberStyles.AllowExponent |
                        System.Globalization.NumberStyles.AllowLeadingSign |
                        System.Globalization.NumberStyles.AllowLeadingWhite |
                        System.Globalization.NumberStyles.AllowThousands |
                        System.Globalization.NumberStyles.AllowTrailingWhite, FormatProviderHelper.formatProviderTH);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Spells a number as Thai currency text from atext (digit words), btext (place words) and
        /// tentext (tens words), with bahtStr after the integer part and stangStr after two
        /// decimals; decStyle 1 reads the decimals as a number, other values read them digit by
        /// digit. Null, empty or unparsable input returns "".
        /// </summary>
        public static string BahtText(string sNum, string bahtStr, string stangStr, int decStyle)
        {
            string[] atext;
            string[] btext;
            string[] tentext;
            int intlen, i;
            double dblBaht;
            string strSign;
            string digitText;
            string result = "";
            atext = new string[]{"","หนึ่ง","สอง","สาม","สี่","ห้า","หก","เจ็ด","แปด","เก้า"};
            btext = new string[]{"","สิบ","ร้อย","พัน","หมื่น","แสน"};
            tentext = new string[]{"","สิบ","ยี่สิบ","สามสิบ","สี่สิบ","ห้าสิบ","หกสิบ","เจ็ดสิบ","แปดสิบ","เก้าสิบ"};
            result = "";
            if (string.IsNullOrEmpty(sNum))
            {
                return "";
            }
            else if (!double.TryParse(sNum, out dblBaht))
            {
                return "";
            }
            else
            {
                // A negative value gets a sign-word prefix and is spelled from its absolute value.
                if (dblBaht < 0)
                {
                    result = "ลบ";
                    dblBaht = Math.Abs(dblBaht);
                }
                sNum = dblBaht.ToString("#.000000");
                if (!(string.Compare(sNum.Substring(sNum.Length - 4, 1), "5") < 0))
                {
                    sNum = ((double.Parse(sNum) * 100 + 1) / 100).ToString();
                }

                // "#.00" yields integer digits, a point and two decimals: 121.5 becomes "121.50"
                // and 0.5 becomes ".50", which is why a leading "." adds the zero word.
                sNum = dblBaht.ToString("#.00");

                intlen = sNum.Length;
                if (sNum.StartsWith("."))
                {
                    result += "ศูนย์";
                }

                // Walks only the integer digits, since intlen - 3 skips the point and two
                // decimals. pos is the count of integer digits to the right, modulo 6; adding 15
                // equals subtracting 3 mod 6 while keeping the value positive. For "121.50",
                // intlen 6 gives pos 2, 1, 0 for digits 1, 2, 1: hundreds, tens, units.
                for (i = 1; i <= intlen - 3; i++)
                {
                    int pos = (15 + intlen - i) % 6;
                    strSign = sNum.Substring(i - 1, 1);
                    if (strSign != "0")
                    {
                        // At pos 1 the tentext word already covers the tens place, so no btext
                        // word is added.
                        if (pos == 1)
                        {
                            digitText = tentext[int.Parse(strSign)];
                        }
                        else
                        {
                            digitText = atext[int.Parse(strSign)] + btext[pos];
                        }

                        result = result + digitText;
                    }
                    // pos 0 on any digit but the units digit closes a six-digit group, so the
                    // group word is appended.
                    if (pos == 0 && i != intlen - 3)
                    {
                        result = result + "ล้าน";
                    }
                    // The one-word directly before the group word takes its alternative form, as
                    // in 21,000,000.
                    result = result.Replace("หนึ่งล้าน", "เอ็ดล้าน");
                }

                // Undoes that when the text starts with it, so a leading group of exactly one
                // keeps the plain word; 8 and 4 are the character lengths of the replaced text and
                // of its first word.
                if (result.Length >= 8 && (result.Substring(0, 8) == "เอ็ดล้าน"))
                {
                    result = "หนึ่ง" + result.Substring(4);
                }


                if (result.Length > 0)
                {
                    result = result + bahtStr;
                }
                // intlen > 4 means at least two integer digits, so a final one before bahtStr
                // takes the alternative form (11, 21, 101) while a lone 1 ("1.00", intlen 4) stays
                // plain.
                if (intlen > 4)
                {
                    result = result.Replace("หนึ่ง" + bahtStr, "เอ็ด" + bahtStr);
                }

                // The last two characters are the satang digits; "00" appends the even-amount word
                // instead.
                sNum = sNum.Substring(sNum.Length - 2, 2);
                if (sNum == "00")
                {
                    result = result + "ถ้วน";
                }
                else
                {
                    if (decStyle == 1)
                    {
                        // For "21" this gives tentext[2] + atext[1] + stangStr, and the one-word
                        // switches form because the tens digit is not 0; "01" keeps the plain
                        // word.
                        string subtangStr = tentext[int.Parse(sNum.Substring(0, 1))] + atext[int.Parse(sNum.Substring(sNum.Length - 1, 1))] + stangStr;
                        if (sNum.Substring(0, 1) != "0")
                        {
                            subtangStr = subtangStr.Replace("หนึ่ง", "เอ็ด");
                        }
                        result += subtangStr;
                    }
                    else
                    {
                        // Setting atext[0] lets a 0 digit be spoken, so "05" reads as zero then
                        // five.
                        atext[0] = "ศูนย์";
                        result = result + atext[int.Parse(sNum.Substring(0, 1))] +
                                 atext[int.Parse(sNum.Substring(sNum.Length - 1, 1))] +
                                             stangStr;
                    }
                }
                return result;
            }
        }

        public static string BahtText(string sNum)
        {
            return BahtText(sNum, "บาท", "สตางค์", 1);
        }

        public static string BahtTextInEnglish(string sNum)
        {
            return BahtTextInEnglish(sNum, "", "", 1);
        }

        /// <summary>
        /// Example "1234567.25": parts become [567, 234, 1, 0], giving "One Million Two Hundred And
        /// Thirty Four Thousand Five Hundred And Sixty Seven", then " " and bahtStr, then " And
        /// Twenty Five " plus stangStr for the 25 cents, then " Only".
        /// </summary>
        public static string BahtTextInEnglish(string sNum, string bahtStr, string stangStr, int decStyle)
        {

            string[] numbersToText = new string[] { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" };
            string[] tensToText = new string[] { "", "", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" };
            string[] unitToText = new string[] { "", "Thousand", "Million", "Billion" };


            string retVal = "";
            string decimalText = "";
            string part2Str = "";
            string tStr = "";
            // Orgin decStyle, You Can extends.
            bool isOldDecimalStyle = decStyle == 1;
            int decPartIndex = sNum.IndexOf('.');

            string part1Str;
            Int64 part1Num;
            Int64 part2Num;

            // Only the first two fraction digits count, padded right: ".5" gives 50 and ".005"
            // gives 0. A string starting with '.' has index 0, goes whole to Convert.ToInt64 and
            // throws FormatException.
            if (decPartIndex > 0)
            {
                part1Str = sNum.Substring(0, decPartIndex);
                part1Num = Convert.ToInt64(part1Str);
                decimalText = sNum.Substring(decPartIndex + 1);
                part2Num = Convert.ToInt32(decimalText.PadRight(2, '0').Substring(0, 2));
            }
            else
            {
                part1Num = Convert.ToInt64(sNum);
                part2Num = 0;
            }


            if (decimalText.Trim('0').Length > 0)
            {
                tStr = isOldDecimalStyle ? "And" : "Point";
                part2Str = isOldDecimalStyle ? ("Cents " + part2Str) : "";
            }

            part1Num = Math.Abs(part1Num);

            // Returns "Zero" alone when both parts are 0.
            if (part1Num == 0 && part2Num == 0) return numbersToText[0];
            else
            {

                // Four three-digit groups, lowest first, which spell values up to 999,999,999,999.
                long[] parts = new long[4];
                for (int i = 0; i < 4; i++)
                {
                    parts[i] = part1Num % 1000;

                    part1Num /= 1000;
                }
                string[] words = new string[4];
                for (int i = 0; i < 4; i++)
                {
                    string groupText = "";
                    long hundreds = parts[i] / 100;
                    long belowHundred = parts[i] % 100;
                    if (hundreds != 0)
                    {
                        groupText = groupText + numbersToText[hundreds] + " Hundred";
                        if (belowHundred != 0)
                            groupText += " And ";
                    }
                    long tens = belowHundred / 10;
                    long units = belowHundred % 10;
                    // Values 1 to 19 come straight from numbersToText; from 20 up the tens word
                    // and unit word are joined by a space.
                    if (tens >= 2)
                    {
                        groupText += tensToText[tens];
                        if (units != 0)
                            groupText = groupText + " " + numbersToText[units];
                    }
                    else if (belowHundred != 0)
                        groupText += numbersToText[belowHundred];
                    words[i] = groupText;
                }

                 string integerS = words[0];
                bool joinWithAnd = false;
                for (int i = 1; i < 4; i++)
                {
                    if (parts[i] != 0)
                    {
                        // Higher groups are prepended with their unit word and zero groups are
                        // skipped, so 1,000,005 gives "One Million Five".
                        string groupText = words[i] + (" " + unitToText[i]);
                        if (integerS.Length != 0)
                            groupText += joinWithAnd ? " And " : " ";
                        joinWithAnd = false;
                        integerS = groupText + integerS;
                    }
                }
                if (integerS.Length == 0)
                    integerS = numbersToText[0];
                var centTens = part2Num / 10;
                var centUnits = part2Num % 10;
                string centsText = "";
                // Cents follow the same 1-19 and tens rules as a group, each prefixed with " And
                // ".
                if (centTens >= 2 && centUnits != 0)
                {
                    centsText = centsText + " And " + tensToText[centTens];
                    centsText = centsText + " " + numbersToText[centUnits] + " " + stangStr;
                }
                else if (centTens >= 2 && centUnits == 0)
                {
                    centsText = centsText + " And " + tensToText[centTens] + " " + stangStr;
                }
                else if (part2Num != 0)
                    centsText = centsText + " And " + numbersToText[part2Num] + " " + stangStr;

                return integerS + " " + bahtStr + centsText + " Only";
            }
        }

        /// <summary>
        /// Convert.ToString with base 2, 8 or 16 writes negative values in two's complement, e.g.
        /// -1 as 32 ones; PadLeft only widens, so ToHex(255, 4) gives "00FF" and a longer result is
        /// not cut.
        /// </summary>
        public static string ToBinary(int number)
        {
            return Convert.ToString(number, 2);
        }
        public static string ToBinary(int number, int digit)
        {
            return Convert.ToString(number, 2).PadLeft(digit, '0');
        }
        public static string ToOct(int number, int digit)
        {
            return Convert.ToString(number, 8).ToUpper().PadLeft(digit, '0');
        }
        public static string ToHex(int number, int digit)
        {
            return Convert.ToString(number, 16).ToUpper().PadLeft(digit, '0');
        }
        public static string ToHex(int number)
        {
            return Convert.ToString(number, 16).ToUpper();
        }
        public static string ToOct(int number)
        {
            return Convert.ToString(number, 8).ToUpper();
        }
        public static int BinaryToInt(string binary)
        {
            // Convert.ToInt32 with a base throws FormatException on characters invalid for that
            // base.
            return Convert.ToInt32(binary, 2);
        }
        public static int HexToInt(string hex)
        {
            return Convert.ToInt32(hex, 16);
        }
        public static int OctToInt(string oct)
        {
            return Convert.ToInt32(oct, 8);
        }

        public static string ToFileSizeText(this long length, SizePrefix prefix = SizePrefix.Binary_Prefix, int precision = 2)
        {
            if (length == 0)
                return "0 Byte";
            int unit = (int)prefix;
            string[] suffix = new String[] { "Bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
            // i is the whole power of unit that fits in length: 1536 gives log base 1024 of about
            // 1.06, so i = 1 and "1.5 KB"; 500 gives i = 0 and "500 Bytes".
            int i = (int)Math.Floor(Math.Log(length) / Math.Log(unit));
            return string.Format("{0} {1}", Math.Round((length / Math.Pow(unit, i)), precision), suffix[i]);
        }
    }

    /// <summary>
    /// Unit of ToFileSizeText: the value is the number of bytes in one step.
    /// </summary>
    public enum SizePrefix
    {
        Binary_Prefix = 1024
    }
}
