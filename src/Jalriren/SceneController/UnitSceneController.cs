/*
 * Runs the unit screen. It shows a unit list, a face scene for the selected unit, and four main
 * toggles (status, skill, weapon, power-up); power-up opens a second row of tabs (gift,
 * enhancement, level up). Load passes a unit code and a tab number to the new controller. Awake
 * wires the toggle and group callbacks, and onBeforeEnter fills the list and opens the requested
 * tab on the next frame. When a unit or toggle is chosen, the groups for the current _menu are
 * refreshed, and animator states are picked by comparing the old and new menu. Level-up,
 * enhancement and grade results go through ShowStatusDiffOp, which blocks input, shows a status
 * diff, and then calls a callback specific to each action.
 */
using UnityEngine;
using UnityEngine.UI;
using Scenes.Unit.UnitList;
using Scenes.Unit.Enhancement;
using Scenes.Unit.Grade;
using System;
using System.Linq;
using System.Collections.Generic;
using Scenes.Unit;
using Scenes.Unit.SkillSet;
using Scenes.Unit.WeaponSet;
using Scenes.Unit.LevelUp;
using Scenes.Book;
using Jalriren.Util;
using Jalriren.Sound;
using Scenes.Unit.List;
using Scenes.GachaResult;
using Scenes.Shared;
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using Jalriren.VO;


namespace Jalriren.SceneController
{
	public class UnitSceneController : SceneControllerBase
	{
		/// <summary>
		/// State names played on _bgAnimator. The variants ending in 2 are used when switching
		/// between open menus and around status diffs; the plain ones are used when moving to or
		/// from NONE.
		/// </summary>
		private const string BG_ANIM_CHAR_IN = "Character_in";
		private const string BG_ANIM_CHAR_OUT = "Character_out";
		private const string BG_ANIM_ZOOM_IN = "bg_zoom_in";
		private const string BG_ANIM_ZOOM_OUT = "bg_zoom_out";
		private const string BG_ANIM_ZOOM_IN_CHAR_ALPHA_0 = "bg_zoom_in2";
		private const string BG_ANIM_ZOOM_OUT_CHAR_ALPHA_0 = "bg_zoom_out2";

		/// <summary>
		/// Values match the order of the toggles under _mainMenuParent, because
		/// ShowSelectedMainMenu casts a toggle's list index to MENU. Reordering either the enum or
		/// the toggles changes which group opens. NONE means no main toggle is on.
		/// </summary>
		private enum MENU
		{
			NONE = -1,
			STATUS = 0,
			SKILL,
			WEAPON,
			POWER_UP
		}
		/// <summary>
		/// Uses the same index-cast scheme as MENU, but against the order of powerUpMenuToggles.
		/// </summary>
		private enum POWER_UP_MEMU
		{
			LOVE = 0,
			ENHANCEMENT,
			LEVEL_UP,
		}

		private UnitVO _unitVO;
		/// <summary>
		/// Menu that was open before the current change. ShowSelectedMainMenu reads it to choose
		/// transition states, and only then overwrites it.
		/// </summary>
		private MENU _menu = MENU.NONE;
		/// <summary>
		/// Last power-up tab shown. It survives closing the main menu, so OnSelectedUnit and
		/// MainMenuNonSelected check _menu before acting on it.
		/// </summary>
		private POWER_UP_MEMU _powerUpMenu = POWER_UP_MEMU.LEVEL_UP;
		[SerializeField]
		private MainUnitListWindow _unitListWindow;
		[SerializeField]
		private MenuUnitInfo _menuUnitInfo;
		[SerializeField]
		private MenuUnitChip _menuUnitChip;
		[SerializeField]
		private FaceSceneController _faceSceneController;
		/// <summary>
		/// Face scene object. It is hidden once a menu's left-group state has played and shown
		/// again when all menus close.
		/// </summary>
		private GameObject _faceSceneControllerGO;
		[SerializeField]
		private Transform _mainMenuParent;
		private List<Toggle> _mainMenuToggles;
		/// <summary>
		/// Built lazily from the children of _mainMenuParent in hierarchy order on first use, and
		/// not rebuilt afterwards.
		/// </summary>
		private List<Toggle> mainMenuToggles
		{
			get
			{
				return this._mainMenuToggles ?? (this._mainMenuToggles = _mainMenuParent.GetComponentsInChildren<Toggle>().ToList());
			}
		}
		[SerializeField]
		private Transform _powerUpMenuParent;
		private List<Toggle> _powerUpMenuToggles;
		private List<Toggle> powerUpMenuToggles
		{
			get
			{
				return this._powerUpMenuToggles ?? (this._powerUpMenuToggles = _powerUpMenuParent.GetComponentsInChildren<Toggle>().ToList());
			}
		}
		[SerializeField]
		private GameObject _skillOrWeaponBuildGO;
		[SerializeField]
		private StatusGroup _statusGroup;
		[SerializeField]
		private SkillSetGroup _skillSetGroup;
		[SerializeField]
		private EnhancementGroup _enhancemenGroup;
		[SerializeField]
		private WeaponSetGroup _weaponSetGroup;
		[SerializeField]
		private LevelUpGroup _levelUpGroup;
		[SerializeField]
		private GradeGroup _gradeGroup;
		[SerializeField]
		private SkillBuildGroup _skillBuildGroup;
		[SerializeField]
		private WeaponBuildGroup _weaponBuildGroup;
		[SerializeField]
		private Animator _bgAnimator;
		[SerializeField]
		private Animator _leftGroupAnimator;
		[SerializeField]
		private Badges _badges;
		[SerializeField]
		private UnitDetailInfo _unitDetailInfo;
		[SerializeField]
		private GameObject _unitBgGO;
		[SerializeField]
		private GameObject _unitUIGO;
		[SerializeField]
		private UnitMessage _unitMessage;
		[SerializeField]
		private SEData _heartWaitSE;
		[SerializeField]
		private SEData _heartSE;
		[SerializeField]
		private GameObject _gradeBonusInfoDialogPrefab;
		[SerializeField]
		private GameObject _abilityUnlockTicketListDialogPrefab;

