/*
 * Turns CSV fields into numbers for the project reader, returning 0 for null or unreadable text
 * instead of throwing.
 */
using System;
using System.Globalization;

namespace VOL4_Win
{
    public partial class MainForm
    {
        /// <summary>
        /// CSV の項目を整数にする。前後の空白と " を除き、小数は切り捨て、読めなければ 0。
        /// </summary>
        public static int StrToInt(string s)
        {
            // The cast drops the fraction toward zero, so "3.9" gives 3 and "-3.9" gives -3.
            return (int)StrToDouble(s);
        }

        /// <summary>
        /// CSV の項目を実数にする (カルチャ非依存)。前後の空白と " を除き、読めなければ 0。
        /// </summary>
        public static double StrToDouble(string s)
        {
            double d;
            if (s == null || !double.TryParse(s.Replace("\"", "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return 0;
            }
            return d;
        }
    }
}
