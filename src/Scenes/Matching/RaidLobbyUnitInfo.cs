/**
 * @file RaidLobbyUnitInfo.cs
 * @date 2022/07/07
 * @brief レイド募集画面のプレイヤー側ユニット情報
 */

using System;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.Core;
using Scenes.Shared;
using Scenes.Shared.Icon;

namespace Scenes.Matching
{
	public partial class RaidLobbyUnitInfo : MonoBehaviour
	{
		[SerializeField] Transform _charChipParent;			//!< ユニットのチップ
		[SerializeField] GameObject _limitIconGO;			//!< 奥義アイコンのGameObject
		[SerializeField] GameObject _unitCostParent;		//!< ユニットコストの親GameObject
		[SerializeField] ImageNum _unitCostNum;				//!< ユニットコスト数字
		[SerializeField] GameObject _unitExpParent;			//!< ユニットの経験値要素の親GameObject
		[SerializeField] Text _unitLevelNumText;			//!< ユニットのレベル数値
		[SerializeField] Image _unitExpGaugeImage;			//!< ユニットの経験値ゲージ
		[SerializeField] ForceIcon _forceIcon;				//!< ユニットの合成属性アイコン部
		[SerializeField] UnderChipRankBase _underChipRankBase; //!< ユニットのランク
		[SerializeField] Animator _entryUnitAnimator;       //!< ユニットの入場演出アニメーター
		[SerializeField] ParticleSystem _entryUnitParticle; //!< ユニットの入場演出パーティクル
		[SerializeField] GameObject _unitSpecialIconGO;     //!< 固有効果所持アイコン
		[SerializeField] GameObject _weaponSpecialIconGO;   //!< メタ武器装備アイコン
		[SerializeField] SimpleUnitIcon _unitSupportIcon;	//!< サポートユニット

		/// <summary>
		/// Set only through SetMetaData. While it is false, isSpecial and isEquipSpecialWeapon are
		/// false for any unit, so both badges stay hidden.
		/// </summary>
		bool _isSpecial;                                    //!< レイドボス専用フラグ
		/// <summary>
		/// Disposed and nulled by DisposeSubscription, so a load begun for an earlier unit is
		/// cancelled before a new one starts.
		/// </summary>
		IDisposable _loadChipSub;							//!< ロードのキャンセル用
		/// <summary>
		/// Pending EntryEffectEnd call, cancelled in the same way when the unit changes or the
		/// object is destroyed.
		/// </summary>
		IDisposable _inActiveEffectSub;						//!< 入場処理
		ChipController _chip;								//!< チップ，入場演出に使う

		/// <summary>
		/// Computed in SetData and not reset when the slot is cleared. ChangeFilter still hides the
		/// icon then, because the filter becomes -1.
		/// </summary>
		bool isDispLimitIcon;								//!< 奥義所有

		public RaidUnitVO unitVO { get; private set; }
		/// <summary>
		/// An empty slot counts as 0 power.
		/// </summary>
		public int unitPower => unitVO != null ? unitVO.raidPower : 0;
		public bool isSpecial => unitVO != null && _isSpecial && unitVO.unitMaster.isHaveDropBonus;
		public bool isEquipSpecialWeapon => unitVO != null && _isSpecial && unitVO.is_equip_special_weapon;

		public void SetMetaData(bool isSpecial)
		{
			_isSpecial = isSpecial;
		}

		/// <summary>
		/// A null argument clears the slot. Data with the same player id, unit id and supporters
		/// list as the current unit returns without reloading anything. An empty name also clears
		/// the slot. Otherwise pending work is cancelled, a new chip load starts, the cost, level,
		/// exp, rank and force icon are filled in, and ChangeFilter then decides which of them are
		/// visible.
		/// </summary>
		public void SetData(RaidUnitVO a_unitVO)
		{
			if (a_unitVO == null)
			{
				unitVO = a_unitVO;
				ClearUnit();
				return;
			}
			//未変更
			if (unitVO != null && unitVO.player_id == a_unitVO.player_id && a_unitVO.id == unitVO.id && a_unitVO.supporters == unitVO.supporters)
				return;

			// 空データが渡された場合は空フレーム表示
			if (string.IsNullOrEmpty(a_unitVO.name))
			{
				// An empty name is shown as an empty frame, and unitVO is cleared.
				unitVO = null;
				ClearUnit();
				return;
			}

			unitVO = a_unitVO;
			DisposeSubscription();

			CreateUnitChip(a_unitVO);

			// True when at least one set active ability has a nonzero special_ability_code.
			isDispLimitIcon = unitVO.settedActiveAbilityVOs.FindAll(a => a.master.special_ability_code != 0).Count > 0 ? true : false;

			_unitCostNum.CreateNum(a_unitVO.raidCost);
			_unitLevelNumText.text = "Lv" + a_unitVO.job_level;
			// Both values are cast to float so the division is not truncated. For example, 150 exp
			// against 600 required fills a quarter of the gauge.
			_unitExpGaugeImage.fillAmount = (float)a_unitVO.exp / (float)MasterVO.Instance.UnitLevelMasterDic[a_unitVO.job_level].required_exp;
			_underChipRankBase.Set(a_unitVO);
			_forceIcon.SetIcon(a_unitVO.unitMaster.group);
			Color color;
			ColorUtility.TryParseHtmlString("#FFFFFFFF", out color);
			// The cost number is white by default. It turns yellow when the unit has at least one
			// supporter, and the support icon then shows the first supporter.
			if (unitVO.supporters.Count > 0) 
			{
				_unitSupportIcon.Set(unitVO.supporters.First().unit_code);
				ColorUtility.TryParseHtmlString("#FFE162FF", out color);
			}
			_unitCostNum.SetColor(color);

			ChangeFilter();
		}