		/// <summary>
		/// Set through Load. A non-empty code preselects the matching unit in the list; otherwise
		/// the first unit is selected.
		/// </summary>
		private string _enhanceUnitCode;
		/// <summary>
		/// 0 leaves all menus closed; 1 opens level up, 2 opens enhancement, and any other non-zero
		/// value opens the gift tab.
		/// </summary>
		private int _openTab;
		/// <summary>
		/// Unit whose face scene was last requested. UpdateFaceScene compares ids with it to avoid
		/// reloading the same unit.
		/// </summary>
		private UnitVO _faceSceneUnitVOCache;
		/// <summary>
		/// Pending face-scene bundle load. It is disposed and cleared when a new load starts, when
		/// its callback runs, and in Dispose.
		/// </summary>
		private IDisposable _faceSceneLoadSub;
		/// <summary>
		/// Timer that hides the face scene after a menu opens. Closing all menus disposes it so the
		/// face scene stays visible.
		/// </summary>
		private IDisposable _hideAnimation;
		private System.Collections.IEnumerator _showStatusDiffOp;
		/// <summary>
		/// Timer for the float state started by PlayFloatAnimIfImageFaceScene. Unit changes, menu
		/// changes and status diffs cancel it.
		/// </summary>
		private IDisposable _waitFaceSceneWaitAnim;

		public override string sceneName
		{
			get { return "Unit"; }
		}

		public override string headerTitle
		{
			get { return "ユニット"; }
		}

		public override string headerSubTitle
		{
			get { return "Unit"; }
		}

		/// <summary>
		/// Reloads this scene with default arguments, so the first unit is selected and no tab is
		/// opened.
		/// </summary>
		public override Action returnThisScene
		{
			get
			{
				return delegate
				{
					UnitSceneController.Load(string.Empty);
				};
			}
		}

		public override bool ableToReturnButton
		{
			get
			{
				return true;
			}
		}

		#region Unity

		protected override void Awake()
		{
			base.Awake();
			this._faceSceneControllerGO = _faceSceneController.gameObject;
			this.InitCallbacks();

			this.onBeforeEnter += () =>
			{
				// Fills the list with every unit. With no code, App.core.unitVOs[0] requires at
				// least one unit; with a code that matches nothing, FirstOrDefault passes null as
				// the selection.
				this._unitListWindow.Initialize(App.core.unitVOs, !string.IsNullOrEmpty(this._enhanceUnitCode) ? App.core.unitVOs.FirstOrDefault((UnitVO a) => { return a.unit_code == this._enhanceUnitCode; }) : App.core.unitVOs[0], OnSelectedUnit);
				if (_openTab != 0) {
					// Example: _openTab 2 gives "Btn_Enhancement", and 3 gives "Btn_Gift".
					string tabName = _openTab == 1 ? "Btn_LvUp" : (_openTab == 2 ? "Btn_Enhancement" : "Btn_Gift");
					// Waits one frame, then turns the named tab on before the POWER_UP main
					// toggle. Setting isOn fires the InitCallbacks listeners, and
					// ShowSelectedPowerMenu opens whichever tab is on at that moment.
					Utils.NextFrameCall(() => {
						powerUpMenuToggles.ForEach(a => a.isOn = a.name == tabName);
						mainMenuToggles[(int)MENU.POWER_UP].isOn = true;
					});
				}
				this._unitListWindow.Show();
				this._badges.UpdateShow(this._unitVO);
			};

		}

