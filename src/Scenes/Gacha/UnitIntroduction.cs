/*
 * Shows a gacha's title image and description, plus a face scene for one recommended unit at a
 * time, cycling through filtered_recommended_item_codes. Show cancels any earlier work, starts the
 * title load, and shows the first unit. Update counts time, and after more than 10 seconds with
 * more than one unit it asks for a switch. The switch coroutine plays the out animation, waits for
 * it to finish, moves to the next index and loads that unit. The load callback then replays the in
 * animation. Load handles and the coroutine are kept in fields so Dispose and Hide can cancel
 * them.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Gacha
{
	public class UnitIntroduction : MonoBehaviour
	{
		[SerializeField]
		private FaceSceneController _faceSceneController;

		[SerializeField]
		private RawImage _titleImage;

		[SerializeField]
		private Text _description;

		[SerializeField]
		private Animator _anim;

		private IDisposable _titleImageLoading;

		private IDisposable _faceSceneLoading;

		private GachaMasterVO _gachaMaster;

		private int _currentDispIndex;

		private IEnumerator _switchPageOp;

		/// <summary>
		/// Unit code of the unit most recently requested by SetRecommendUnitInfo.
		/// </summary>
		private string _showUnitCode;

		/// <summary>
		/// Seconds since the last accepted switch or Dispose; Update compares it with 10.
		/// </summary>
		private float _dispSec;

		public string showUnitCode => _showUnitCode;

		public void Show(GachaMasterVO gachaMaster)
		{
			Dispose();
			_gachaMaster = gachaMaster;
			base.gameObject.SetActive(true);
			_titleImage.enabled = false;
			_titleImageLoading = SceneLoader.Instance.LoadAssetBundleAsync(gachaMaster.title_label_path, delegate(UnityEngine.Object a)
			{
				_titleImage.texture = (Texture2D)a;
				_titleImage.enabled = true;
			});
			_description.text = gachaMaster.description;
			_anim.Play("Gacha_Unit_Recommend_In");
			SetRecommendUnitInfo(0);
		}

		private void SetRecommendUnitInfo(int index)
		{
			// The old face scene and any pending load are dropped first, so a late callback from
			// an earlier unit cannot replace the new one.
			_faceSceneController.Dispose();
			DisposeFaceSceneLoading();
			if (_gachaMaster.filtered_recommended_item_codes.Count > 0)
			{
				// The recommended entry is an item code; the item's kind_code gives the unit code
				// used to find the face scene.
				_showUnitCode = MasterVO.Instance.ItemMasterDic[_gachaMaster.filtered_recommended_item_codes[index]].kind_code.ToString();
				UnitMasterVO unitMaster = MasterVO.Instance.UnitMasterDic[_showUnitCode];
				_faceSceneLoading = SceneLoader.Instance.LoadAssetBundleAsync(unitMaster.face_scene_image_path, delegate(UnityEngine.Object a)
				{
					_faceSceneController.CreateFaceScene((GameObject)a, "Default", -1);
					_faceSceneController.transform.localScale = Vector3.one;
					// Clearing the handle here lets StartSwitchRecommendedUnit accept the next
					// switch.
					DisposeFaceSceneLoading();
					_anim.Play("Gacha_Unit_Recommend_In");
				});
			}
		}

		public void StartSwitchRecommendedUnit()
		{
			// Refuses while a face scene is loading or while the current animation has not passed
			// 99% of its length. A refused call does not reset _dispSec, so Update tries again
			// every frame.
			if (_faceSceneLoading == null && !(_anim.GetCurrentAnimatorStateInfo(0).normalizedTime <= 0.99f))
			{
				_dispSec = 0f;
				_switchPageOp = SwitchRecommendedUnit();
				StartCoroutine(_switchPageOp);
			}
		}

		private IEnumerator SwitchRecommendedUnit()
		{
			if (_gachaMaster.filtered_recommended_item_codes.Count > 1)
			{
				_anim.Play("Gacha_Unit_Recommend_Out");
				yield return new WaitForSeconds(_anim.GetCurrentAnimatorStateInfo(0).length);
				// Wraps around: with 3 units, index 2 becomes (2+1)%3 = 0.
				_currentDispIndex = (_currentDispIndex + 1) % _gachaMaster.filtered_recommended_item_codes.Count;
				SetRecommendUnitInfo(_currentDispIndex);
				_switchPageOp = null;
			}
		}

		private void Update()
		{
			_dispSec += Time.deltaTime;
			if (_gachaMaster != null && _gachaMaster.filtered_recommended_item_codes.Count > 1 && !(_dispSec <= 10f))
			{
				StartSwitchRecommendedUnit();
			}
		}

		public void Hide()
		{
			Dispose();
			base.gameObject.SetActive(false);
		}

		/// <summary>
		/// Cancels the pending loads and the switch coroutine and restarts the timer; the face
		/// scene already shown is left as it is.
		/// </summary>
		public void Dispose()
		{
			_dispSec = 0f;
			if (_titleImageLoading != null)
			{
				_titleImageLoading.Dispose();
				_titleImageLoading = null;
			}
			DisposeSwitchPageOp();
			DisposeFaceSceneLoading();
		}

		private void DisposeSwitchPageOp()
		{
			if (_switchPageOp != null)
			{
				StopCoroutine(_switchPageOp);
				_switchPageOp = null;
			}
		}

		private void DisposeFaceSceneLoading()
		{
			if (_faceSceneLoading != null)
			{
				_faceSceneLoading.Dispose();
				_faceSceneLoading = null;
			}
		}
	}
}
