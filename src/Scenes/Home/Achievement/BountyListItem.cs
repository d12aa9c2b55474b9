/*
 * One row of a bounty's target list, reused across bounties. Set reads the entry at the given
 * index and shows either an enemy (ENEMY or RAID) or a skill (SHOW_SKILL), with its name, progress
 * count and an asynchronously loaded icon. It also marks the row achieved and builds the tap
 * handler that OnClick runs. The handler forwards the index, the bounty and a flag that is false
 * only for ENEMY.
 */
using System;
using Jalriren.Core;
using Jalriren.VO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;

namespace Scenes.Home.Achievement
{
    /// <summary>
    /// 討伐対象リストに表示されるアイテム
    /// </summary>
    public class BountyListItem : MonoBehaviour
    {
        // 押したときの処理
        private Action _onClick;
        // 種類テキスト（モンスター名 or 技名）
        [SerializeField]
        private Text _kindText;
        // 討伐達成済みチェック
        [SerializeField]
        private GameObject _achievedGO;
        // 値テキスト
        [SerializeField]
        private Text _valueText;
        // 種類画像（モンスター画像 or 技アイコン）
        [SerializeField]
        private RawImage _kindImage;
        // 奥技しか表示されない
        [SerializeField]
        private Text _originalSkillName;
        // アイテムアイコンのロードサブスク
        private IDisposable _loadSub;

        public void Set(int index, BountyVO p_bountyVO, Action<int, BountyVO, bool> onClick)
        {
            // The image is hidden and any pending icon load is released before the new setup, so
            // the row shows no icon until its own load completes.
            _kindImage.enabled = false;
            DisposeLoadingSubscription();

            var bountyCategory = (BountyMasterVO.CATEGORY)p_bountyVO.master.category;
            switch (bountyCategory)
            {
                case BountyMasterVO.CATEGORY.ENEMY:
                    SetAsEnemy(index, p_bountyVO);
                    _onClick = () => onClick(index, p_bountyVO, false);
                    break;

                case BountyMasterVO.CATEGORY.RAID:
                    SetAsEnemy(index, p_bountyVO);
                    _onClick = () => onClick(index, p_bountyVO, true);
                    break;

                case BountyMasterVO.CATEGORY.SHOW_SKILL:
                    SetAsShowSkill(index, p_bountyVO);
                    _onClick = () => onClick(index, p_bountyVO, true);
                    break;
            }

            // The row is marked achieved once the count reaches the required count, for example
            // 10/10 or 12/10.
            _achievedGO.SetActive(p_bountyVO.counts[index] >= p_bountyVO.master.bountyKindDatas[index].count);
        }

        /// <summary>
        /// クエストリストに表示されるアイテムを、敵の入手クエストリストに表示するための情報をセット
        /// </summary>
        /// <param name="index"></param>
        /// <param name="p_bountyVO"></param>
        private void SetAsEnemy(int index, BountyVO p_bountyVO)
        {
            var bui = p_bountyVO.master.bountyKindDatas[index];
            var enemyMaster = MasterVO.Instance.EnemyUnitMasterDic[bui.code];
            _kindText.text = enemyMaster.name;
            // Progress reads current/required followed by the unit 体; for example, 3 of 10 gives
            // 3/10体.
            _valueText.text = p_bountyVO.counts[index] + "/" + bui.count + "体";
            _loadSub = SceneLoader.Instance.LoadAssetBundleAsync(enemyMaster.icon_path, asset =>
            {
                _kindImage.texture = asset as Texture2D;
                // The material is reset because a reused row may still carry the skill mask from a
                // skill entry.
                _kindImage.material = null;
                _kindImage.enabled = true;
            });
            _originalSkillName.gameObject.SetActive(false);
        }

        /// <summary>
        /// クエストリストに表示されるアイテムを、奥義開放クエストリストに表示するための情報をセット
        /// </summary>
        /// <param name="index"></param>
        /// <param name="p_bountyVO"></param>
        private void SetAsShowSkill(int index, BountyVO p_bountyVO)
        {
            var bki = p_bountyVO.master.bountyKindDatas[index];
            // Skill entries store the ability code as text, which is parsed to an int for the
            // lookup.
            var abilitymaster = MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(bki.code)];
            _onClick = null;

            _kindText.text = abilitymaster.name;
            _valueText.text = p_bountyVO.counts[index] + "/" + bki.count + "回";
            _loadSub = SceneLoader.Instance.LoadAssetBundleAsync(abilitymaster.icon_image_path, asset =>
            {
                _kindImage.texture = asset as Texture2D;
                // Skill icons are drawn with the shared skill mask material.
                _kindImage.material = App.materials.skillMask;
                _kindImage.enabled = true;
            });

            // Looks for an active ability whose special_ability_code equals this ability's code.
            // Its name fills the extra label, and the label is hidden when none matches.
            var activeVO = MasterVO.Instance.active_ability_masters.FirstOrDefault(a => a.special_ability_code == abilitymaster.code);
            if (activeVO != null)
            {
                _originalSkillName.text = activeVO.name;
                _originalSkillName.gameObject.SetActive(true);
            }
            else
            {
                _originalSkillName.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 押したとき
        /// </summary>
        public void OnClick()
        {
            // Does nothing until Set has assigned a handler.
            if (_onClick != null)
                _onClick();
        }

        /// <summary>
        /// アイテムアイコンのロードサブスクを破棄
        /// </summary>
        private void DisposeLoadingSubscription()
        {
            if (_loadSub != null)
            {
                _loadSub.Dispose();
                _loadSub = null;
            }
        }
    }
}
