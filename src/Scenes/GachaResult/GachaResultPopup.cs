/*
 * Shows one gacha reward at a time and lets a polling caller know when the player may move on.
 * RewardEffectGroup hides its four result panels and, if needed, plays a story first. It then
 * sends the reward to the unit, skill, item or weapon panel and plays a jingle chosen by rarity.
 * Each panel keeps an ableToNext flag: it starts true when skipping or looking back, and otherwise
 * turns true after a delay or an animation; OnClick turns that flag into the TO_NEXT state. For a
 * soul reward, GachaResultUnitInfo reuses the unit panel, animates one skill exp point per
 * duplicated skill through GachaUnitSkillListItem, and then writes that exp into the owned unit's
 * abilities.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared;
using Scenes.Shared.Icon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.GachaResult
{
	/// <summary>
	/// Unit result panel, used both for a newly drawn unit and for a soul item, which is matched to
	/// one of the player's units in App.core.unitVOs.
	/// </summary>
	public class GachaResultUnitInfo : MonoBehaviour
	{
		[SerializeField]
		private UnitInfo _unitInfo = null;

		[SerializeField]
		private ImageNum _costNum = null;

		[SerializeField]
		private FaceSceneController _faceScene = null;

		[SerializeField]
		private GameObject _soulGO = null;

		[SerializeField]
		private Animator _anim = null;

		[SerializeField]
		private ItemIcon _itemIcon = null;

		[SerializeField]
		private List<GachaUnitSkillListItem> _skillInfos = null;

		/// <summary>
		/// Controls advancing: RewardEffectGroup.OnClick moves to the next reward only while this
		/// is true.
		/// </summary>
		private bool _ableToNext;

		public bool ableToNext { get { return this._ableToNext; } }

		private GachaResultRewardVO _reward;

		private UnitVO x_unitVO = null;

		/// <summary>
		/// Setting a unit clears the cached slot list, so skillInfos rebuilds it for the new unit's
		/// ability count.
		/// </summary>
		private UnitVO _unitVO
		{
			get { return this.x_unitVO; }
			set { this.x_unitVO = value; this.x_skillInfos = null; }
		}

		/// <summary>
		/// True while the panel shows a soul; ApplySkillExp returns at once when it is false.
		/// </summary>
		private bool _isShowSoulInfo = false;

		private List<GachaUnitSkillListItem> x_skillInfos = null;

		/// <summary>
		/// Builds the used slots once per unit: the last max_active_ability_count entries of
		/// _skillInfos are shown and kept in order, and the leading ones are hidden. Example: with
		/// 4 slots and a count of 2, i = 0 and 1 are hidden (2 &lt; 4, 2 &lt; 3) and i = 2 and 3
		/// are kept (2 &gt;= 2, 2 &gt;= 1).
		/// </summary>
		private List<GachaUnitSkillListItem> skillInfos
		{
			get
			{
				if (this.x_skillInfos == null)
				{
					this.x_skillInfos = new List<GachaUnitSkillListItem>();

					for (int i = 0; i < this._skillInfos.Count; ++i)
					{
						if (this._unitVO.unitMaster.max_active_ability_count >= this._skillInfos.Count - i)
						{
							this._skillInfos[i].gameObject.SetActive(true);
							this.x_skillInfos.Add(this._skillInfos[i]);
						}
						else
						{
							this._skillInfos[i].gameObject.SetActive(false);
						}
					}
				}

				return this.x_skillInfos;
			}
		}

		/// <summary>
		/// Shows a freshly drawn unit with no exp animation; when not skipping or looking back,
		/// advancing unlocks after one second.
		/// </summary>
		public void SetAsNewUnit(UnitVO unitVO, bool lookBackOrSkip)
		{
			this._unitVO = unitVO;

			this._ableToNext = lookBackOrSkip;
			// Clears soul state left from an earlier soul reward, so ApplySkillExp stays inactive
			// and the soul icon stays hidden.
			this._isShowSoulInfo = false;
			this._soulGO.SetActive(false);

			this.SetUnit(unitVO);
			// A null reward makes every filled slot a plain display with overlap false.
			this.SetSkillsInfo(unitVO, null);

			if (!lookBackOrSkip) { Utils.DelayCall(1f, () => { this._ableToNext = true; }); }
		}

		/// <summary>
		/// Shows a soul reward on the unit panel; skills the unit already has are marked as
		/// overlapping so they can gain exp.
		/// </summary>
		public void SetAsSoul(GachaResultRewardVO reward, bool lookBackOrSkip)
		{
			this._isShowSoulInfo = true;
			this._ableToNext = lookBackOrSkip;

			if (this._soulGO.activeSelf) { this._soulGO.SetActive(false); }

			// Finds the owned unit whose unit_code equals the item's kind_code as a string.
			this._unitVO = App.core.unitVOs.FirstOrDefault(a => a.unit_code == reward.item.master.kind_code.ToString());

			this._itemIcon.Initialize(reward.item.item_code, 102.4f, reward.quantity);

			this.SetUnit(this._unitVO);
			this.SetSkillsInfo(this._unitVO, reward);

			this._soulGO.SetActive(true);

			// ApplySkillExp runs from this coroutine, so the skip and look-back paths set
			// ableToNext up front and do not reach it.
			if (!lookBackOrSkip) { StartCoroutine(this.ShowSoulResultOp()); }
		}

		/// <summary>
		/// Waits 1.1 s, starts every slot's exp animation and waits for the longest one. It then
		/// shows a message chosen by whether any slot animated, commits the exp and allows
		/// advancing.
		/// </summary>
		public IEnumerator ShowSoulResultOp()
		{
			yield return new WaitForSeconds(1.1f);

			// Tracks the longest returned duration; slots that do nothing return 0, so a value
			// above 0.01 means at least one gauge moved.
			float duration = 0;
			for (int i = 0; i < this.skillInfos.Count; i++)
			{
				var playDuration = this.skillInfos[i].PlayAddExp();
				if (duration < playDuration)
				{
					duration = playDuration;
				}
			}

			if (0.01f < duration)
			{
				yield return new WaitForSeconds(duration);
				ShortMessage.Show("親愛の欠片と、スキルExpに変換されました。");
			}
			else
			{
				ShortMessage.Show("親愛の欠片に変換されました");
			}

			// Runs after the animations because PlayAddExp computes its target from the exp held
			// before the gain.
			this.ApplySkillExp();
			this._ableToNext = true;
		}

		/// <summary>
		/// Adds one exp to each overlapping ability that is not at max level. It walks
		/// initial_active_ability_codes with the same index SetSkillsInfo used to fill skillInfos,
		/// so code i matches slot i.
		/// </summary>
		private void ApplySkillExp()
		{
			if (!this._isShowSoulInfo) { return; }

			var i = 0;
			foreach (int activeAbilityCode in this._unitVO.unitMaster.initial_active_ability_codes)
			{
				var index = i; 
				i++;

				// Only slots that SetSkillsInfo marked as overlap, meaning the ability was already
				// owned, gain exp.
				if (!this.skillInfos[index].overlap) {  continue; }
			
				var activeAbilityMaster = MasterVO.Instance.ActiveAbilityMasterDic[activeAbilityCode];
				ActiveAbilityVO targetAbility = this._unitVO.GetActiveAbilityVO(activeAbilityMaster.group_code);
				if (targetAbility.IsMaxLevel()) { continue; }

				// レベルアップの計算
				List<int> levelAndFractionExpHash = targetAbility.GetLevelAndFractionExpHash();
				// Levels up when the added point reaches the current level's requirement. With 4
				// of 5 exp, 4 + 1 >= 5, so the ability switches to the master of the same group at
				// level + 1 before exp is incremented.
				if (levelAndFractionExpHash[1] + 1 >= MasterVO.Instance.ActiveAbilityLevelMasterDic[targetAbility.level].required_exp)
				{
					ActiveAbilityMasterVO newMaster = MasterVO.Instance.active_ability_masters.FirstOrDefault(a => a.group_code == targetAbility.master.group_code && a.level == targetAbility.level + 1);
					targetAbility.UpdateCode(newMaster.code);
				}

				targetAbility.exp++;
			}
		}

		/// <summary>
		/// Plays the reveal clip for rarity 1, 2 or 3, with any other value using the rarity-3
		/// clip, then fills in the name, cost and face.
		/// </summary>
		private void SetUnit(UnitVO unitVO)
		{
			switch (unitVO.unitMaster.rarity)
			{
				case 1:
					this._anim.Play("Gacha_UnitResult_normal");
					break;
				case 2:
					this._anim.Play("Gacha_UnitResult_gold");
					break;
				case 3:
					this._anim.Play("Gacha_UnitResult");
					break;
				default:
					this._anim.Play("Gacha_UnitResult"); // とりあえずSSRの場合を......
					break;
			}

			this._unitInfo.Set(unitVO.unitMaster);
			this._costNum.CreateNum(unitVO.cost, ImageNum.ALIGNMENT.CENTER);
			this._faceScene.CreateFaceScene(SceneLoader.Instance.assetBundleNameToAssetMap[unitVO.face_scene_image_path] as GameObject, "Default", -1);
		}

		/// <summary>
		/// Fills slots index by index from the unit's initial abilities, stopping at
		/// max_active_ability_count. Slots past the end of the initial list show as empty, and any
		/// slots left after the loop are hidden.
		/// </summary>
		private void SetSkillsInfo(UnitVO unitVO, GachaResultRewardVO reward)
		{
			int i = 0;
			for (; i < this.skillInfos.Count; ++i)
			{
				if (unitVO.unitMaster.max_active_ability_count <= i) { break; }

				if (unitVO.unitMaster.initial_active_ability_codes.Count > i)
				{
					var targetAbilityMaster = MasterVO.Instance.ActiveAbilityMasterDic[unitVO.unitMaster.initial_active_ability_codes[i]];
					var targetAbility = unitVO.GetActiveAbilityVO(targetAbilityMaster.group_code);
					// For a soul, an ability the unit already has is shown as overlapping and will
					// gain exp.
					var isImmediateDisplay = reward != null;

					// A soul can bring an ability the unit lacks. It is taken from the reward's
					// unit, added to the owned unit's list, and shown without overlap, so it gains
					// no exp.
					if (isImmediateDisplay && targetAbility == null)
					{
						targetAbility = reward.unit.active_abilities.Find(a => a.active_ability_code == targetAbilityMaster.code);
						this._unitVO.active_abilities.Add(targetAbility);
						isImmediateDisplay = false;
					}

					this.skillInfos[i].Set(targetAbility, isImmediateDisplay);
				}
				else
				{
					this.skillInfos[i].SetEmpty();
				}
			}

			// i continues from where the first loop stopped, so only slots beyond the ability
			// count are hidden.
			for (; i < this.skillInfos.Count; i++)
			{
				this.skillInfos[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Weapon result panel: plays a rarity clip, shows the weapon and, unless skipping or looking
	/// back, unlocks advancing after one second.
	/// </summary>
	public class GachaResultWeaponInfo : MonoBehaviour
	{
		[SerializeField]
		private DetailWeaponInfo _weaponInfo = null;

		[SerializeField]
		private Animator _anim = null;

		private bool _ableToNext;
		public bool ableToNext { get { return this._ableToNext; } }

		/// <summary>
		/// RewardEffectGroup passes weapon.id == 0 as isLimitOver. The gift-box notice appears only
		/// on the delayed path and not for stopper rewards, whose notice RewardEffectGroup shows
		/// itself.
		/// </summary>
		public void Set(WeaponMasterVO masterVO, bool lookBackOrSkip, bool isLimitOver = false, bool isStopper = false)
		{
			this._ableToNext = lookBackOrSkip;

			// Rarities 2, 3 and 4 pick the normal, gold and top clips; any other value falls back
			// to the normal clip.
			switch (masterVO.rarity)
			{ 
				case 2:
					this._anim.Play("Gacha_WeaponResult_Normal");
					break;
				case 3:
					this._anim.Play("Gacha_WeaponResult_Gold");
					break;
				case 4:
					this._anim.Play("Gacha_WeaponResult");
					break;
				default:
					this._anim.Play("Gacha_WeaponResult_Normal");
					break;
			}

			this._weaponInfo.Set(masterVO, false);

			if (!lookBackOrSkip)
			{ 
				Utils.DelayCall(1f, () =>
				{
					this._ableToNext = true; 
					if (!isStopper)
					{
						if (isLimitOver) { ShortMessage.Show("所持上限を超えている為、入手した装備は贈り物ボックスに送られました"); }
					}
				}); 
			}
		}
	}

	/// <summary>
	/// One skill slot: shows an ability's level and exp gauge, and can animate a single exp point.
	/// </summary>
	public class GachaUnitSkillListItem : MonoBehaviour
	{
		[SerializeField]
		private DetailSkillInfo _skillInfo = null;

		[SerializeField]
		private Text _levelValue = null;

		[SerializeField]
		private Image _expGauge = null;

		[SerializeField]
		private GameObject _levelUpGO = null;

		[SerializeField]
		private GameObject _enhanceGO = null;

		[SerializeField]
		private GameObject _skillDetailParent = null;

		[SerializeField]
		private GameObject _emptySkillIcon = null;

		[SerializeField]
		private SEData _levelUpSE = null;

		private ActiveAbilityVO _activeAbilityVO = null;

		/// <summary>
		/// True when a soul's unit already owned this ability; only then does PlayAddExp animate
		/// and ApplySkillExp add exp.
		/// </summary>
		private bool _overlap;
		public bool overlap { get { return this._overlap; } }

		/// <summary>
		/// Gauge value that Go tweens through its Value property; Awake copies every change onto
		/// the gauge image.
		/// </summary>
		private UniRx.ReactiveProperty<float> ExpFillAmount = new UniRx.ReactiveProperty<float>(0);

		private void Awake()
		{
			this.ExpFillAmount.Subscribe(a => this._expGauge.fillAmount = a);
		}

		/// <summary>
		/// 元々の入ってた所持中に上限行った活性スキルを表示する。
		///こちらは進化とかではなく、表示が目的。
		///</summary>
		public void Set(ActiveAbilityVO activeAbilityVO, bool overlap)
		{
			this._skillDetailParent.SetActive(true);
			this._emptySkillIcon.SetActive(false);
			this._enhanceGO.SetActive(false);
			this._levelUpGO.SetActive(false);

			this._activeAbilityVO = activeAbilityVO;
			this._overlap = overlap;
			this._skillInfo.Set(activeAbilityVO.master);
			this._levelValue.text = activeAbilityVO.level.ToString();

			// The gauge shows the fraction of exp toward the next level, e.g. 2 of 5 gives 0.4; a
			// max-level ability shows a full gauge.
			if (activeAbilityVO.IsMaxLevel())
			{
				this.ExpFillAmount.Value = 1;
			}
			else
			{	
				this.ExpFillAmount.Value = (float)activeAbilityVO.GetLevelAndFractionExpHash()[1] / (float)MasterVO.Instance.ActiveAbilityLevelMasterDic[activeAbilityVO.level].required_exp;
			}
		}

		public void SetEmpty()
		{
			this._skillDetailParent.SetActive(false);
			this._emptySkillIcon.SetActive(true);
		}

		/// <summary>
		///スキルExp増加分の表示を行い、演出時間を返す。
		///</summary>
		public float PlayAddExp()
		{
			// Returns 0 when there is nothing to animate (no ability, max level, or no overlap);
			// ShowSoulResultOp treats 0 as no change.
			if (this._activeAbilityVO == null) { return 0f; }

			if (this._activeAbilityVO.IsMaxLevel()) { return 0f; }
			if (!this._overlap) { return 0f; }

			this._enhanceGO.SetActive(true);

			float duration = 0.25f;
			int targetExp = this._activeAbilityVO.GetLevelAndFractionExpHash()[1] + 1;
			int requireExp = MasterVO.Instance.ActiveAbilityLevelMasterDic[this._activeAbilityVO.level].required_exp;
			GoTweenConfig tweenConfig = new GoTweenConfig()
				.floatProp("Value", (float)targetExp / (float)requireExp,false);

			// Tweens the reactive Value for 0.25 s; the returned duration lets ShowSoulResultOp
			// wait for it.
			GoTween tween = Go.to(this.ExpFillAmount, duration, tweenConfig);

			tween.setOnCompleteHandler((AbstractGoTween t) =>
			{
				// Equality marks the point that completes a level. With 2 of 3 exp, the target 3
				// fills the gauge; the label then shows level + 1 and the gauge resets to 0, or
				// stays full if the next level is the maximum.
				if (targetExp == requireExp)
				{
					this._levelUpGO.SetActive(true);
					this._levelValue.text = (this._activeAbilityVO.level + 1).ToString();

					SoundManager.Instance.PlaySE(this._levelUpSE);

					if (this._activeAbilityVO.IsMaxLevel(1))
					{
						this.ExpFillAmount.Value = 1;
					}
					else
					{
						this.ExpFillAmount.Value = 0;
					}
				}
			});

			return duration;
		}
	}

	/// <summary>
	/// Drives the display of one reward and exposes toNext and skip for a caller to poll;
	/// Initialize resets the state and Show begins a reward.
	/// </summary>
	public class RewardEffectGroup : MonoBehaviour
	{
		[SerializeField]
		private GachaResultUnitInfo _unitInfo = null;

		[SerializeField]
		private GachaResultSkillInfo _skillInfo = null;

		[SerializeField]
		private GachaResultItemInfo _itemInfo = null;

		[SerializeField]
		private GachaResultWeaponInfo _weaponInfo = null;


		[SerializeField]
		private SEData _normalJingle = null;
		[SerializeField]
		private SEData _rareJingle = null;
		[SerializeField]
		private SEData _srJingle = null;
		[SerializeField]
		private SEData _ssrJingle = null;

		/// <summary>
		/// NONE after Initialize, IN_DISPLAY while a reward is shown, then TO_NEXT after an allowed
		/// click or SKIP from the skip button.
		/// </summary>
		private enum STATE
		{
			NONE,
			IN_DISPLAY,
			TO_NEXT,
			SKIP,
		}

		private STATE _state;
		public bool toNext { get { return this._state == STATE.TO_NEXT; } }
		public bool skip { get { return this._state == STATE.SKIP; } }

		private Action<GachaResultRewardVO> _onShowGachaResult;
		private GachaResultRewardVO _gachaResultRewardVO;
		/// <summary>
		/// Stopper rewards show notices that the skill book or weapon was sent to the gift box.
		/// </summary>
		private bool _isStopper = false;
		public void Initialize(Action<GachaResultRewardVO> onShowGachaResult, bool isStopper = false)
		{
			this._state = STATE.NONE;

			this._onShowGachaResult = onShowGachaResult;
			this._isStopper = isStopper;
		}

		/// <summary>
		/// Hides every panel first so only one is active, which OnClick relies on. A reward's story
		/// plays first only on first viewing, not on look-back.
		/// </summary>
		public void Show(GachaResultRewardVO reward, bool isSkip, bool lookBack = false)
		{
			this._gachaResultRewardVO = reward;

			this._skillInfo.gameObject.SetActive(false);
			this._weaponInfo.gameObject.SetActive(false);
			this._unitInfo.gameObject.SetActive(false);
			this._itemInfo.gameObject.SetActive(false);
			this._state = STATE.IN_DISPLAY;

			if (reward.story != null && reward.story.code != 0 && !lookBack)
			{
				StoryManager.Instance.StoryPlay(reward.story, StoryManager.AfterBgmType.NONE, () =>
				{
					this.ShowReward(isSkip, lookBack);
				}, false, true);
			}
			else
			{
				this.ShowReward(isSkip, lookBack);
			}
		}

		private void ShowReward(bool isSkip, bool lookBack)
		{
			// The show callback and jingle are skipped on look-back, so replaying a result does
			// not repeat them.
			if (this._onShowGachaResult != null && !lookBack) { this._onShowGachaResult(this._gachaResultRewardVO); }

			// Branch order gives an item precedence over a weapon and a weapon over a unit;
			// PlayJingle follows the same order.
			if (this._gachaResultRewardVO.item != null)
			{
				if (this._gachaResultRewardVO.item.master.kind == (int)ItemMasterVO.ITEM_KIND.SOUL)
				{
					this._unitInfo.gameObject.SetActive(true);
					this._unitInfo.SetAsSoul(this._gachaResultRewardVO, isSkip || lookBack);
				}
				else if (this._gachaResultRewardVO.item.master.kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK)
				{
					this._skillInfo.gameObject.SetActive(true);
					// A skill book's kind_code is parsed as an int to find its ability master.
					this._skillInfo.Set(MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(this._gachaResultRewardVO.item.master.kind_code)], isSkip || lookBack);

					if (this._isStopper)
					{
						if (!lookBack) { ShortMessage.Show(this._gachaResultRewardVO.item.master.name + "が" + this._gachaResultRewardVO.quantity + "個贈り物ボックスに送られました"); }
					}
				}
				else
				{
					this._itemInfo.gameObject.SetActive(true);
					this._itemInfo.Set(this._gachaResultRewardVO, isSkip || lookBack, this._isStopper && !lookBack);
				}
			}
			else if (this._gachaResultRewardVO.weapon != null)
			{
				this._weaponInfo.gameObject.SetActive(true);
				this._weaponInfo.Set(this._gachaResultRewardVO.weapon.master, isSkip || lookBack, this._gachaResultRewardVO.weapon.id == 0, this._isStopper);

				if (this._isStopper)
				{
					if (!lookBack) { ShortMessage.Show(this._gachaResultRewardVO.weapon.master.name + "が" + this._gachaResultRewardVO.quantity + "個贈り物ボックスに送られました"); }
				}
			}
			else if (this._gachaResultRewardVO.unit != null)
			{
				this._unitInfo.gameObject.SetActive(true);
				this._unitInfo.SetAsNewUnit(this._gachaResultRewardVO.unit, isSkip || lookBack);
			}

			if (!lookBack)
			{
				this.PlayJingle();
			}
		}

		/// <summary>
		/// Picks a jingle by rarity. Units: 5 plays the top jingle and vibrates, 3 or 4 the SR
		/// jingle and vibrates, 2 the rare jingle, others the normal one. Weapons: 4 or more SR, 3
		/// rare. Skill books: 3 or more SR, 2 rare. Other items use the normal jingle.
		/// </summary>
		private void PlayJingle()
		{
			UnitMasterVO unitMaster = null;
			WeaponMasterVO weaponMaster = null;
			ActiveAbilityMasterVO activeAbilityMaster = null;

			if (this._gachaResultRewardVO.item != null)
			{
				if (this._gachaResultRewardVO.item.master.kind == (int)ItemMasterVO.ITEM_KIND.SOUL)
				{
					// A soul's kind_code is the unit code that keys UnitMasterDic.
					unitMaster = MasterVO.Instance.UnitMasterDic[this._gachaResultRewardVO.item.master.kind_code];
				}
				else if (this._gachaResultRewardVO.item.master.kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK)
				{
					activeAbilityMaster = MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(this._gachaResultRewardVO.item.master.kind_code)];
				}
			}
			else if (this._gachaResultRewardVO.weapon != null)
			{
				weaponMaster = this._gachaResultRewardVO.weapon.master;
			}
			else if (this._gachaResultRewardVO.unit != null)
			{
				unitMaster = this._gachaResultRewardVO.unit.unitMaster;
			}

			if (unitMaster != null)
			{
				if (unitMaster.rarity == 5)
				{
					SoundManager.Instance.PlaySE(this._ssrJingle);

					this.Vibrate();
				}
				else if (unitMaster.rarity == 3 || unitMaster.rarity == 4)
				{
					SoundManager.Instance.PlaySE(this._srJingle);

					this.Vibrate();
				}
				else if (unitMaster.rarity== 2)
				{
					SoundManager.Instance.PlaySE(this._rareJingle);
				}
				else
				{
					SoundManager.Instance.PlaySE(this._normalJingle);
				}
			}
			else if (weaponMaster != null)
			{
				if (weaponMaster.rarity >= 4)
				{
					SoundManager.Instance.PlaySE(this._srJingle);
				}
				else if (weaponMaster.rarity == 3)
				{
					SoundManager.Instance.PlaySE(this._rareJingle);
				}
				else
				{
					SoundManager.Instance.PlaySE(this._normalJingle);
				}
			}
			else if (activeAbilityMaster != null)
			{
				if (activeAbilityMaster.rarity >= 3)
				{
					SoundManager.Instance.PlaySE(this._srJingle);
				}
				else if (activeAbilityMaster.rarity == 2)
				{
					SoundManager.Instance.PlaySE(this._rareJingle);
				}
				else
				{
					SoundManager.Instance.PlaySE(this._normalJingle);
				}
			}
			else
			{
				SoundManager.Instance.PlaySE(this._normalJingle);
			}
		}

		private void Vibrate()
		{
			// Logs a warning and does nothing on devices without vibration.
			if (!SystemInfo.supportsVibration)
			{
				Debug.LogWarning("Not supports vibration!");
				return;
			}

			Handheld.Vibrate();
		}

		/// <summary>
		/// Checks the first active panel in the order unit, item, weapon, skill, and moves to
		/// TO_NEXT only once that panel's ableToNext is true; earlier clicks are ignored.
		/// </summary>
		public void OnClick()
		{
			if (this._unitInfo.gameObject.activeSelf)
			{
				if (this._unitInfo.ableToNext) { this._state = STATE.TO_NEXT; }
			}
			else if (this._itemInfo.gameObject.activeSelf)
			{
				if (this._itemInfo.ableToNext) { this._state = STATE.TO_NEXT; }
			}
			else if (this._weaponInfo.gameObject.activeSelf)
			{
				if (this._weaponInfo.ableToNext) { this._state = STATE.TO_NEXT; }
			}
			else if (this._skillInfo.gameObject.activeSelf)
			{
				if (this._skillInfo.ableToNext) { this._state = STATE.TO_NEXT; }
			}
		}

		public void OnClickSkipButton()
		{
			// Skips whether or not the current panel may advance.
			this._state = STATE.SKIP;
		}
	}
}
