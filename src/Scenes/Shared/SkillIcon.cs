/*
 * Shows an active skill's icon with optional rarity stars and a limit-ability icon. SetParts
 * destroys the unwanted parts, SetBy loads textures asynchronously and tracks every load, and
 * IconSwap reorders the limit icon against its sibling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.Shared
{
	public class SkillIcon : MonoBehaviour
	{
		[SerializeField] private RawImage _image;
		[SerializeField] private RawImage _limitImage;

		[SerializeField] private SkillRarity _skillRarity;

		/// <summary>
		/// SetImage adds every load it starts to this list, and SetBy disposes each listed
		/// subscription before it starts new loads.
		/// </summary>
		private List<IDisposable> _loadSubscriptions = new List<IDisposable> ();

        public RawImage skillIconRawImage
        {
            get
            {
                return _image;
            }
        }

		public void SetParts(bool isShowLimitIcon, bool isShowRarity)
		{
			// Parts are destroyed rather than hidden, so they cannot come back; the null checks
			// elsewhere skip them afterwards.
			if (!isShowLimitIcon && _limitImage != null)
			{
				Destroy(_limitImage.gameObject);
			}

			if (!isShowRarity && _skillRarity != null)
			{
				Destroy(_skillRarity.gameObject);
			}
		}

		public void SetBy(ActiveAbilityMasterVO activeAbilityMasterVO)
		{
			DisposeLoadSubscription();

			SetImage(_image, activeAbilityMasterVO.icon_image_path);

			// Rarity
			if (_skillRarity != null)
			{
				_skillRarity.Set(activeAbilityMasterVO.rarity);
			}

			// Limit
			if (_limitImage != null)
			{
				var limitCode = activeAbilityMasterVO.special_ability_code;

				// The limit icon shows only when special_ability_code is a key in the ability
				// table; otherwise it is hidden.
				if(MasterVO.Instance.ActiveAbilityMasterDic.ContainsKey(limitCode) && _limitImage != null)
				{
					SetImage(_limitImage, MasterVO.Instance.ActiveAbilityMasterDic[limitCode].icon_image_path);
					_limitImage.gameObject.SetActive(true);
				}
				else {
					_limitImage.gameObject.SetActive(false);
				}
			}
		}

		private void SetImage(RawImage image, string iconPath)
		{
			if (image == null)
				return;

			// The image stays disabled until its texture arrives, and the callback checks it again
			// in case it was destroyed in the meantime.
			image.enabled = false;

			var loader = SceneLoader.Instance.LoadAssetBundleAsync(iconPath, (asset) => {
				if(image != null) {
					image.texture = (Texture2D)asset;
					image.enabled = true;
				}
				});

			_loadSubscriptions.Add(loader);
		}

		public void IconSwap(bool isFrontLimit)
		{
			if (_limitImage == null)
				return;

			// With isFrontLimit true the limit icon moves to sibling index 1, so it is drawn after
			// the other child; with false it moves to index 0. The rarity stars are then moved
			// under whichever child sits at index 1 and centred there.
			_limitImage.transform.SetSiblingIndex((isFrontLimit == false) ? 0 : 1);
			if (_skillRarity != null)
			{
				_skillRarity.transform.SetParent(_limitImage.transform.parent.GetChild(1).transform, false);
				_skillRarity.GetRectTransform().anchoredPosition = Vector2.zero;
			}
		}

		private void DisposeLoadSubscription()
		{
			foreach (IDisposable subscription in _loadSubscriptions)
			{

				if (subscription != null)
				{
					subscription.Dispose();
				}
			}
		}
	}
}
