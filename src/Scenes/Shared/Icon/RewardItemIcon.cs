/*
 * Shows a reward item that can be marked as already received: a check mark appears and both the
 * icon and the count text turn gray.
 */
using UnityEngine;

namespace Scenes.Shared.Icon
{
    public class RewardItemIcon : ItemIcon
    {
        [SerializeField] private GameObject _checkGO;

        public void Initialize(string itemCode, float iconSize = 128, bool isCheck = false, int itemNum = 0)
        {
            Initialize(itemCode, iconSize, itemNum);

            _checkGO.SetActive(isCheck);
            if (isCheck)
            {
                // SetColor tints whichever image ItemIconWrapper chose for this item kind.
                SetColor(Color.gray);
            }
            else
            {
                SetColor(Color.white);
            }
            _numText.color = (isCheck ? Color.gray : Color.white);
        }
    }
}
