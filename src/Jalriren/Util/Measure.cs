/*
 * Runs a callback and, in development builds only, logs how long it took, with an optional subject
 * tag and throughput. Other builds run the callback without timing or logging.
 */
using System;
using System.Diagnostics;
using Jalriren.Core;
using Jalriren.Extensions;
using Debug = UnityEngine.Debug;

namespace Jalriren.Util
{
    public class Measure
    {
        public static void Benchmark(Action callback, int bytesize = 0, string subject = null, UnityEngine.LogType logType = UnityEngine.LogType.Log)
        {
            if (!App.Instance.IsDevelopmentBuild)
            {
                callback();
                return;
            }
            var stopwatch = Stopwatch.StartNew();
            stopwatch.Start();
            callback();
            stopwatch.Stop();
            var text = string.Empty;

            if (!subject.IsNullOrEmpty())
            {
                text += string.Format("[{0}] ", subject);
            }

            if (bytesize > 0)
            {
                // For example, 2,097,152 bytes in 500 ms is 2 MiB / 0.5 s, which logs "2097152
                // bytes, 4.00 Mb/s, ".
                text += string.Format("{0} bytes, {1:F2} Mb/s, ", bytesize, 1.0 * bytesize / 1024 / 1024 / (stopwatch.Elapsed.TotalMilliseconds / 1000));
            }

            text += string.Format("{0:F0} milisec", stopwatch.Elapsed.TotalMilliseconds);

            Debug.unityLogger.Log(text);
        }
    }
}
