/*
 * Shows one enemy's kill achievements. The enemy is taken from the first achievement, and its name
 * is replaced by question marks when the gray-out check says so. The row also shows the highest
 * kill count and one reward row per list item. SetEvent must run before SetAchieveData, which
 * calls both stored delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared;

namespace Scenes.Book
{
  public class BookEnemyAchieveInfo : MonoBehaviour
  {
    [SerializeField] Text _selectedEnemyNameText;
    [SerializeField] EnemyIcon _enemyIcon;
    [SerializeField] Text _killNumText;
    [SerializeField] GameObject _enemyInfoButtonGO;
    [SerializeField] List<BookAchieveInfoListItem> _infoList;

    Action<string> _onClickRewardButton;
    Func<string, bool> _isGrayOut;

    public void SetEvent(Action<string> getReward, Func<string, bool> isGrayOut)
    {
      _onClickRewardButton = getReward;
      _isGrayOut = isGrayOut;
    }

    public void SetAchieveData(List<AchievementMasterVO> achievementVOs, bool isDispButton)
    {
      var targetEnemy = MasterVO.Instance.EnemyUnitMasterDic[achievementVOs[0].kind_code];
      var isGray = _isGrayOut(targetEnemy.code);
      _enemyInfoButtonGO.SetActive(!isGray);
      _selectedEnemyNameText.text = !isGray ? targetEnemy.name : "？？？？";
      _enemyIcon.Set(targetEnemy, 1);
      // The kill count shown is the largest current_kind_amount among the achievements.
      _killNumText.text = $"{achievementVOs.Select(a => a.current_kind_amount).Max()}体";
      // Loops over the rows, so achievementVOs needs at least as many entries; any extra
      // achievements are not shown.
      for (int i = 0; i < _infoList.Count; i++)
      {
        // Copied so that each row's button reports its own achievement code.
        var enemyCode = achievementVOs[i].code;
        _infoList[i].SetData(achievementVOs[i], () => _onClickRewardButton(enemyCode), unitText: "体");
      }
    }
  }
}
