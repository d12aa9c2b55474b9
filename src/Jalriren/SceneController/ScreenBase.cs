using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Base for every menu screen; ScreenManager stacks these and calls Open, Close and
	/// onReturnClick on them.
	/// </summary>
	public abstract class ScreenBase : MonoBehaviour
	{
		//-------------------
		public enum Mode { None, Closed, Opened, }
		public Mode mode { get; protected set; }

		public Action onBeforeReturn;

		//-------------------
		protected GameObject _modalGO;
		/// <summary> モーダルの入っているゲームオブジェクト </summary>
		protected GameObject modalGO
		{
			get
			{
				if( _modalGO == null )
				{
					// Looked up once and cached; a later call only searches again while nothing
					// has been found.
					_modalGO = transform.FindDeep( "Modal", false );
				}
				return _modalGO;
			}
		}

		//-------------------

		/// <summary> スクリーン表示フラグ　true：表示　false：非表示 </summary>
		public bool visible { set { gameObject.SetActive( value ); } }

		/// <summary>
		/// Returnボタン押下時の挙動。public virtual System.Action onReturnClick
		/// ・ドキュメント：スクリーンを閉じる
		/// </summary>
		private static Action _onReturnClick;

		/// <summary>
		/// Modalタップで閉じるかどうか
		/// </summary>
		public virtual bool tapModalToClose { get { return false; } }

		/// <summary> スクリーンの表示をONにする </summary>
		public virtual void Open()
		{
			gameObject.SetActive( true );
		}


		/// <summary>
		/// スクリーンの表示をOFFにする
		/// タップにより閉じる処理は各クラスごとにoverrideせよってコトだぞ
		/// </summary>
		public virtual void Close()
		{
			// Close destroys the screen through Dispose, so a closed screen must not be reopened;
			// override Dispose to keep the object.
			mode = Mode.Closed;
			gameObject.SetActive( false );
			Dispose();
		}

		protected virtual void Dispose()
		{
			Destroy( gameObject );
		}

		/// <summary>
		/// Returnボタン押下時の挙動。public virtual System.Action onReturnClick
		/// ・ドキュメント：前の画面に戻る、前の画面が存在しなければ何もしない
		/// </summary>
		public virtual Action onReturnClick
		{
			get
			{
				// The static field is shared by all screens, so every screen that keeps this
				// default gets the same ScreenManager.Return delegate.
				if( _onReturnClick == null )
				{
					_onReturnClick = ScreenManager.Return;
				}
				return _onReturnClick;
			}
		}
	}
}
