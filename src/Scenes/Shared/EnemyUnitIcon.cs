/*
 * Loads an enemy's face texture from an asset bundle into a child RawImage named Icon. Each
 * SetFaceIcon call disposes any pending load subscription, hides the image and starts a new load.
 * The load's callback assigns the texture, shows the image and releases the subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;

namespace Scenes.Shared {

	/// <summary>
	/// シーン用のEnemyUnitのアイコンスクリプト。
	/// </summary>
	public class EnemyUnitIcon : MonoBehaviour {

		RawImage _iconRawImage;
		System.IDisposable _loadSub;

		void Awake() {
			GameObject iconGO = this.FindDeep("Icon");
			if (iconGO != null) {
				_iconRawImage = iconGO.GetComponent<RawImage>();
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="enemyUnitMasterVO">Enemy unit master VO.</param>
		public void Initialize(Jalriren.VO.EnemyUnitMasterVO enemyUnitMasterVO) {
			SetFaceIcon(enemyUnitMasterVO);
		}

		/// <summary>
		/// アイコンの色を設定
		/// </summary>
		public void SetIconColor(Color color) {
			if (_iconRawImage != null) { 
				_iconRawImage.color = color;
			}
		}

		public void SetFaceIcon(Jalriren.VO.EnemyUnitMasterVO vo) {
			DisposeLoadSubscription();

			// If Awake found no Icon child, nothing is loaded and no subscription is kept.
			if (_iconRawImage != null) {
				_iconRawImage.enabled = false;

				_loadSub = SceneLoader.Instance.LoadAssetBundleAsync(vo.icon_path, 
					delegate (Object asset) {
						_iconRawImage.texture = asset as Texture2D;
						_iconRawImage.enabled = true;

						DisposeLoadSubscription();
					}
				);
			}
		}

		void DisposeLoadSubscription() {
			if (_loadSub != null) {
				_loadSub.Dispose();
				_loadSub = null;
			}
		}
	}
}
