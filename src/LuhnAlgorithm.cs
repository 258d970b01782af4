using System;

namespace RaldeZo
{

    public static class LuhnAlgorithm
    {
        public static string GetLuhnCheckDigit(string number)
        {
            int sum = 0;
            bool alt = true;
            char[] digits = number.ToCharArray();
            // Run through each digit from right to left
            for (int i = digits.Length - 1; i >= 0; i--)
            {

                int curDigit = digits[i] - '0';
                if (alt)
                {
                    curDigit *= 2;
                    if (curDigit > 9)
                        curDigit -= 9;
                }
                sum += curDigit;
                alt = !alt;
            }

            if (sum % 10 == 0)
            {
                return "0";
            }
            else
                return (10 - (sum % 10)).ToString();
        }

        // <param name="Number">The string number to check. MUST be one char per digit.</param>
        /// <returns>Returns True for success and False for failure</returns>
        public static bool PassesTheLuhnCheck(string Number)
        {
            int sum = 0;
            bool alt = false; // start at the right, 
            char[] digits = Number.ToCharArray();
            // Run through each digit from right to left
            for (int i = digits.Length - 1; i >= 0; i--)
            {
                int curDigit = (int)Char.GetNumericValue(digits[i]);
                if (alt)
                {
                    curDigit *= 2;
                    if (curDigit > 9)
                        curDigit -= 9;
                }
                sum += curDigit;
                alt = !alt;
            }
            return (sum % 10 == 0);
        }
    }
}