		/// <summary>
		/// Called once from Awake; nothing here removes the listeners it adds.
		/// </summary>
		private void InitCallbacks()
		{
			foreach (var toggle in this.mainMenuToggles)
			{
				toggle.onValueChanged.AddListener((bool isOn) =>
				{
					SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
					// An off event closes the menu only when no main toggle remains on. When
					// another toggle is on, its own on event performs the switch.
					var onToggle = this.mainMenuToggles.FirstOrDefault(a => a.isOn);
					if (isOn)
					{
						this.ShowSelectedMainMenu(onToggle);
					}
					else if (onToggle == null)
					{
						this.ShowSelectedMainMenu(null);
					}
				});
			}

			foreach (var toggle in this.powerUpMenuToggles)
			{
				toggle.onValueChanged.AddListener((bool isOn) =>
				{
					SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
					// On a tab change this reruns ShowSelectedMainMenu with the main toggle that
					// is on. Its POWER_UP branch then calls ShowSelectedPowerMenu for the new tab.
					var onToggle = this.mainMenuToggles.FirstOrDefault(a => a.isOn);
					if (isOn)
					{
						this.ShowSelectedMainMenu(onToggle);
					}
				});
			}

			// Result handlers are passed into each group. The extra delegates for enhancement and
			// grade refresh the header and the list after changes made inside the group.
			this._levelUpGroup.Initialize(OnLevelUp);
			this._enhancemenGroup.Initialize(OnEnhance, delegate {
				this._menuUnitInfo.Set(this._unitVO);
				this._unitListWindow.Show();
			});
			this._gradeGroup.Initialize(OnGradePointUp, OnGradeLevelUp, delegate {
				this._menuUnitInfo.Set(this._unitVO);
				this._unitListWindow.Show();
			});
			this._unitDetailInfo.Initialize(null, delegate
			{
				this.SetMainUIActive(true);
			});
			this._menuUnitInfo.Initialize(_unitListWindow.Show);
			this._weaponSetGroup.Initialize(OnClickSettingWeaponListItem);
			this._weaponBuildGroup.Initialize(delegate
			{
				this._weaponSetGroup.SetData(this._unitVO);
				this._skillOrWeaponBuildGO.SetActive(false);
				this.SetMainUIActive(true);
				this._menuUnitInfo.Set(this._unitVO);
				this._unitListWindow.Show();
			});
			this._skillSetGroup.Initialize(OnClickSettingSkillListItem, delegate {
				this._unitListWindow.Show();
				this._badges.UpdateShow(this._unitVO);
			}, delegate {
				// The third skill-set delegate opens the unlock-ticket dialog and feeds its result
				// back into the skill set group.
				OpenAbilityUnlockTicketListDialog((bool canUseTicket, List<int> list) => {
					this._skillSetGroup.SetDataAfterUseTicket(canUseTicket, list);
				});
			});
			this._skillBuildGroup.Initialize(delegate
			{
				this._skillSetGroup.SetData(this._unitVO);
				this._skillOrWeaponBuildGO.SetActive(false);
				this.SetMainUIActive(true);
			});
		}
		#endregion

		public string enhanceUnitCode {
			set { this._enhanceUnitCode = value; }
		}
		public int openTab {
			set { this._openTab = value; }
		}

		#region Load
		/// <summary>
		/// Once the "Unit" scene is loaded, this stores the code and tab on its controller, then
		/// runs callback. Both casts expect that controller to be a UnitSceneController.
		/// </summary>
		public static void Load(string enhanceUnitCode = "", int openTab = 0, Action callback = null)
		{
			SceneLoader.Instance.LoadSceneAsync("Unit", delegate(SceneControllerBase c)
			{
				(c as UnitSceneController).enhanceUnitCode = enhanceUnitCode;
				(c as UnitSceneController).openTab = openTab;
				if (callback != null)
				{
					callback();
				}
			});
		}

		/// <summary>
		/// Opens the scene on the first unit with the power-up tab that sortType names.
		/// </summary>
		public static void Load(UnitController.SortType sortType)
		{
			// The enum value becomes openTab directly, so it is read through the 1/2/other mapping
			// in onBeforeEnter.
			Load(string.Empty, (int)sortType);
		}
		#endregion

