/*
 * Shows a tower list panel over the world map for a chosen area. Initialize stores the info and
 * close callbacks, and Open is then called with an area code. Open saves the map's position and
 * scale, fills the list with available towers, and slides the list in while centering the map on
 * the area at scale one. Closing destroys the current tween flow, empties the items, pushes the
 * list off by its width, tweens the map back to its saved state and then fires the close callback.
 * Update hides the return button while any screen is open.
 */
using System;
using System.Collections.Generic;
using Jalriren.SceneController;
using Jalriren.VO;
using DG.Tweening;
using UnityEngine;

namespace Scenes.World
{
	public class WorldTowerListManager : MonoBehaviour
	{
		[SerializeField] private RectTransform _towerListRT;
		[SerializeField] private RectTransform _mapRT;

		[SerializeField] private GameObject _towerListItemPrefab;
		[SerializeField] private GameObject _returnButton;
		[SerializeField] private WorldTowerListScrollView _towerView;
		private readonly List<WorldTowerListItemData> _worldTowerListItems = new List<WorldTowerListItemData>();
		private AreaMasterVO _areaMasterVO;
		private GoTweenFlow _currentTweenFlow;

		/// <summary>
		/// The area's pos is subtracted from this point to get the map offset. For example, an area
		/// at (100, 50) gives a map anchoredPosition of (-378, -50).
		/// </summary>
		private Vector2 focusPos = new Vector2(-278, 0f);
		private const float MAP_SCALE_IN_QUEST_LIST = 1f;
		private Vector3 _mapSizeCache;
		private Vector3 _mapPositionCache;
		private Action _onCloseCallback;
		private Action<string> _openInfoAction;

		public void Initialize(Action<string> openInfoAction, Action onCloseCallback)
		{
			_onCloseCallback = onCloseCallback;
			_openInfoAction = openInfoAction;
			_returnButton.SetActive(true);
		}

		public void Open(string areaCode, bool quickFadeIn)
		{
			_areaMasterVO = MasterVO.Instance.AreaMasterDic[areaCode];
			// These are saved before any tween starts so that StartFadeOut can restore the map to
			// its exact state before opening.
			_mapPositionCache = _mapRT.localPosition;
			_mapSizeCache = _mapRT.localScale;

			CreateList();
			if (quickFadeIn)
			{
				QuickFadeIn();
			}
			else
			{
				StartFadeIn();
			}
		}

		private void CreateList()
		{
			var towerMasters = MasterVO.Instance.tower_masters.FindAll(a => a.IsAvailable());
			foreach (var towerMaster in towerMasters)
			{
				// Each item's callback captures its own towerMaster, so a tap passes that tower's
				// code to the info action.
				var item = new WorldTowerListItemData(towerMaster, () => {
					_openInfoAction.Invoke(towerMaster.code);
				});
				_worldTowerListItems.Add(item);
			}
			_towerView.Initialize(_worldTowerListItems, true);
		}

		private void StartFadeIn()
		{
			_currentTweenFlow = new GoTweenFlow();
			_currentTweenFlow.insert(0f, _towerListRT.anchoredPositionTo(0.2f, new Vector2(0f, _towerListRT.anchoredPosition.y), GoEaseType.Linear));
			// All tweens start at time 0. The list slides in over 0.2 s, while the map moves and
			// scales over 0.3 s.
			_currentTweenFlow.insert(0f, _mapRT.anchoredPositionTo(0.3f, focusPos - _areaMasterVO.pos, GoEaseType.ExpoOut));
			var tweenConfig = new GoTweenConfig().addTweenProperty(new Vector3TweenProperty("localScale", Vector3.one, false));
			tweenConfig.easeType = GoEaseType.ExpoOut;
			var goTween = new GoTween(_mapRT, 0.3f, tweenConfig);
			_currentTweenFlow.insert(0f, goTween);
			_currentTweenFlow.play();
		}

		private void StartFadeOut()
		{
			_currentTweenFlow = new GoTweenFlow();
			var tweenConfig = new GoTweenConfig().addTweenProperty(new Vector3TweenProperty("localScale", _mapSizeCache, false)).addTweenProperty(new Vector3TweenProperty("localPosition", _mapPositionCache, false));
			tweenConfig.easeType = GoEaseType.ExpoOut;
			var goTween = new GoTween(_mapRT, 0.3f, tweenConfig);
			_currentTweenFlow.insert(0f, goTween);
			_currentTweenFlow.play();
		}

		private void QuickFadeIn()
		{
			_currentTweenFlow = new GoTweenFlow();
			// Sets the same end values as StartFadeIn without animating them. The empty flow still
			// gives DestroyTweens something to destroy.
			_towerListRT.anchoredPosition = new Vector2(0f, _towerListRT.anchoredPosition.y);
			_mapRT.anchoredPosition = focusPos - _areaMasterVO.pos;
			_mapRT.localScale = Vector3.one;
		}

		public void OnClickCloseButton()
		{
			// Clear runs before StartFadeOut, so the flow from opening is destroyed before
			// _currentTweenFlow is replaced.
			Clear();
			StartFadeOut();
			_onCloseCallback?.Invoke();
		}

		private void Clear()
		{
			DestroyTweens();
			_worldTowerListItems.Clear();
			// Shifting the list by its own width puts it off screen, ready for the next slide-in.
			_towerListRT.anchoredPosition = new Vector2(_towerListRT.sizeDelta.x, _towerListRT.anchoredPosition.y);
		}

		private void DestroyTweens()
		{
			if (_currentTweenFlow != null)
			{
				_currentTweenFlow.destroy();
			}
		}

		/// <summary>
		/// The button is changed only when its state differs from whether a screen is open.
		/// </summary>
		private void Update()
		{
			if (ScreenManager.isOpenAnyScreen && _returnButton.activeSelf)
			{
				_returnButton.SetActive(false);
			}
			else if (!ScreenManager.isOpenAnyScreen && !_returnButton.activeSelf)
			{
				_returnButton.SetActive(true);
			}
		}

		private void OnDispose()
		{
			DestroyTweens();
		}
	}

}
