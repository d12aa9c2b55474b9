/*
 * Holds a single secret room key string on a SavableSingleton base.
 */
using UnityEngine;

namespace Jalriren.Core
{
    public class SecretRoomKey : SavableSingleton<SecretRoomKey>
    {
        public string secretKey;
    }
}
