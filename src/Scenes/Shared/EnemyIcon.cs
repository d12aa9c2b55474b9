/*
 * Fills an enemy icon from an enemy master. The texture loads asynchronously, and the optional
 * count text, bounty markers and boss marker are updated only when their references are set. Each
 * new Set cancels any unfinished load from an earlier call.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.Shared
{
	public class EnemyIcon : MonoBehaviour
	{
		[SerializeField] private RawImage _image;
		[Header("-----↓Null Ok-----")]
		[SerializeField] private Text _enemyNumText;
		[SerializeField] private GameObject _bossGO;
		[SerializeField] private GameObject _normalTagetGO;
		[SerializeField] private GameObject _raidTagetGO;
		private IDisposable _loadSub;


		public void Set(EnemyUnitMasterVO enemyUnitMaster, int enemyNum = 1)
		{
			this.SetEnemyIcon(enemyUnitMaster.icon_path);
			if (_enemyNumText != null)
			{
				// A count above one shows as "×N", for example "×3" for 3; one or less shows
				// nothing.
				this._enemyNumText.text = enemyNum > 1 ? "×" + enemyNum : string.Empty;
			}

			if (this._normalTagetGO != null)
			{
				this._normalTagetGO.SetActive(App.core.playerVO.IsBountyTargetEnemy(enemyUnitMaster, BountyMasterVO.CATEGORY.ENEMY));
			}

			if (this._raidTagetGO != null)
			{
				this._raidTagetGO.SetActive(App.core.playerVO.IsBountyTargetEnemy(enemyUnitMaster, BountyMasterVO.CATEGORY.RAID));
			}

			if (this._bossGO != null)
			{
				// The boss marker shows only for size "l".
				this._bossGO.SetActive(enemyUnitMaster.size == "l");
			}
		}


		private void SetEnemyIcon(string path)
		{
			DisposeLoadSubscription();
			if (this._image != null)
			{
				// The image is hidden until the asset arrives, so an old texture is not shown
				// while the new one loads.
				this._image.enabled = false;
				this._loadSub = SceneLoader.Instance.LoadAssetBundleAsync(path, asset =>
				{
					this._image.enabled = true;
					_image.texture = (Texture2D) asset;
					DisposeLoadSubscription();
				});
			}
		}


		private void DisposeLoadSubscription()
		{
			if (_loadSub != null)
			{
				_loadSub.Dispose();
				_loadSub = null;
			}
		}
	}
}
