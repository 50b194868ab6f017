/*
 * Computes and checks Luhn check digits for strings of ASCII digits. GetCheckSumDigit starts
 * doubling at the rightmost character, because its input does not yet have a check digit.
 * CheckLuhnAlgorithm starts doubling at the second-rightmost character of a complete number, so
 * appending the first method's digit makes the second return true.
 */
using System;

namespace AppDomain.Helpers
{
    public class CardNumberValidation
    {
        public string GetCheckSumDigit(string number)
        {
            int sum = 0;
            var alt = true;
            char[] digits = number.ToCharArray();

            for (int i = digits.Length - 1; i >= 0; i--)
            {
                var curDigit = digits[i] - 48;
                if (alt)
                {
                    curDigit *= 2;
                    if (curDigit > 9)
                        curDigit -= 9;
                }
                sum += curDigit;
                alt = !alt;
            }

            if (sum % 10 != 0)
            {
                // For "12", the 2 doubles to 4 and the 1 adds 1, so the sum is 5 and "5" is
                // returned; "125" then passes CheckLuhnAlgorithm.
                return (10 - (sum % 10)).ToString();
            }
            return "0";
        }

        public bool CheckLuhnAlgorithm(string number)
        {
            int length = number.Length;
            int sum = 0;
            bool alt = false;
            for (int i = length - 1; i >= 0; i--)
            {
                int curDigit = number[i] - 48;

                if (alt)
                    curDigit *= 2;

                // Adding the tens and units digits matches subtracting 9 in GetCheckSumDigit: a
                // doubled 8 gives 16, which counts as 1 + 6 = 7.
                sum += curDigit / 10;
                sum += curDigit % 10;

                alt = !alt;
            }
            return (sum % 10 == 0);
        }
    }
}
