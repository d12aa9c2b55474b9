/*
 * Shows one clan as a tower in the clan ranking. InitAsClanRank cancels any pending asset load and
 * clears the previous visual. It then loads the clan's ranking asset and shows it as a character
 * chip, a texture, or an instantiated prefab, depending on the asset path. The player's own clan
 * gets a highlight colour on its name and points, and the pending load is disposed again when the
 * object is destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Core.AssetBundle;
using Jalriren.Core;
using Jalriren.Util;
using UniRx;
using UniLinq;
using Scenes.Shared;
using Scenes.Shared.Icon;

namespace Scenes.Clan {
	public class ClanRankingTower : MonoBehaviour {

		/// <summary>
		/// Highlight colour for the player's own clan.
		/// </summary>
		static readonly Color MyColor = new Color(1f, 180f/255f,47f/255f, 1f);

		[SerializeField]
		Transform _objectParent;

		[SerializeField]
		ProfileFaceIconCreator _profileFaceIconCreator;
		//クラン名とプレイヤーの名前
		[SerializeField]
		Text _nameText;

		[SerializeField]
		Text _rankText;

		[SerializeField]
		RawImage _clanRankBg;

		[SerializeField]
		ItemIconBase _clanPtIcon;

		[SerializeField]
		ImageNum _pt;

		IDisposable _currentLoadingSub;

		/// <summary>
		/// クランランキング表示
		/// </summary>
		public void InitAsClanRank(ClanRankingVO clanRankVO, Texture2D clanRankBgTexture) {

			// Cancels a load still pending from an earlier call, so its callback cannot add an old
			// visual to the new content.
			DisposeSubscription ();
			_objectParent.gameObject.SetActive(true);
			_objectParent.DestroyAllChild(string.Empty);
			
			
			// Removes a RawImage added by an earlier texture load, so the tower can take a
			// different kind of asset.
			var rawImage = _objectParent.GetComponent<RawImage> ();
			if (rawImage != null) {
				Destroy (rawImage);
			}
			_profileFaceIconCreator.gameObject.SetActive (false);



			var clanPtMasterVO = MasterVO.Instance.item_masters.Find (a => a.kind == 61);
			// クランポイントIcon表示
			_clanPtIcon.InitializeBase (clanPtMasterVO.code);

			var clanVO = MasterVO.Instance.ClanMasterDic [clanRankVO.code];
			string assetPath = clanVO.ranking_tower_asset_path;
			// Chip assets become a ChipController playing "wait", scaled 0.9 for the top three
			// ranks and 0.63 for the rest.
			if (assetPath.Contains (AssetBundlePaths.char_chip_path) || assetPath.Contains (AssetBundlePaths.enemy_chip_path)) {
				_currentLoadingSub = SceneLoader.Instance.LoadAssetBundleAsync (assetPath, asset => {
					var chipController = ChipController.Create ((GameObject)asset, _objectParent, 1f, false, "wait");
					chipController.SetSortingGroup ("Default", 1);
					chipController.SetScale (clanRankVO.ranking > 3 ? 0.63f : 0.9f);
					// Each callback disposes and clears its own subscription once the asset is in
					// place.
					DisposeSubscription ();
				});
			} else if (assetPath.Contains ("texture2d")) {
				_currentLoadingSub = SceneLoader.Instance.LoadAssetBundleAsync (assetPath, asset => {
					var image = _objectParent.gameObject.AddComponent<RawImage> ();
					image.texture = (Texture2D)asset;
					DisposeSubscription ();
				});
			} else {
				_currentLoadingSub = SceneLoader.Instance.LoadAssetBundleAsync (assetPath, asset => {
					var clanIconObject = (GameObject)Instantiate ((GameObject)asset, _objectParent);
					// Prefab assets are sized 140x140 for the top three ranks and 100x100 for the
					// rest.
					clanIconObject.GetRectTransform().sizeDelta = clanRankVO.ranking > 3 ? new Vector2(100, 100) : new Vector2(140, 140);
					DisposeSubscription ();
				});
			}

			//自分と同じクランかどうか
			bool isMyClan = clanVO.code == App.core.playerVO.clan_code;
			var color = isMyClan ? MyColor: Color.white;
			//テキスト表示
			_nameText.text = clanVO.name;
			_nameText.color = color;
			//クランランキングの順位背景
			_clanRankBg.texture = clanRankBgTexture;
			_rankText.text = "<size=18>#</size>" + clanRankVO.ranking.ToString ();


			// The point value takes the same highlight colour as the name.
			_pt.CreateNum(clanRankVO.point, ImageNum.ALIGNMENT.RIGHT, 0);
			_pt.SetColor (color);

		}


		public void DisposeSubscription() {
			if (_currentLoadingSub != null) {
				_currentLoadingSub.Dispose();
				_currentLoadingSub = null;
			}
		}

		void OnDestroy() {
			DisposeSubscription();
		}

	}

}
