/*
 * Formats an int with group separators, e.g. 1234567 as "1,234,567".
 */
namespace Jalriren.Extensions {
    public static class IntExtensions {
        public static string NumberWithDelimiter(this int self) {
            return string.Format("{0:#,0}", self);
        }
    }
}
