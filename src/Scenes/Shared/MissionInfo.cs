/*
 * Fills one mission row from master data. SetData dims the row if the mission is finished and
 * creates a reward icon under a fixed parent. If a click callback is given, it makes the icon
 * clickable. It then turns on one condition row for each condition code whose kind it recognizes,
 * writing the condition value with a size-16 suffix.
 */
using Jalriren.Sound;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared.Icon;
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Scenes.Shared
{
    public class MissionInfo : MonoBehaviour
    {
        public MissionInfo()
        {
            _isFinished = false;
        }

        public bool isFinished { get { return _isFinished; } }

        public void SetData(MissionMasterVO missiomMasterVO, bool isFinished, Action onClickItemIcon = null)
        {
            // Finished missions are drawn at half opacity.
            _canvasGroup.alpha = isFinished ? 0.5f : 1f;
            _isFinished = isFinished;

            // Each call creates another icon under _itemIconParent, and nothing in this method
            // removes earlier ones.
            var rewardItemIcon = Instantiate(_RewardItemIconPrefab).GetComponent<RewardItemIcon>();
            rewardItemIcon.transform.SetParent(_itemIconParent, false);
            // A zero anchored position puts the icon on its parent's anchor point.
            rewardItemIcon.GetRectTransform().anchoredPosition = Vector2.zero;
            rewardItemIcon.Initialize(missiomMasterVO.reward_code, ICON_SIZE, isFinished, missiomMasterVO.reward_amount);

            if (onClickItemIcon != null)
            {
                // A MyButton component is added at runtime only when a callback exists. Each click
                // runs the callback and then plays the decide sound.
                rewardItemIcon.gameObject.AddComponent<MyButton>().onClick.AddListener(() =>
                {
                    onClickItemIcon();
                    Jalriren.Core.SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.DECIDE);
                });
            }

            foreach (var conditionCode in missiomMasterVO.condition_codes)
            {
                var condition = MasterVO.Instance.MissionCondititonMasterDic[conditionCode];
                // Kinds 1, 2, 3 and 4 each switch on their row, and any other kind is ignored.
                // Rows are only ever switched on here, so a row already active stays visible even
                // if no condition matches it.
                switch (condition.kind)
                {
                    case 1: // 死亡数
                        _deadGO.SetActive(true);
                        // A value of 3 becomes "3<size=16>以下</size>", which shows the suffix in a
                        // smaller font.
                        _deadGO.FindDeep("Value", false).GetComponent<Text>().text = condition.value + "<size=16>以下</size>";
                        break;
                    case 2: // 時間
                        _timeGO.SetActive(true);
                        _timeGO.FindDeep("Value", false).GetComponent<Text>().text = condition.value + "秒<size=16>以内</size>";
                        break;
                    case 4: // コスト
                        _costGO.SetActive(true);
                        _costGO.FindDeep("Value", false).GetComponent<Text>().text = condition.value + "<size=16>以下</size>";
                        break;
                    case 3: // 勢力
                        _groupGO.SetActive(true);
                        // The force condition also sets the force icon from unit_group before
                        // writing the value.
                        _groupGO.FindDeep("ForceIcon", false).GetComponent<ForceIcon>().SetIcon(condition.unit_group);
                        _groupGO.FindDeep("Value", false).GetComponent<Text>().text = condition.value + "<size=16>以上</size>";
                        break;
                    default:
                        break;
                }
            }
        }

        [SerializeField]
        Transform _itemIconParent;

        [SerializeField]
        GameObject _RewardItemIconPrefab;

        [SerializeField]
        GameObject _deadGO;

        [SerializeField]
        GameObject _timeGO;

        [SerializeField]
        GameObject _costGO;

        [SerializeField]
        GameObject _groupGO;

        [SerializeField]
        CanvasGroup _canvasGroup;

        bool _isFinished;

        /// <summary>
        /// This is the icon size passed to RewardItemIcon.Initialize.
        /// </summary>
        const int ICON_SIZE = 94;
    }
}
