/*
 * Dialog for one enemy entry of a bounty. It shows the enemy's icon and name, the current and
 * required kill counts, and the quests listed in the world that contain that enemy. Initialize
 * fills it once per instance and builds one BountyQuestListItem per matching quest, each handing
 * its quest code to onClickListItem. UpdateKillCount later refreshes only the count from a
 * reloaded bounty.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;

namespace Scenes.Home.Achievement
{
    public class BountyInfoDialog : DialogBase
    {
        /// <summary>
        /// モーダル領域をタップした時の処理
        /// </summary>
        public override Action onClickModal
        {
            get
            {
                // Returns a new delegate that runs the base modal action when the modal area is
                // tapped.
                return () =>
                {
                    base.onClickModal();
                };
            }
        }

        // 討伐or調査（タイトル表示用）
        [SerializeField]
        private Text _titleText;
        // 討伐/調査対象のアイコン
        [SerializeField]
        private RawImage _enemyIcon;
        // 討伐/調査対象の名前
        [SerializeField]
        private Text _enemyNameText;
        // 討伐/調査済み数
        [SerializeField]
        private Text _killCount;
        // 討伐/調査必要数
        [SerializeField]
        private Text _requireKillCount;
        // 討伐リストに表示されるアイテムのPrefab
        [SerializeField]
        private GameObject _questListItemPrefab;
        // 討伐リストが入るView
        [SerializeField]
        private Transform _questListParent;
        // リストが空の場合に表示するテキスト
        [SerializeField]
        private Text _nonQuestText;
        // 敵アイコンのロードサブスク
        private IDisposable _loadSub;

        public void Initialize(int index, BountyVO bountyVO, Action<string> onClickListItem)
        {
            BountyKindData bui = bountyVO.master.bountyKindDatas[index];
            EnemyUnitMasterVO enemyMaster = MasterVO.Instance.EnemyUnitMasterDic[bui.code];

            // The title is the same fixed text whatever the bounty category.
            _titleText.text = "討伐情報";
            SetEnemyIcon(enemyMaster.icon_path);
            _enemyNameText.text = enemyMaster.name;

            int requireKill = bountyVO.master.bountyKindDatas[index].count;
            _requireKillCount.text = requireKill.ToString();

            int currentKill = bountyVO.counts[index];
            _killCount.text = currentKill.ToString();
            // The count text turns black once the current count reaches the requirement and
            // otherwise keeps the blue tint. For example, 3 of 10 is blue and 10 of 10 is black.
            _killCount.color = (currentKill >= requireKill) ? new UnityEngine.Color(0, 0, 0, 1) : new UnityEngine.Color(0.4862745f, 0.68235296f, 1f, 1f);

            // A quest qualifies only if it is shown in the world quest list, passes IsAvailable,
            // lies in an open area shown on the world, is not only_once, and has an enemy list
            // containing this enemy's code.
            List<QuestMasterVO> questMasters =
                MasterVO.Instance.quest_masters
                .Where(a =>
                    a.isDispInWorldQuestList
                    && a.IsAvailable(default(DateTime))
                    && a.areaMaster.isOpen
                    && a.areaMaster.isDispOnWorld
                    && !a.only_once
                    && a.enemyUnitMasters != null
                    && a.enemyUnitMasters.Any(__ => __.code == enemyMaster.code))
                .ToList();
            CreateMaterialList(questMasters, onClickListItem);
        }

        private void CreateMaterialList(List<QuestMasterVO> questList, Action<string> onClickListItem)
        {
            // Items are appended under _questListParent. An empty result shows the no-quest text
            // instead.
            if (questList.Count > 0)
            {
                _nonQuestText.gameObject.SetActive(false);
                foreach (QuestMasterVO qm in questList)
                {
                    var questItem = Instantiate(_questListItemPrefab, _questListParent).GetComponent<BountyQuestListItem>();
                    questItem.Initialize(qm.code, onClickListItem);
                }
            }
            else
            {
                _nonQuestText.gameObject.SetActive(true);
                _nonQuestText.text = "討伐可能なクエストはありません\n";
            }
        }

        public void UpdateKillCount(int index, BountyVO bountyVO)
        {
            BountyKindData bui = bountyVO.master.bountyKindDatas[index];
            int requireKill = bountyVO.master.bountyKindDatas[index].count;
            // The index and bounty must refer to the same entry as at Initialize. Only the count
            // text and its colour change; the enemy and the quest list stay.
            int currentKill = bountyVO.counts[index];
            _killCount.text = currentKill.ToString();
            _killCount.color = (currentKill >= requireKill) ? new UnityEngine.Color(0, 0, 0, 1) : new UnityEngine.Color(0.4862745f, 0.68235296f, 1f, 1f);
        }

        private void SetEnemyIcon(string path)
        {
            // Any earlier load is cancelled and the image is hidden, so the image shows nothing
            // until the new texture arrives. The subscription is released once that happens.
            DisposeLoadSubscription();

            if (_enemyIcon != null)
            {
                _enemyIcon.enabled = false;

                _loadSub = SceneLoader.Instance.LoadAssetBundleAsync(path, asset =>
                {
                    _enemyIcon.enabled = true;
                    _enemyIcon.texture = asset as Texture2D;
                    DisposeLoadSubscription();
                });
            }
        }

        private void DisposeLoadSubscription()
        {
            if (_loadSub != null)
            {
                _loadSub.Dispose();
                _loadSub = null;
            }
        }
    }
}
