/*
 * String helpers for null-or-empty checks, date parsing with a fallback, trimming the end,
 * shortening with "..", and shifting characters between ASCII and full-width forms.
 */
using System;

namespace Jalriren.Extensions {
    public static class StringExtensions {
        public static bool IsNullOrEmpty(this string self) {
            return string.IsNullOrEmpty(self);
        }

        public static DateTime ToDateTime(this string self, DateTime defaultValue = default(DateTime)) {
            // Only null or empty input gets the default, and any other text that can't be parsed
            // makes DateTime.Parse throw.
            return self.IsNullOrEmpty() ? defaultValue : DateTime.Parse(self);
        }

        public static string RemoveEndString(this string self, int num) {
            return self.Remove(self.Length - num, num);
        }

        public static string ToMinistry( this string self, int charNum = 8 ) {
            if( self.Length <= charNum ) {
                return self;
            }
            // With the default of 8, "abcdefghij" becomes "abcdefgh..".
            return self.Substring( 0, charNum ) + "..";
        }

        static readonly int FULL_WIDTH_OFFSET = 65248;
        public static string ToFullWidth( this string self ) {
            string newString = null;
            foreach( char c in self ) {
                // Each char is shifted by 65248, so 'A' (65) becomes 65313, and an empty input
                // returns null.
                newString += (char)( c + FULL_WIDTH_OFFSET );
            }
            return newString;
        }

        public static string ToHalfWidth( this string self ) {
            string newString = null;
            foreach( char c in self ) {
                newString += (char)( c - FULL_WIDTH_OFFSET );
            }
            return newString;
        }
    }
}
