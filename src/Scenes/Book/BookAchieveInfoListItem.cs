/*
 * Fills one reward row of an achievement. Until the achievement is achieved, it shows the first
 * reward's item and amount, marked when completed; after that, it shows a plain reward icon. The
 * button forwards to the callback given in SetData.
 */
using Jalriren.VO;
using Scenes.Shared.Icon;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Book
{
  public class BookAchieveInfoListItem : MonoBehaviour
  {
    [SerializeField] RewardItemIcon _itemIcon;
    [SerializeField] GameObject _rewardIcon;
    [Header("↓NULL OK")]
    [SerializeField] Text _getRewardNumText;

    Action _onClickRewardButton;

    public void SetData(AchievementMasterVO achievementVO, Action onClickRewardButton, string unitText = "")
    {
      _onClickRewardButton = onClickRewardButton;
      if (achievementVO.status != (int)AchievementVO.STATUS.ACHIEVED)
      {
        _itemIcon.gameObject.SetActive(true);
        _rewardIcon.SetActive(false);
        // Only the first reward is shown, so reward_item_masters needs at least one entry unless
        // the status is achieved.
        var achievementRewards = achievementVO.reward_item_masters[0];
        _itemIcon.Initialize(achievementRewards.item_code, 128, achievementVO.status == (int)AchievementVO.STATUS.COMPLETED, achievementRewards.amount);
      }
      else
      {
        _itemIcon.gameObject.SetActive(false);
        _rewardIcon.SetActive(true);
      }
      // The count text is optional and is skipped when unassigned.
      if (_getRewardNumText != null) _getRewardNumText.text = $"{achievementVO.kind_amount}{unitText}";
    }

    public void OnClickRewardButton()
    {
      _onClickRewardButton();
    }
  }
}
