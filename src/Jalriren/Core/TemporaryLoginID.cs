/*
 * Declares a SavableSingleton-based holder for one uuid string, empty by default.
 */
using UnityEngine;
using Jalriren.Util;

namespace Jalriren.Core
{
    public class TemporaryLoginID:SavableSingleton<TemporaryLoginID>
    {
        public string uuid = "";
    }
}