		/// <summary>
		/// Selecting the same reference again does nothing. Shared widgets are always refreshed;
		/// then only the group for the open menu is updated. With no menu open, the face scene is
		/// loaded or resumed and the character-in state restarts from normalized time 0.
		/// </summary>
		private void OnSelectedUnit(UnitVO unitVO)
		{
			if (this._unitVO == unitVO)
			{
				return;
			}
			this._unitVO = unitVO;
			this._menuUnitInfo.Set(unitVO);
			this._menuUnitChip.Set(unitVO);
			this._statusGroup.SetData(unitVO);
			this._badges.UpdateShow(unitVO);
			this.DisposeWaitFaceSceneAnim();
			switch (this._menu)
			{
				case MENU.NONE:
					this.UpdateFaceScene(unitVO);
					this._bgAnimator.Play(BG_ANIM_CHAR_IN, 0, 0f);
					break;
				case MENU.SKILL:
					this._skillSetGroup.SetData(unitVO);
					break;
				case MENU.WEAPON:
					this._weaponSetGroup.SetData(unitVO);
					break;
				case MENU.POWER_UP:
					switch (_powerUpMenu)
					{
						case POWER_UP_MEMU.LEVEL_UP:
							// Pending level-up state is cancelled before the new unit's data is
							// loaded into the group.
							this._levelUpGroup.Cancel();
							this._levelUpGroup.SetData(unitVO);
							break;
						case POWER_UP_MEMU.ENHANCEMENT:
							this._enhancemenGroup.SetData(unitVO);
							break;
						case POWER_UP_MEMU.LOVE:
							this._gradeGroup.SetData(unitVO);
							break;
					}
					break;
			}
		}

		private void UpdateFaceScene(UnitVO unitVO)
		{
			// If the cached unit has the same id, the scene is already built, so only the float
			// timer restarts.
			if (_faceSceneUnitVOCache != null && _faceSceneUnitVOCache.id == unitVO.id)
			{
				PlayFloatAnimIfImageFaceScene();
				return;
			}
			// Tears down the old scene and sets alpha 0. The old image stays hidden until the new
			// bundle's callback builds a replacement.
			_faceSceneController.Dispose();
			_faceSceneController.GetComponent<CanvasGroup>().alpha = 0;
			_faceSceneUnitVOCache = unitVO;
			// Disposes any earlier pending load, so only one load is outstanding at a time.
			DisposeFaceSceneLoadCallBack();
			_faceSceneLoadSub = SceneLoader.Instance.LoadAssetBundleAsync(unitVO.unitMaster.face_scene_image_path, delegate(UnityEngine.Object asset)
			{
				_faceSceneController.CreateFaceScene(asset as GameObject, "Default", 0);
				DisposeFaceSceneLoadCallBack();
				// Starts the float timer only if no menu was opened while the bundle loaded.
				if (this._menu == MENU.NONE) {
					PlayFloatAnimIfImageFaceScene();
				}
			});
		}

		private void DisposeFaceSceneLoadCallBack()
		{
			if (_faceSceneLoadSub != null)
			{
				_faceSceneLoadSub.Dispose();
				_faceSceneLoadSub = null;
			}
		}

		/// <summary>
		/// A null toggle closes all menus; otherwise the toggle's index picks the MENU. The old
		/// _menu selects the background transition: from NONE, char-out or plain zoom-in; from
		/// STATUS, the alpha-0 zoom-in. Moving between skill, weapon and power-up plays no
		/// background state.
		/// </summary>
		private void ShowSelectedMainMenu(Toggle onToggle)
		{
			// Runs on each call, closing included, so a level-up in progress does not carry over
			// to another menu.
			this._levelUpGroup.Cancel();
			if (onToggle == null)
			{
				if (this._hideAnimation != null)
				{
					this._hideAnimation.Dispose();
					this._hideAnimation = null;
				}
				this._faceSceneControllerGO.SetActive(true);
				this.MainMenuNonSelected();
			}
			else
			{
				this._menuUnitInfo.loveLevelGauge.HideBalloon();
				this.DisposeWaitFaceSceneAnim();
				var menuIndex = this.mainMenuToggles.IndexOf(onToggle);
				MENU menu = (MENU)menuIndex;
				switch (menu)
				{
					case MENU.STATUS:
						this._statusGroup.SetData(this._unitVO);
						this._leftGroupAnimator.Play("StatusGroup_in");
						if (this._menu == MENU.NONE)
						{
							this._bgAnimator.Play(BG_ANIM_CHAR_OUT);
						}
						else
						{
							this._bgAnimator.Play(BG_ANIM_ZOOM_OUT_CHAR_ALPHA_0);
						}
						break;
					case MENU.SKILL:
						this._skillSetGroup.SetData(this._unitVO);
						this._leftGroupAnimator.Play("SkillGroup_in");
						if (this._menu == MENU.STATUS)
						{
							this._bgAnimator.Play(BG_ANIM_ZOOM_IN_CHAR_ALPHA_0);
						}
						else if (this._menu == MENU.NONE)
						{
							this._bgAnimator.Play(BG_ANIM_ZOOM_IN);
						}
						this.CheckAndPlayTutorial(TutorialDatas.KIND.UNIT_SKILL, 0.4f);
						break;
					case MENU.WEAPON:
						this._weaponSetGroup.SetData(this._unitVO);
						this._leftGroupAnimator.Play("WeaponGroup_in");
						if (this._menu == MENU.STATUS)
						{
							this._bgAnimator.Play(BG_ANIM_ZOOM_IN_CHAR_ALPHA_0);
						}
						else if (this._menu == MENU.NONE)
						{
							this._bgAnimator.Play(BG_ANIM_ZOOM_IN);
						}
						this.CheckAndPlayTutorial(TutorialDatas.KIND.UNIT_WEAPON, 0.4f);
						break;
					case MENU.POWER_UP:
						var onToggle2 = this.powerUpMenuToggles.FirstOrDefault(a => a.isOn);
						this.ShowSelectedPowerMenu(onToggle2);
						if (this._menu == MENU.STATUS)
						{
							this._bgAnimator.Play(BG_ANIM_ZOOM_IN_CHAR_ALPHA_0);
						}
						else if (this._menu == MENU.NONE)
						{
							this._bgAnimator.Play(BG_ANIM_ZOOM_IN);
						}
						break;
				}

				// Delay is the length of the state current on layer 0 of the left-group animator.
				// Example: a 0.5 s state hides the face scene 0.5 s later.
				float delay = this._leftGroupAnimator.GetCurrentAnimatorStateInfo(0).length;
				this._hideAnimation = Utils.DelayCall(delay,
													  () => this._faceSceneControllerGO.SetActive(false));
				this._menu = (MENU)menuIndex;
			}
			// The tab row is visible only while POWER_UP is open. On the closing path, _menu is
			// already NONE here.
			this._powerUpMenuParent.gameObject.SetActive(this._menu == MENU.POWER_UP);
		}

