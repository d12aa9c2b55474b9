/*
 * Holds one raid comment string on a SavableSingleton<RaidCommentText> base.
 */
using UnityEngine;

namespace Jalriren.Core
{
    public class RaidCommentText : SavableSingleton<RaidCommentText>
    {
        public string commentText;
    }

}
