using System;
using System.Collections.Generic;

namespace VisorCartas.Charts
{
    public class AlphanumComparatorFast : IComparer<Chart>, IComparer<Airport>
    {
        public int Compare(Chart x, Chart y)
        {
            return Compare(x.Name, y.Name);
        }

        public int Compare(Airport x, Airport y)
        {
            return Compare(x.Name, y.Name);
        }

        public int Compare(string s1, string s2)
        {
            if (s1 == null)
            {
                return 0;
            }

            if (s2 == null)
            {
                return 0;
            }

            int len1 = s1.Length;
            int len2 = s2.Length;
            int marker1 = 0;
            int marker2 = 0;

            // Walk through two the strings with two markers.
            while (marker1 < len1 && marker2 < len2)
            {
                char ch1 = s1[marker1];
                char ch2 = s2[marker2];

                // Some buffers we can build up characters in for each chunk.
                char[] space1 = new char[len1];
                int loc1 = 0;
                char[] space2 = new char[len2];
                int loc2 = 0;

                // Walk through all following characters that are digits or
                // characters in BOTH strings starting at the appropriate marker.
                // Collect char arrays.
                do
                {
                    space1[loc1++] = ch1;
                    marker1++;

                    if (marker1 >= len1)
                    {
                        break;
                    }
                    ch1 = s1[marker1];
                }

                while (Char.IsDigit(ch1) == Char.IsDigit(space1[0]));

                do
                {
                    space2[loc2++] = ch2;
                    marker2++;

                    if (marker2 >= len2)
                    {
                        break;
                    }
                    ch2 = s2[marker2];
                }

                while (Char.IsDigit(ch2) == Char.IsDigit(space2[0]));
                // If we have collected numbers, compare them numerically.
                // Otherwise, if we have strings, compare them alphabetically.
                string str1 = new string(space1);
                string str2 = new string(space2);

                int result;

                if (Char.IsDigit(space1[0]) && Char.IsDigit(space2[0]))
                {
                    // Compared as digit strings without leading zeros, shorter first, so no run of
                    // digits is too long for a number type.
                    string thisNumericChunk = str1.TrimEnd('\0').TrimStart('0');
                    string thatNumericChunk = str2.TrimEnd('\0').TrimStart('0');
                    result = (thisNumericChunk.Length != thatNumericChunk.Length ? thisNumericChunk.Length.CompareTo(thatNumericChunk.Length) : String.CompareOrdinal(thisNumericChunk, thatNumericChunk));
                }
                else
                {
                    result = str1.CompareTo(str2);
                }

                if (result != 0)
                {
                    return result;
                }
            }
            return len1 - len2;
        }
    }
}