		/// <summary>
		/// The switch reads the menu being closed to pick its out states, so resetting _menu to
		/// NONE has to come last.
		/// </summary>
		private void MainMenuNonSelected()
		{
			this._menuUnitInfo.loveLevelGauge.HideBalloon();
			this.DisposeWaitFaceSceneAnim();
			this.UpdateFaceScene(this._unitVO);
			switch (this._menu)
			{
				case MENU.STATUS:
					this._leftGroupAnimator.Play("StatusGroup_out");
					this._bgAnimator.Play(BG_ANIM_CHAR_IN);
					break;
				case MENU.SKILL:
					this._leftGroupAnimator.Play("SkillGroup_out");
					this._bgAnimator.Play(BG_ANIM_ZOOM_OUT);
					break;
				case MENU.WEAPON:
					this._leftGroupAnimator.Play("WeaponGroup_out");
					this._bgAnimator.Play(BG_ANIM_ZOOM_OUT);
					break;
				case MENU.POWER_UP:
					this._bgAnimator.Play(BG_ANIM_ZOOM_OUT);
					this._powerUpMenuParent.gameObject.SetActive(false);
					switch (_powerUpMenu)
					{
						case POWER_UP_MEMU.LEVEL_UP:
							this._leftGroupAnimator.Play("LvUPGroup_out");
							break;
						case POWER_UP_MEMU.ENHANCEMENT:
							this._leftGroupAnimator.Play("SoulGroup_out");
							break;
						case POWER_UP_MEMU.LOVE:
							this._leftGroupAnimator.Play("GiftGroup_out");
							break;
					}
					break;
			}
			this._menu = MENU.NONE;
		}

		private void ShowSelectedPowerMenu(Toggle onToggle)
		{
			// If no tab is on, IndexOf(null) returns -1. No case then matches, and _powerUpMenu is
			// set to -1.
			var menuIndex = this.powerUpMenuToggles.IndexOf(onToggle);
			POWER_UP_MEMU powerUpMenu = (POWER_UP_MEMU)menuIndex;
			switch (powerUpMenu)
			{
				case POWER_UP_MEMU.LEVEL_UP:
					this._statusGroup.SetData(this._unitVO);
					this._levelUpGroup.SetData(this._unitVO);
					this._leftGroupAnimator.Play("LvUPGroup_in");
					break;
				case POWER_UP_MEMU.ENHANCEMENT:
					this._statusGroup.SetData(this._unitVO);
					this._enhancemenGroup.SetData(this._unitVO);
					this._leftGroupAnimator.Play("SoulGroup_in");
					break;
				case POWER_UP_MEMU.LOVE:
					this._menuUnitInfo.loveLevelGauge.ShowBalloon();
					this._statusGroup.SetData(this._unitVO);
					this._leftGroupAnimator.Play("GiftGroup_in");
					// Grade data is loaded a frame later, as in the other gift-tab refreshes.
					Utils.NextFrameCall(() => {
						this._gradeGroup.SetData(this._unitVO);
					});
					break;
			}
			this._powerUpMenu = (POWER_UP_MEMU)menuIndex;
			// Runs on each tab open; the tutorial plays only while it is still locked for the
			// player.
			this.CheckAndPlayTutorial(TutorialDatas.KIND.UNIT_POWER_UP, 0.4f);
		}

