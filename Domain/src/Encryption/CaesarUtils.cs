/*
 * Extension that shifts every UTF-16 code unit of a string by a signed amount, wrapping around the
 * char range.
 */
using System;

namespace Domain.Encryption
{
    public static class CaesarUtils
    {
        public static string Caesar(this string source, Int16 shift)
        {
            var maxChar = Convert.ToInt32(char.MaxValue);
            var minChar = Convert.ToInt32(char.MinValue);
            var buffer = source.ToCharArray();
            for (int i = 0; i < buffer.Length; i++)
            {
                int shifted = Convert.ToInt32(buffer[i]) + shift;
                // Out-of-range values wrap by subtracting or adding 65535: char 65535 shifted by 1
                // gives 65536, which becomes 1, and 'A' (65) shifted by -100 gives -35, which
                // becomes 65500.
                if (shifted > maxChar)
                {
                    shifted -= maxChar;
                }
                else if (shifted < minChar)
                {
                    shifted += maxChar;
                }

                buffer[i] = Convert.ToChar(shifted);
            }

            return new string(buffer);
        }
    }
}
