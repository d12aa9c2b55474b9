/*
 * Drives the tower floor screen. Initialize asks the tower proxy to enter the tower and feeds the
 * resulting TowerVO to ReloadBy. ReloadBy compares it with a statically kept snapshot to choose
 * the area-clear, treasure-dialog and move animations. ChipSet chains asynchronous steps: unit
 * chip setup, background loading from asset bundles, then building step and chest widgets and
 * moving the chip. When the floor changed, ReloadBy first redraws the old floor, plays the clear
 * animation and calls itself again to show the new floor. Update refreshes the reset countdown and
 * revive gauge every frame once a TowerVO is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.VO;
using DG.Tweening;
using Scenes.Ranking;
using Scenes.Shared;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.World
{
	public class TowerManager : MonoBehaviour
	{
		/// <summary>
		/// Snapshot of the last state drawn, kept across scene reloads so a return from battle can
		/// be compared against it.
		/// </summary>
		private static TowerVO _lastTowerVO;

		[SerializeField]
		private GameObject _container;

		[SerializeField]
		private GameObject _opening;

		[SerializeField]
		private Animator _areaCleared;

		[SerializeField]
		private RawImage _backgroundImage;

		[SerializeField]
		private RawImage _openingImage;

		[SerializeField]
		private Text _remainTimeText;

		[SerializeField]
		private Text _reviveTimeText;

		[SerializeField]
		private Image _reviveGaugeImage;

		[SerializeField]
		private GameObject _revivableEffect;

		[SerializeField]
		private Transform _towerStepContainer;

		[SerializeField]
		private GameObject _towerStepPrefab;

		[SerializeField]
		private GameObject _questInfoScreenPrefab;

		[SerializeField]
		private Transform _towerChestContainer;

		[SerializeField]
		private GameObject _towerChestPrefab;

		[SerializeField]
		private GameObject _wallScreenPrefab;

		[SerializeField]
		private GameObject _reviveScreenPrefab;

		[SerializeField]
		private TowerUnitChip _unitChip;

		[SerializeField]
		private TowerFloorMap _towerFloorMap;

		[SerializeField]
		private GetTreasureDialog _getTreasureDialog;

		[SerializeField]
		private GameObject _rankingDialogPrefab;

		[SerializeField]
		private SEData _areaCrearSE;

		/// <summary>
		/// Step index i sits at the prefab anchor plus (104·i, 30·i), e.g. index 3 is shifted by
		/// (312, 90).
		/// </summary>
		private static readonly float TOWER_STEP_OFFSET_X = 104f;

		private static readonly float TOWER_STEP_OFFSET_Y = 30f;

		private TowerVO _towerVO;

		private List<TowerStep> _towerSteps = new List<TowerStep>();

		/// <summary>
		/// Latches once the countdown reaches zero, so the return-home dialog opens only once.
		/// </summary>
		private bool _timeOvered;

		private List<TowerChest> _towerChests;

		private List<IDisposable> _loadingSubscriptions;

		private bool _returningFromBattle;

		private bool _returningFromAutoRepeat;

		private int _beforeChestCount;

		/// <summary>
		/// Running area-clear coroutine, kept so OnDestroy can stop it.
		/// </summary>
		private Coroutine _currentCoroutine;

		private void Update()
		{
			// Nothing to show until ReloadBy has assigned _towerVO.
			if (!(_towerVO == null))
			{
				SetRemainTime();
				SetReviveGauge();
			}
		}

		public void OnClickReviveButton()
		{
			// The revivable effect doubles as the cooldown flag; SetReviveGauge toggles it every
			// frame.
			if (!_revivableEffect.activeSelf)
			{
				ShortMessage.Show("クールタイム中です");
				return;
			}
			// Step particles stay hidden while the revive screen is open, and the close callback
			// restores them.
			_towerSteps.ForEach(delegate(TowerStep a)
			{
				a.SetActiveParticles(value: false);
			});
			Action closeCallback = delegate
			{
				_towerSteps.ForEach(delegate(TowerStep a)
				{
					a.SetActiveParticles(value: true);
				});
			};
			GameObject gameObject = UnityEngine.Object.Instantiate(_reviveScreenPrefab);
			ReviveScreen component = gameObject.GetComponent<ReviveScreen>();
			component.Initialize(_towerVO, closeCallback);
			ScreenManager.Open(component);
		}

		private void OnDestroy()
		{
			if (_currentCoroutine != null)
			{
				StopCoroutine(_currentCoroutine);
				_currentCoroutine = null;
			}
			CancelLoadingImage();
		}

		public void ReloadBy(TowerVO towerVO, bool forcePlayAnimation = false, bool reOpen = false, bool AreaCleared = false)
		{
			// A different tower invalidates the snapshot, so no diff is made against unrelated
			// progress.
			if (_lastTowerVO != null && towerVO.tower_code != _lastTowerVO.tower_code)
			{
				_lastTowerVO = null;
			}
			// Move only after battle when the current step changed; during auto-repeat, also only
			// if the new step is not the floor's last position.
			bool needMovingAnimation = _returningFromBattle && _lastTowerVO != null && _lastTowerVO.current_step_code != towerVO.current_step_code && (!_returningFromAutoRepeat || towerVO.currentTowerStepMasterVO.position != towerVO.masterVO.GetLastStepPosition);
			// A floor change is played once: the second pass sets AreaCleared, and auto-repeat
			// skips it.
			bool needPlayAreaCleared = _lastTowerVO != null && _lastTowerVO.currentTowerStepMasterVO.floor_code != towerVO.currentTowerStepMasterVO.floor_code && !AreaCleared && !_returningFromAutoRepeat;
			// A larger chest count than the snapshot means a chest was won.
			bool needGetTreasureDialog = _lastTowerVO != null && towerVO.chests.Count > _lastTowerVO.chests.Count && !AreaCleared;
			if (needPlayAreaCleared)
			{
				// First pass draws the old floor so the clear animation plays over it. The
				// callback re-enters with AreaCleared true, which reaches the else branch and
				// shows the new floor.
				_towerVO = _lastTowerVO;
				_towerFloorMap.Initialize(_lastTowerVO);
				ChipSet(needMovingAnimation: false, needPlayAreaCleared, needGetTreasureDialog, forcePlayAnimation: false, reOpen, delegate
				{
					ReloadBy(towerVO, forcePlayAnimation, reOpen, AreaCleared: true);
				});
			}
			else
			{
				// The snapshot is updated only here, so the next diff compares against what was
				// last shown.
				_lastTowerVO = towerVO;
				_towerVO = towerVO;
				_towerFloorMap.Initialize(towerVO);
				ChipSet(needMovingAnimation, needPlayAreaCleared, needGetTreasureDialog, forcePlayAnimation, reOpen, null);
			}
		}

		/// <summary>
		/// Each stage waits on the previous callback: the chip must be ready before images load,
		/// and widgets are built only after images arrive.
		/// </summary>
		private void ChipSet(bool needMovingAnimation, bool needPlayAreaCleared, bool needGetTreasureDialog, bool forcePlayAnimation, bool reOpen, Action AreaCleredAction)
		{
			_unitChip.Initialize(App.core.playerVO.favoriteUnitChipPath, delegate
			{
				LoadImage(delegate
				{
					if (_returningFromBattle)
					{
						// When both are needed, the clear animation waits until the treasure
						// dialog starts closing.
						if (needGetTreasureDialog)
						{
							_getTreasureDialog.onBeforeClose = delegate
							{
								if (needPlayAreaCleared)
								{
									_currentCoroutine = StartCoroutine(PlayAreaClearAnimation(AreaCleredAction));
								}
							};
							DialogManager.Open(_getTreasureDialog, true, false);
						}
						else if (needPlayAreaCleared)
						{
							_currentCoroutine = StartCoroutine(PlayAreaClearAnimation(AreaCleredAction));
						}
					}
					else
					{
						// Opening art appears only on a fresh entry, not after battle.
						_opening.SetActive(value: true);
					}
					_container.SetActive(value: true);
					CreateTowerSteps();
					_towerSteps.ForEach(delegate(TowerStep a)
					{
						// With reOpen a wall screen is reopened on top, so particles stay off.
						a.SetActiveParticles(!reOpen);
						if (needPlayAreaCleared)
						{
							// In the area-clear pass every step of the old floor is shown as
							// cleared.
							a.SetClear();
						}
					});
					// The flag marks only the last chest as newly won.
					CreateTowerChests(needGetTreasureDialog);
					_unitChip.MoveOn(_towerSteps, needMovingAnimation || forcePlayAnimation);
				});
			});
		}

		public void Initialize(TowerMasterVO towerMasterVO, bool returningFromBattle = false, bool returningFromAutoRepeat = false)
		{
			_returningFromBattle = returningFromBattle;
			_returningFromAutoRepeat = returningFromAutoRepeat;
			// Polls the chat window every frame and hides step particles while it is open; AddTo
			// ends the subscription with this component.
			SceneLoader.Instance.globalMenu.chatWindow.ObserveEveryValueChanged((ChatWindow a) => a.IsOpened, FrameCountType.Update, useDefaultEqualityComparer: false).Subscribe(delegate(bool isOpen)
			{
				_towerSteps.ForEach(delegate(TowerStep a)
				{
					a.SetActiveParticles(!isOpen);
				});
			})
				.AddTo(this);
			// The proxy's result drives the first ReloadBy with default flags.
			App.proxy.towerProxy.EnterTower(towerMasterVO.code, delegate(TowerVO towerVO)
			{
				ReloadBy(towerVO);
			});
		}

		/// <summary>
		/// Loads the floor image and its "_op" variant in one request, then assigns each texture by
		/// key. Each path must come back as a Texture.
		/// </summary>
		private void LoadImage(Action callback)
		{
			string backgroundImagePath = _towerVO.currentTowerFloorMasterVO.imagePath;
			string[] imagePaths = new string[2]
			{
				backgroundImagePath,
				backgroundImagePath + "_op"
			};
			Dictionary<string, RawImage> images = new Dictionary<string, RawImage>
			{
				{
					backgroundImagePath,
					_backgroundImage
				},
				{
					backgroundImagePath + "_op",
					_openingImage
				}
			};
			_loadingSubscriptions = SceneLoader.Instance.LoadAssetBundlesAsync(imagePaths.ToList(), delegate(Dictionary<string, UnityEngine.Object> assets)
			{
				// The results have arrived, so the pending subscriptions are released; OnDestroy
				// uses the same method for loads still pending.
				CancelLoadingImage();
				string[] array = imagePaths;
				foreach (string key in array)
				{
					images[key].texture = (Texture)assets[key];
				}
				callback();
			});
		}

		private void CancelLoadingImage()
		{
			if (_loadingSubscriptions != null)
			{
				_loadingSubscriptions.ForEach(delegate(IDisposable subscription)
				{
					subscription?.Dispose();
				});
				_loadingSubscriptions = null;
			}
		}

		private void SetRemainTime()
		{
			if (_timeOvered)
			{
				return;
			}
			// Towers without the reset flag hide the countdown's container.
			if (!_towerVO.masterVO.reset_flg)
			{
				_remainTimeText.transform.parent.gameObject.SetActive(value: false);
				return;
			}
			TimeSpan timeSpan = _towerVO.nextResetAt - App.Now;
			// At or past the reset time the label shows "-" and a dialog sends the player home.
			if (timeSpan.TotalSeconds <= 0.0)
			{
				_remainTimeText.text = "-";
				_timeOvered = true;
				string title = "確認";
				string text = "残り時間が尽きたためホームに戻ります。";
				Action confirmButtonAction = delegate
				{
					HomeSceneController.Load();
				};
				DialogManager.Open(ConfirmDialog.Build(title, text, confirmButtonAction));
			}
			else
			{
				string remainText = "残時間\u3000";
				// Over one day shows whole days only, e.g. 2 days 5 h gives "2日"; otherwise
				// HH:MM:SS, e.g. 03:04:05.
				if (timeSpan.TotalDays > 1.0)
				{
					remainText = remainText + timeSpan.Days + "日";
				}
				else
				{
					remainText += string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
				}
				_remainTimeText.text = remainText;
			}
		}

		private void SetReviveGauge()
		{
			TimeSpan sinceRevived = App.Now - _towerVO.lastRevivedAt;
			// FromSeconds treats the configured value as a count of seconds.
			TimeSpan reviveWait = TimeSpan.FromSeconds(App.core.gameInfoVO.need_hours_to_revive_tower_unit);
			TimeSpan remaining = reviveWait - sinceRevived;
			// Once the wait has passed, the remaining time clamps to zero and the effect turns on.
			// The activeSelf checks avoid redundant SetActive calls each frame.
			if (remaining.TotalMinutes <= 0.0)
			{
				remaining = TimeSpan.Zero;
				if (!_revivableEffect.activeSelf)
				{
					_revivableEffect.SetActive(value: true);
				}
			}
			else if (_revivableEffect.activeSelf)
			{
				_revivableEffect.SetActive(value: false);
			}
			_reviveTimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remaining.Hours, remaining.Minutes, remaining.Seconds);
			// Fill is elapsed divided by wait, e.g. 30 of 60 minutes gives 0.5; it is not clamped
			// here.
			_reviveGaugeImage.fillAmount = (float)(sinceRevived.TotalSeconds / reviveWait.TotalSeconds);
		}

		/// <summary>
		/// Built from last index to first, with each inserted at the list front. _towerSteps thus
		/// ends in index order, while step 0 is the last child and draws on top.
		/// </summary>
		private void CreateTowerSteps()
		{
			_towerStepContainer.DestroyAllChild();
			_towerSteps.Clear();
			for (int num = _towerVO.currentTowerFloorMasterVO.steps.Count - 1; num >= 0; num--)
			{
				CreateTowerStep(num);
			}
		}

		private void CreateTowerStep(int index)
		{
			TowerStepMasterVO towerStepMasterVO = _towerVO.currentTowerFloorMasterVO.steps[index];
			GameObject gameObject = UnityEngine.Object.Instantiate(_towerStepPrefab, _towerStepContainer);
			RectTransform obj = (RectTransform)gameObject.transform;
			Vector2 anchoredPosition = obj.anchoredPosition;
			float x = anchoredPosition.x + (float)index * TOWER_STEP_OFFSET_X;
			Vector2 anchoredPosition2 = obj.anchoredPosition;
			obj.anchoredPosition = new Vector2(x, anchoredPosition2.y + (float)index * TOWER_STEP_OFFSET_Y);
			TowerStep component = gameObject.GetComponent<TowerStep>();
			component.Initialize(_towerVO, towerStepMasterVO, OnClickTowerStep);
			_towerSteps.Insert(0, component);
		}

		/// <summary>
		/// Existing chests fill the first slots and empty slots pad up to max_tower_chest_count,
		/// e.g. 2 chests with max 5 give 3 empties; none are added if chests already exceed the
		/// max.
		/// </summary>
		private void CreateTowerChests(bool newGetFlag)
		{
			_towerChestContainer.DestroyAllChild();
			int num = 0;
			foreach (TowerChestVO chest in _towerVO.chests)
			{
				CreateTowerChest(chest, (num + 1 == _towerVO.chests.Count) ? newGetFlag : false);
				num++;
			}
			for (int i = num; i < App.core.gameInfoVO.max_tower_chest_count; i++)
			{
				CreateTowerChest();
			}
		}

		/// <summary>
		/// A null VO makes an empty slot; the click handler captures whichever VO this slot got.
		/// </summary>
		private void CreateTowerChest(TowerChestVO towerChestVO = null, bool newGetFlag = false)
		{
			TowerChest towerChest = UnityEngine.Object.Instantiate(_towerChestPrefab, _towerChestContainer).GetComponent<TowerChest>();
			towerChest.Initialize(towerChestVO, delegate
			{
				OnClickTowerChest(towerChestVO, towerChest);
			}, newGetFlag);
		}

		private void OpenQuestInfoScreen(Action onClose)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(_questInfoScreenPrefab);
			QuestInfoScreen component = gameObject.GetComponent<QuestInfoScreen>();
			component.Initialize(_towerVO, onClose);
			ScreenManager.Open(component);
		}

		private void OpenWallScreen(Action onClose)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(_wallScreenPrefab);
			WallScreen component = gameObject.GetComponent<WallScreen>();
			// On close the tower is re-read from playerVO by code, forcing the move animation if
			// the step advanced. The second callback redraws with reOpen and opens a fresh wall
			// screen with the same onClose.
			component.Initialize(_towerVO, delegate
			{
				TowerVO towerVO = App.core.playerVO.towers.Find((TowerVO a) => a.tower_code == _towerVO.tower_code);
				if (towerVO.current_step_code != _towerVO.current_step_code)
				{
					ReloadBy(towerVO, forcePlayAnimation: true);
				}
				else
				{
					ReloadBy(towerVO);
				}
				onClose();
			}, delegate
			{
				TowerVO towerVO = App.core.playerVO.towers.Find((TowerVO a) => a.tower_code == _towerVO.tower_code);
				ReloadBy(towerVO, forcePlayAnimation: false, reOpen: true);
				OpenWallScreen(onClose);
			});
			ScreenManager.Open(component);
		}

		private void OnClickTowerStep()
		{
			_towerSteps.ForEach(delegate(TowerStep a)
			{
				a.SetActiveParticles(value: false);
			});
			Action onClose = delegate
			{
				_towerSteps.ForEach(delegate(TowerStep a)
				{
					a.SetActiveParticles(value: true);
				});
			};
			// Only Enemy and Wall steps open a screen.
			switch ((TowerStepMasterVO.Kinds)_towerVO.currentTowerStepMasterVO.kind)
			{
			case TowerStepMasterVO.Kinds.Enemy:
				OpenQuestInfoScreen(onClose);
				break;
			case TowerStepMasterVO.Kinds.Wall:
				OpenWallScreen(onClose);
				break;
			}
		}

		private void OnClickTowerChest(TowerChestVO towerChestVO, TowerChest towerChest)
		{
			// On success the clicked chest is replaced by an empty slot at the end and removed
			// from the local list before the items are shown.
			App.proxy.towerProxy.OpenChest(towerChestVO.id, delegate(List<ItemVO> itemVOs)
			{
				UnityEngine.Object.Destroy(towerChest.gameObject);
				CreateTowerChest();
				_towerVO.chests.Remove(towerChestVO);
				GetItemDialog dialog = GetItemDialog.Build(itemVOs, "宝箱から以下のアイテムを入手しました");
				DialogManager.Open(dialog);
			});
		}

		public void OnClickRankingButton()
		{
			RankingDialog.Create(_rankingDialogPrefab, _towerVO.masterVO);
		}

		/// <summary>
		/// Rebind restarts the animator from its first frame. The coroutine waits until layer 0
		/// reaches normalizedTime 1 plus half a second, then hides it and runs the callback.
		/// </summary>
		private IEnumerator PlayAreaClearAnimation(Action callback)
		{
			SoundManager.Instance.PlaySE(_areaCrearSE);
			_areaCleared.gameObject.SetActive(value: true);
			_areaCleared.Rebind();
			yield return new WaitWhile(() => _areaCleared.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f);
			yield return new WaitForSeconds(0.5f);
			_areaCleared.gameObject.SetActive(value: false);
			callback();
			_currentCoroutine = null;
		}
	}
}