		//強化
		private void OnEnhance(StatusVO beforeEnhanceStatus, StatusVO afterEnhanceStatus, UnitVO afterUnitVO, VoiceMasterVO voiceMaster)
		{
			// Adopts the enhanced unit immediately and then runs the status diff. The callback
			// restores the tab row and the enhancement group once the diff ends.
			this._unitVO = afterUnitVO;
			this._menuUnitChip.UpdateBaseImage(this._unitVO);
			this._menuUnitInfo.Set(this._unitVO);

			this._showStatusDiffOp = this.ShowStatusDiffOp(beforeEnhanceStatus, afterEnhanceStatus, voiceMaster, delegate {
				this._powerUpMenuParent.gameObject.SetActive(true);
				this._enhancemenGroup.SetData(this._unitVO);
				this._menuUnitInfo.Set(this._unitVO);
				this._menuUnitChip.HideComment();
				this._leftGroupAnimator.Play("SoulGroup_in");
			});
			StartCoroutine(this._showStatusDiffOp);

		}

		/// <summary>
		/// Same flow as OnEnhance, but it refreshes the level-up group and leaves the chip's base
		/// image unchanged.
		/// </summary>
		private void OnLevelUp(StatusVO beforeLevelUpStatus, StatusVO afterLevelUpStatus, UnitVO afterUnitVO, VoiceMasterVO voiceMaster)
		{
			this._unitVO = afterUnitVO;
			this._menuUnitInfo.Set(this._unitVO);

			this._showStatusDiffOp = this.ShowStatusDiffOp(beforeLevelUpStatus, afterLevelUpStatus, voiceMaster, delegate {
				this._powerUpMenuParent.gameObject.SetActive(true);
				this._levelUpGroup.SetData(this._unitVO);
				this._leftGroupAnimator.Play("LvUPGroup_in");
				this._menuUnitChip.HideComment();
			});
			StartCoroutine(this._showStatusDiffOp);
		}

		/// <summary>
		/// Gift flow. The count is raised locally; at 0.667 s the gauge moves; at 1.333 s the modal
		/// hides and unitProxy.Present is called. The delegate given to CanvasModal.Show disposes
		/// both timers and runs both steps at once.
		/// </summary>
		private void OnGradePointUp(List<string> presentItemCode)
		{
			this._menuUnitChip.OnTakePresent();
			this._unitVO.present_count++;
			int requiredGradeExp = this._unitVO.unitGradeMaster.required_exp;
			Action gaugeUpdateCallBack = () => {
				// Shows one point above the stored grade_exp before Present answers. Example:
				// grade_exp 4 with required_exp 10 shows 5 of 10.
				this._menuUnitInfo.loveLevelGauge.Set(this._unitVO.grade, this._unitVO.grade_exp + 1, requiredGradeExp);
			};
			Action effectEndCallBack = () => {
				CanvasModal.Instance.Hide();
				App.proxy.unitProxy.Present(this._unitVO, presentItemCode, delegate(VoiceMasterVO voiceMaster) {
					// Voice plays only when a label is present; the asset is read from
					// assetBundleNameToAssetMap under voice_path.
					if (voiceMaster != null && !string.IsNullOrEmpty(voiceMaster.label)) {
						SoundManager.Instance.PlayVoice(((GameObject)SceneLoader.Instance.assetBundleNameToAssetMap[voiceMaster.voice_path]).GetComponent<VoiceData>());
					}
					this._leftGroupAnimator.Play("GiftGroup_in", 0, 0f);
					this._unitListWindow.Show();
					this._badges.UpdateShow(this._unitVO);
					Utils.NextFrameCall(() => {
						this._gradeGroup.SetData(this._unitVO);
					});
				});
			};
			IDisposable gaugeUpdateCall = Utils.DelayCall(0.667f, gaugeUpdateCallBack);
			IDisposable effectEndCall = Utils.DelayCall(1.333f, effectEndCallBack);
			CanvasModal.Instance.Show(() => {
				if (gaugeUpdateCall != null) {
					gaugeUpdateCall.Dispose();
					gaugeUpdateCallBack();
				}
				if (effectEndCall != null) {
					effectEndCall.Dispose();
					effectEndCallBack();
				}
			});
		}

