/*
 * Keeps a static stack of opened screens: the last entry is the screen on top, and
 * `_currentScreen` mirrors it. `Open` pushes a new screen, or unwinds back to an earlier one that
 * matches it. `Return` pops the top screen, and the remaining clear methods close several screens
 * at once. Each change re-registers the top screen's `onReturnClick` with `SceneLoader`, so the
 * shared return button always acts on whatever is on top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;
using Jalriren.Core;
using Jalriren.Sound;

namespace Jalriren.SceneController
{
	public class ScreenManager : MonoBehaviour
	{
		[SerializeField]
		public Transform _behindHeaderParent;
		[SerializeField]
		public Transform _infrontHeaderParent;
    

		//------------------
    
		private static ScreenManager _instance;
		/// <summary>
		/// Lazily found in the scene on first use and cached; `Open` and `CloseAllScreen` need it
		/// for the two header parents.
		/// </summary>
		public static ScreenManager instance
		{
			get
			{
				if( _instance == null )
				{
					_instance = FindObjectOfType<ScreenManager>();
				}
				return _instance;
			}
		}

		//------------------
		private static GameObject _screenParentGO;

		//------------------
		/// <summary> スクリーンを開く際のアニメーション秒数。 </summary>
		public const float DEFAULT_ANIMATION_SEC = 0.15f;

		//------------------
		/// <summary> スクリーンの順番情報。戻るボタン用 </summary>
		private static List<ScreenBase> _screenStack = new List<ScreenBase>();

		/// <summary> 現在開かれているスクリーン </summary>
		private static ScreenBase _currentScreen;

		public static bool isOpenAnyScreen
		{
			get { return _screenStack.Count > 0; }
		}

		//------------------

		public static void LoadAssetAndOpen( List<string> pathList, ScreenBase screen, bool behindHeader = true, bool animation = true )
		{
      // The connection modal stays up until the asset bundles finish loading; `Open` runs only
      // from the load callback.
      SceneLoader.Instance.ShowHTTPConnectionModal(AppLoader.MODAL_TYPE.NORMAL);
      SceneLoader.Instance.LoadAssetBundlesAsync(pathList, (Dictionary<string, Object> assets) =>
      {
        SceneLoader.Instance.HideHTTPConnectionModal(false);
        Open(screen, behindHeader, animation, true);
      });
    }

		//------------------
		public static void Open( ScreenBase screen, bool behindHeader = true, bool modalTapToClose = true, bool needReturnStack = true )
		{
			// 表示されるスクリーンが以前表示されたものと同一の場合、特に新しく表示を行わず破棄までの流れでサブスクリーンのスタックを処理する
			var screenType = screen.GetType();
			// A screen counts as already open when an entry has both the same runtime type and the
			// same GameObject name.
			if ( _screenStack.Exists(sc => sc.GetType()==screenType && sc.gameObject.name == screen.gameObject.name) )
			{
				// スタックの先頭から調べて同じタイプのスクリーンを見つける
				int match_idx = _screenStack.FindIndex(sc => sc.GetType() == screenType && sc.gameObject.name == screen.gameObject.name);

				// 見つかった同じタイプのスクリーンよりも後に積まれたスクリーンを畳む。スクリーンの破棄(Close)を行うにあたって現状既存スタックの1段復帰に使用している_currentScreenを更新
				for (int i = match_idx + 1; i < _screenStack.Count; i++)
				{
					_screenStack[i].Close();
				}
				// Removal happens after the loop, so the indices used by `Close` above stay valid
				// while it runs.
				_screenStack.RemoveRange(match_idx+1, _screenStack.Count-match_idx-1);
				_currentScreen = _screenStack[_screenStack.Count-1];
				_currentScreen.visible = true;
			}
			else
			{
				// The previous screen is only hidden, not closed, so `Return` can show it again
				// later.
				if( _currentScreen != null )
				{
					_currentScreen.visible = false;
				}
				_currentScreen = screen;

				SetModalAction( screen );

				_screenStack.Add( _currentScreen );
			}
      if(behindHeader)
      {
        // `SetParent` with `false` keeps the screen's local layout instead of its world position.
        _currentScreen.transform.SetParent(instance._behindHeaderParent, false);
      }
      else
      {
        _currentScreen.transform.SetParent(instance._infrontHeaderParent, false);
      }
			_currentScreen.Open();

			// When this is false, the return button keeps whatever action was registered earlier.
			if( needReturnStack )
			{
				SceneLoader.Instance.SetOnClickReturnButtonAction( _currentScreen.onReturnClick );
			}
		}

		private static void SetModalAction( ScreenBase screen )
		{
			// The screen's `tapModalToClose` must be overridden to return true; otherwise nothing
			// is added.
			GameObject modalGO = screen.FindDeep("Modal", true);

			if( modalGO == null || screen.tapModalToClose == false )
				return;

			// The added `Button` has no visual transition. Its tap plays the cancel SE and then
			// runs the screen's return action, which by default is `ScreenManager.Return`.
			var button = modalGO.AddComponent<Button>();
			button.transition =  Selectable.Transition.None ;
			button.onClick.AddListener( () =>
			{
					SoundManager.Instance.PlaySharedSE( SharedSEContainer.KIND.CANCEL );
				screen.onReturnClick();
			} );
		}

		/// <summary> ScreenManager.Returnした際に戻る予定のスクリーンを返す。ひとつ前ならパラメータは不要 </summary>
		public static ScreenBase GetPreScreen(int returnNum = 1)
		{
			// Returns the screen `returnNum` levels below the top. With Count 3 and `returnNum` 1,
			// it returns index 1. With Count 1, 0 < 0 fails and it returns null.
			return 0 < ( _screenStack.Count-returnNum ) ? _screenStack[ _screenStack.Count-(returnNum+1) ] : null;
		}

		//--------------
		//全てのパネルが生成されている前提で作られている　必ずtitleなど必要なパネルは前のシーンか初期段階で生成しておく
		/// <summary>
		/// 前の画面(_panelStack.pop)を表示する　
		/// </summary>
		public static void Return()
		{
			if ( _currentScreen != null ) 
			{
				// `Close` here uses the default `ScreenBase` behaviour, which deactivates and
				// destroys the screen, so it cannot be shown again.
				_currentScreen.Close();
				_screenStack.Remove( _currentScreen );
			}

			// The new top was only hidden earlier by `Open`, so setting it visible restores it.
			if ( 0 < _screenStack.Count) 
			{
				_screenStack[ _screenStack.Count - 1 ].visible = true;
				_currentScreen = _screenStack[ _screenStack.Count - 1 ];
				SceneLoader.Instance.SetOnClickReturnButtonAction( _currentScreen.onReturnClick );
			}
			else
			{
				_currentScreen = null;
				// An empty stack clears the return button action.
				SceneLoader.Instance.SetOnClickReturnButtonAction( null );
			}
		}
		//--------------

		public static void ClearAllPreScreenStacks()
		{
			int stackCount = _screenStack.Count;

			// Removes Count-1 entries from the bottom, always at index 0, leaving only the top
			// screen. A stack of 3 closes two entries; an empty stack or a stack of 1 does
			// nothing.
			for( int i = 0; i < stackCount-1; i++ )
			{
				_screenStack[ 0 ].Close();
				_screenStack.RemoveAt( 0 );
			}
		}

		public static void CloseAllScreen()
		{
			// Closes every `ScreenBase` child of both parents, whether or not it is on the stack.
			// The stack is then emptied without closing its entries again.
			foreach( Transform child in instance._behindHeaderParent )
			{
				ScreenBase screen = child.GetComponent<ScreenBase>();
				if (screen != null)
				{
					screen.Close();
				}
			}

			foreach( Transform child in instance._infrontHeaderParent )
			{
				ScreenBase screen = child.GetComponent<ScreenBase>();
				if (screen != null)
				{
					screen.Close();
				}
			}

			_screenStack.Clear();
			_currentScreen = null;

			SceneLoader.Instance.SetOnClickReturnButtonAction( null );
		}
	}
}
