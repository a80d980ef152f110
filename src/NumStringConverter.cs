/*
 * Formats a decimal for display using units of 10,000 (万, 億, 兆, 京) and keeps about four
 * significant digits.
 */
using System;
using UnityEngine;

public class NumStringConverter : MonoBehaviour {
    public static string NumConvertToDispString(decimal num) {
        const int digit = 4;
        string[] unitTable = {string.Empty, "万", "億", "兆", "京"};
        // Each pass checks whether num is below 10000^(i+1); values of 10^20 or more, and any
        // value below 10000 including negatives, print plainly.
        for (var i = 0; i <= 4; i++) {
            if (num < (decimal) Math.Pow(10000, i + 1)) {
                if (i == 0) {
                    return num.ToString();
                }

                decimal unitValue = num / (decimal) Math.Pow(10000, i);
                int firstPlaces = ((int) unitValue).ToString().Length;
                // Example: 123456 gives unitValue 12.3456 and 2 decimals, so "12.34万"; 1234567
                // gives "123.4万"; 12345678 gives "1234万" with no point. A single leading digit
                // still gets 2 decimals, so 123456789 gives "1.23億".
                int digitLength = firstPlaces == 1 ? 2 : digit - firstPlaces;

                string intPart = ((int) unitValue).ToString();
                // The fraction is truncated, not rounded, then zero-padded to digitLength digits.
                string floatPart = ((int) ((unitValue % 1) * (decimal) Math.Pow(10, digitLength))).ToString("D" + digitLength);

                string result = intPart;
                if (digitLength > 0) {
                    result = result + "." + floatPart;
                }
                result = result + unitTable[i];
                return result;
            }
        }
        return num.ToString();
    }
}