		/// <summary>
		/// Timeline: the heart-wait sound plays now. At 1.0 s the heart sound plays and the gauge
		/// takes the new grade. At 1.833 s the balloon hides and a grade-level-up status diff
		/// starts.
		/// </summary>
		private void OnGradeLevelUp(StatusVO beforeGradeStatus, StatusVO afterGradeStatus, UnitVO afterUnitVO, VoiceMasterVO voiceMasterVO)
		{
			this._unitVO = afterUnitVO;
			SoundManager.Instance.PlaySE(this._heartWaitSE);
			Utils.DelayCall(1.0f, delegate
			{
				SoundManager.Instance.PlaySE(this._heartSE);
				this._menuUnitInfo.loveLevelGauge.Set(this._unitVO);
			});
			Utils.DelayCall(1.833f, delegate
			{
				this._menuUnitInfo.loveLevelGauge.HideBalloon();
				this._menuUnitInfo.Set(this._unitVO);
				this._showStatusDiffOp = this.ShowStatusDiffOp(beforeGradeStatus, afterGradeStatus, voiceMasterVO, delegate {
					CanvasModal.Instance.Hide();
					this._menuUnitInfo.loveLevelGauge.ShowBalloon();
					this._menuUnitChip.HideComment();
					this._leftGroupAnimator.Play("GiftGroup_in", 0, 0f);
					Utils.NextFrameCall(() => {
						this._gradeGroup.SetData(this._unitVO);
					});
				}, true);
				StartCoroutine(this._showStatusDiffOp);
			});
		}

		/// <summary>
		/// Coroutine shared by the three result handlers. It blocks input, shows the status group
		/// with the alpha-0 zoom-out, waits 0.2 s, and then runs the diff with the unit's
		/// enhancement code and cost.
		/// </summary>
		private System.Collections.IEnumerator ShowStatusDiffOp(StatusVO beforeStatus, StatusVO afterStatus, VoiceMasterVO voiceMasterVO, Action afterShowCallBack, bool isGradeLevelUp = false)
		{
			CanvasModal.Instance.Show();
			this._unitListWindow.Show();
			this._badges.UpdateShow(this._unitVO);
			this.DisposeWaitFaceSceneAnim();
			this._leftGroupAnimator.Play("StatusGroup_in");
			this._bgAnimator.Play(BG_ANIM_ZOOM_OUT_CHAR_ALPHA_0);
			this._powerUpMenuParent.gameObject.SetActive(false);
			yield return new WaitForSeconds(0.2f);
			// The comment is skipped only for a grade level-up on a unit with limit_grade, which
			// shows the unit message instead.
			if (!isGradeLevelUp || !_unitVO.limit_grade)
			{
				this._menuUnitChip.ShowComment(voiceMasterVO);
			}
			this._statusGroup.ShowDiff(beforeStatus, afterStatus, delegate {
				CanvasModal.Instance.Hide();
				// afterShowCallBack runs right after ShowUnitMessage starts its load, not after
				// the message closes.
				if (isGradeLevelUp && _unitVO.limit_grade)
				{
					ShowUnitMessage();
				}
				else
				{
					this._bgAnimator.Play(BG_ANIM_ZOOM_IN_CHAR_ALPHA_0);
				}
				afterShowCallBack();
			}, _unitVO.enhancement_code, _unitVO.cost);
		}

		/// <summary>
		/// Loads the face-scene bundle for the message and keeps the subscription in
		/// _faceSceneLoadSub so Dispose can cancel it. The zoom-in plays from the message's close
		/// delegate.
		/// </summary>
		private void ShowUnitMessage()
		{
			_faceSceneLoadSub = SceneLoader.Instance.LoadAssetBundleAsync(_unitVO.unitMaster.face_scene_image_path, delegate(UnityEngine.Object asset)
			{
				_unitMessage.Show(_unitVO.unitMaster, asset as GameObject, delegate {
					this._bgAnimator.Play(BG_ANIM_ZOOM_IN_CHAR_ALPHA_0);
				});
				DisposeFaceSceneLoadCallBack();
			});
		}

		/// <summary>
		/// Live2D face scenes get no float state. Image ones play "float" 1 s after the latest
		/// call, since each call restarts the timer.
		/// </summary>
		public void PlayFloatAnimIfImageFaceScene()
		{
			if (this._faceSceneController.madeByLive2D)
			{
				return;
			}
			this.DisposeWaitFaceSceneAnim();
			this._waitFaceSceneWaitAnim = Utils.DelayCall(1f, delegate
			{
				_bgAnimator.Play("float");
				this.DisposeWaitFaceSceneAnim();
			});
		}

		private void DisposeWaitFaceSceneAnim()
		{
			if (this._waitFaceSceneWaitAnim != null)
			{
				this._waitFaceSceneWaitAnim.Dispose();
				this._waitFaceSceneWaitAnim = null;
			}
		}

