using System;
using System.Collections;

namespace mebatch
{
    /// <summary>
    /// Natural (logical) string comparison: runs of digits compare by their numeric value, so
    /// "item2" comes before "item10", and other text compares case-insensitively.
    /// </summary>
    public class StringLogicalComparer
    {
        public static int Compare(string x, string y)
        {
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                string sRunX = NextRun(x, ref i);
                string sRunY = NextRun(y, ref j);
                int iResult;
                if (char.IsDigit(sRunX[0]) && char.IsDigit(sRunY[0]))
                {
                    // Leading zeros carry no value; a longer number is the larger one.
                    sRunX = sRunX.TrimStart('0');
                    sRunY = sRunY.TrimStart('0');
                    iResult = (sRunX.Length != sRunY.Length) ? sRunX.Length - sRunY.Length : string.CompareOrdinal(sRunX, sRunY);
                }
                else
                    iResult = CaseInsensitiveComparer.Default.Compare(sRunX, sRunY);
                if (iResult != 0)
                    return iResult;
            }
            // Equal so far: the string with text left over is the greater.
            return (x.Length - i) - (y.Length - j);
        }

        // Returns the run of digits or of other characters that starts at i, and moves i past it.
        private static string NextRun(string s, ref int i)
        {
            int iStart = i;
            bool bDigit = char.IsDigit(s[i]);
            while (i < s.Length && char.IsDigit(s[i]) == bDigit)
                i++;
            return s.Substring(iStart, i - iStart);
        }
    }
}
