/*
 * Shows a garden item's icon in one or two UI images, loaded asynchronously from the item's icon
 * asset bundle. Floor and wallpaper items load a texture that is turned into a 128-pixel sprite.
 * All other categories load a prefab whose "chip" child, and optional "chip_f" child, supply
 * sprites. One load is tracked at a time, and SetIcon disposes the previous load before starting a
 * new one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Scenes.Shared.BuildingList;
using UniRx;
using Jalriren.Core;
using Jalriren.VO;

namespace Scenes.Shared.BuildingList
{
    public class BuildingIcon : MonoBehaviour
    {

        /// <summary>
        /// Used for both the sprite rectangle and the image size, for example a 128 by 128 region
        /// taken from the texture's bottom-left corner.
        /// </summary>
        const float DEFAULT_SIZE = 128;

        IDisposable _loadSubscription;

        [SerializeField] Image _chipImage;
        [SerializeField] Image _chipFImage;

        public void SetIcon(ItemMasterVO master)
        {
            // Disposing the earlier load first stops a previous item's late bundle from
            // overwriting a reused icon.
            DisposetSubscription();
            switch (master.gardenObjectMaster.category)
            {
                case (int)GardenObjectMasterVO.CATEGORY.FLOOR:
                case (int)GardenObjectMasterVO.CATEGORY.WALL_PAPER:
                    LoadThumbnailIcon(master);
                    break;
                default:
                    LoadGardenObjectIcon(master);
                    break;
            }
        }

        void LoadGardenObjectIcon(ItemMasterVO master)
        {
            // Both images stay hidden until the bundle loads; the second image shows only if the
            // prefab has a chip_f child.
            _chipImage.enabled = false;
            _chipFImage.enabled = false;

            _loadSubscription = SceneLoader.Instance.LoadAssetBundleAsync(master.asset_bundle_icon_path, asset => {
                GameObject chip = (asset as GameObject).FindDeep("chip");
                GameObject chipF = (asset as GameObject).FindDeep("chip_f");

                _chipImage.sprite = chip.GetComponent<SpriteRenderer>().sprite;
                _chipImage.enabled = true;
                if (chipF != null)
                {
                    _chipFImage.sprite = chipF.GetComponent<SpriteRenderer>().sprite;
                    _chipFImage.enabled = true;
                }

                _chipImage.preserveAspect = true;
                _chipFImage.preserveAspect = true;
            });
        }

        void LoadThumbnailIcon(ItemMasterVO master)
        {
            _chipImage.enabled = false;
            _chipFImage.enabled = false;

            _loadSubscription = SceneLoader.Instance.LoadAssetBundleAsync(master.asset_bundle_icon_path, asset => {
                Texture2D tex = (asset as Texture2D);
                // Vector2.zero puts the sprite's pivot at its bottom-left corner.
                Sprite sprite = Sprite.Create(tex, new Rect(0, 0, DEFAULT_SIZE, DEFAULT_SIZE), Vector2.zero);
                _chipImage.sprite = sprite;
                _chipImage.enabled = true;
                ((RectTransform)_chipImage.transform).sizeDelta = DEFAULT_SIZE * Vector2.one;
            });
        }

        public void SetColor(Color color)
        {
            _chipImage.color = color;
            _chipFImage.color = color;
        }

        void DisposetSubscription()
        {
            if (_loadSubscription != null)
            {
                _loadSubscription.Dispose();
                _loadSubscription = null;
            }
        }

    }

}