		/// <summary>
		/// Hides the main UI and opens the build panel on the chosen weapon slot. The weapon build
		/// close delegate in InitCallbacks reverses this.
		/// </summary>
		private void OnClickSettingWeaponListItem(WeaponVO weaponVO, int position)
		{
			this.SetMainUIActive(false);
			this._skillOrWeaponBuildGO.SetActive(true);
			this._weaponBuildGroup.Show(this._unitVO,
										weaponVO,
										position);
		}

		private void OnClickSettingSkillListItem(ActiveAbilityVO abilityVO, int position)
		{
			this.SetMainUIActive(false);
			this._skillOrWeaponBuildGO.SetActive(true);
			this._skillBuildGroup.ShowAsSet(this._unitVO,
											abilityVO,
											position);
		}

		/// <summary>
		/// Like the skill slot flow, but the build group opens in power-up mode without a slot.
		/// </summary>
		public void OnClickLearnOrPowerUpSkillButton()
		{
			this.SetMainUIActive(false);
			this._skillOrWeaponBuildGO.SetActive(true);
			this._skillBuildGroup.ShowAsPowerUp(this._unitVO);
		}

		/// <summary>
		/// The detail view opens only after a face scene exists and while no menu is open. Its
		/// close delegate turns the main UI back on.
		/// </summary>
		public void OnClickFaceScene()
		{
			if (!this._faceSceneController.created)
			{
				return;
			}
			if (this._menu != MENU.NONE)
			{
				return;
			}
			this._unitDetailInfo.SetData(this._unitVO.unit_code);
			this.SetMainUIActive(false);
		}

		/// <summary>
		/// Turning off _leftGroupAnimator freezes the left group while build or detail panels are
		/// open. Only the skill and weapon set groups are hidden; background children, the list,
		/// the header and the global menu follow active.
		/// </summary>
		private void SetMainUIActive(bool active)
		{
			this._leftGroupAnimator.enabled = active;
			if (!active)
			{
				if (_menu == MENU.SKILL)
				{
					_skillSetGroup.gameObject.SetActive(false);
				}
				else if (_menu == MENU.WEAPON)
				{
					_weaponSetGroup.gameObject.SetActive(false);
				}
			}
			else if (_menu == MENU.SKILL)
			{
				_skillSetGroup.gameObject.SetActive(true);
			}
			else if (_menu == MENU.WEAPON)
			{
				_weaponSetGroup.gameObject.SetActive(true);
			}
			this._menuUnitInfo.gameObject.SetActive(active);
			this._unitListWindow.gameObject.SetActive(active);
			foreach (Transform child in this._unitBgGO.transform)
			{
				child.gameObject.SetActive(active);
			}
			SceneLoader.Instance.globalMenu.gameObject.SetActive(active);
		}

		/// <summary>
		/// For a locked tutorial, input is blocked for delay seconds and then the tutorial plays
		/// with CanvasModal.Instance.Hide as its callback.
		/// </summary>
		private void CheckAndPlayTutorial(TutorialDatas.KIND kind, float delay)
		{
			if (!App.core.playerVO.IsUnlockTutorial((int)kind))
			{
				CanvasModal.Instance.Show();
				Utils.DelayCall(delay, delegate
				{
					TutorialPlayer.instance.Play(kind, true, CanvasModal.Instance.Hide);
				});
			}
		}

		public void OnClickBonusInfoButton()
		{
			// Creates a fresh dialog on each click, keyed by the current unit's grade attribute
			// group.
			GameObject dialogGO = UnityEngine.Object.Instantiate(_gradeBonusInfoDialogPrefab);
			GradeBonusInfoDialog dialog = dialogGO.GetComponent<GradeBonusInfoDialog>();
			dialog.Initialize(_unitVO.unitMaster.unit_grade_attribute_group_code);
			DialogManager.Open(dialog);
		}

		/// <summary>
		/// The dialog is opened before Initialize. Picking an item calls UnlockByItem; the reply
		/// closes the dialog and passes ableToUnlockAbilityPosByItem and the returned list to
		/// callback.
		/// </summary>
		public void OpenAbilityUnlockTicketListDialog(Action<bool, List<int>> callback)
		{
			GameObject dialogGO = UnityEngine.Object.Instantiate(_abilityUnlockTicketListDialogPrefab);
			AbilityUnlockTicketListDialog dialog = dialogGO.GetComponent<AbilityUnlockTicketListDialog>();
			DialogManager.Open(dialog);
			dialog.Initialize(_unitVO, delegate(string itemCode) {
				App.proxy.activeAbilityProxy.UnlockByItem(_unitVO, itemCode, delegate(List<int> list) {
					dialog.Close();
					callback(_unitVO.ableToUnlockAbilityPosByItem, list);
				});
			});
		}

		public override void Dispose()
		{
			base.Dispose();
			// Also cancels any pending face-scene bundle load.
			DisposeFaceSceneLoadCallBack();
		}
	}
}
