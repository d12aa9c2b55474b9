/*
 * Formats a TimeSpan as a DateTime counted from year 1, so "HH:mm" shows 90 minutes as "01:30".
 */
using System;

namespace Jalriren.Extensions {
    public static class TimeSpanExtensions {
        public static string ToString(this TimeSpan timeSpan, string format) {
            var date = new DateTime(timeSpan.Ticks);
            return date.ToString(format);
        }
    }
}