		void CreateUnitChip(UnitVO a_unitVO)
		{
            if (_charChipParent.transform.childCount != 0) {
				foreach (Transform childTransform in _charChipParent)
				{
					Destroy(childTransform.gameObject);
				}
            }
            // The chip path is read from unitVO, which SetData has already set to this unit.
            // OnChipLoaded runs when the asset arrives, and this handle allows the load to be
            // cancelled.
            _loadChipSub = SceneLoader.Instance.LoadAssetBundleAsync(unitVO.chip_path, OnChipLoaded);
		}

		//!< チップ読み込み後の配置と入場演出
		void OnChipLoaded(UnityEngine.Object asset)
		{
			// The chip is placed under _charChipParent with the entry effect over it; once the
			// effect has played (ENTRY_EFFECT_SEC), EntryEffectEnd hides it and starts the chip.
			_loadChipSub = null;
			// Rebind resets the animator so the entry animation restarts from the beginning for
			// each new chip.
			_entryUnitAnimator.Rebind();
			_entryUnitParticle.Play();

			_chip = ChipController.Create((GameObject)asset, _charChipParent, 1f, false);

			_entryUnitAnimator.gameObject.SetActive(true);
			// After ENTRY_EFFECT_SEC seconds the effect is hidden and the chip is refreshed;
			// DisposeSubscription can cancel this delay.
			_inActiveEffectSub = Utils.DelayCall(ENTRY_EFFECT_SEC, EntryEffectEnd);
		}

		const float ENTRY_EFFECT_SEC = 0.5f;					//!< 入場演出の時間

		void ClearUnit()
		{
			if (_charChipParent.transform.childCount != 0) {
				foreach (Transform childTransform in _charChipParent)
				{
					Destroy(childTransform.gameObject);
				}
			}

            // Hides the entry effect in case the slot is cleared during it.
            _entryUnitAnimator.gameObject.SetActive(false);
			ChangeFilter();
			_underChipRankBase.SetEmpty();
		}

		public void ChangeFilter()
		{
			// Reads the shared filter from RaidLobbyScreen. An empty slot uses -1, which hides
			// every badge and every detail group.
			int currentFilter = (int)RaidLobbyScreen.currentFilterType;

			if (unitVO == null) {
				currentFilter = -1;
			}
			else
			{
				// Repeats the cost colouring and support icon setup from SetData. This lets a call
				// to ChangeFilter alone, for example when the filter changes, refresh them.
				Color color;
				ColorUtility.TryParseHtmlString("#FFFFFFFF", out color);
				if (unitVO.supporters.Count > 0) 
				{
					_unitSupportIcon.Set(unitVO.supporters.First().unit_code);
					ColorUtility.TryParseHtmlString("#FFE162FF", out color);
				}
				_unitCostNum.CreateNum(unitVO.raidCost);
				_unitCostNum.SetColor(color);
			}

			// The badges show under any filter and only for a filled slot.
			_unitSpecialIconGO.SetActive(currentFilter != -1 && isSpecial);
			_weaponSpecialIconGO.SetActive(currentFilter != -1 && isEquipSpecialWeapon);
			_limitIconGO.SetActive(currentFilter != -1 && isDispLimitIcon);
			// Filter 0 shows the cost and support icon, 1 shows level and exp, and 2 shows the
			// force icon. At most one of these groups is visible.
			_unitCostParent.SetActive(currentFilter == 0);
			_unitSupportIcon.gameObject.SetActive(currentFilter == 0 && unitVO.supporters.Count > 0);
			_unitExpParent.SetActive(currentFilter == 1);
			_forceIcon.gameObject.SetActive(currentFilter == 2);
		}

		/// <summary>
		/// Each handle is nulled after Dispose, so repeated calls are harmless.
		/// </summary>
		void DisposeSubscription()
		{
			if (_loadChipSub != null){
				_loadChipSub.Dispose();
				_loadChipSub = null;
			}
			if (_inActiveEffectSub != null){
				_inActiveEffectSub.Dispose();
				_inActiveEffectSub = null;
			}
		}

		/// <summary>
		/// Cancels a pending chip load or delayed effect end so neither callback runs on a
		/// destroyed component.
		/// </summary>
		private void OnDestroy()
		{
			DisposeSubscription();
		}

        //!< 入場演出後チップアニメーション開始
        void EntryEffectEnd()
        {
			_entryUnitAnimator.gameObject.SetActive(false);
            _chip.gameObject.Refresh();
        }
	}
}
