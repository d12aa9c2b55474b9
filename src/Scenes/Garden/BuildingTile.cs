/*
 * One placement tile drawn under a piece of furniture while the room is edited. Initialize stores
 * the object and activates the wall image for wall or ceiling objects, and the floor image
 * otherwise. SetAnchoredPosition needs that object, so it must run after Initialize. It places the
 * tile from grid coordinates and, for wall or ceiling objects, mirrors the image and hides tiles
 * off the wall edge. SetTileColor records whether the spot is blocked, which unAbleSet exposes,
 * and tints the tile.
 */
using Jalriren.VO;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Garden
{
    /// <summary>
    /// 家具を編集する際に表示されるタイルのクラス
    /// </summary>
    public class BuildingTile : MonoBehaviour
    {
        /// <summary>
        /// 床タイル用画像
        /// </summary>
        [SerializeField] Image _floorTileImage = null;
        /// <summary>
        /// 壁タイル用画像
        /// </summary>
        [SerializeField] Image _wallTileImage = null;

        /// <summary>
        /// This holds the last value passed to SetTileColor and starts as false.
        /// </summary>
        bool _unAbleSet = false;
        GardenObjectVO _gardenObjectVO = null;

        /// <summary>
        /// レイアウト上の家具タイル
        /// </summary>
        Image tileImage
        {
            get
            {
                // Before Initialize, the floor image is used.
                if (_gardenObjectVO == null)
                {
                    return _floorTileImage;
                }
                else if (_gardenObjectVO.category == GardenObjectMasterVO.CATEGORY.WALL || 
                        _gardenObjectVO.category == GardenObjectMasterVO.CATEGORY.CEILING)
                {
                    return _wallTileImage;
                }
                else
                {
                    return _floorTileImage;
                }
            }
        }

        /// <summary>
        /// 設置できないか
        /// </summary>
        public bool unAbleSet
        {
            get { return _unAbleSet; }
        }

        /// <summary>
        /// 家具情報
        /// </summary>
        public GardenObjectVO gardenObjectVO
        {
            get { return _gardenObjectVO; }
        }


        /// <summary>
        /// These tints are shared by every tile. SetTileColor picks one of the two by whether
        /// placement is blocked.
        /// </summary>
        static Color AbleToSetColor = new Color(0.18823529f, 1, 0, 0.58823529f);
        static Color UnableToSetColor = new Color(1, 0.18823529f, 0, 0.58823529f);

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(GardenObjectVO gardenObjectVO)
        {
            this._gardenObjectVO = gardenObjectVO;

            // Only the selected image is activated here. The other image keeps whatever state it
            // already had.
            tileImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// グリッドデータからタイルの位置を設定
        /// </summary>
        public void SetAnchoredPosition(Vector2 gridPos)
        {
            (transform as RectTransform).anchoredPosition = GardenUtils.Calculate2DFromGrid(gridPos);

            // Floor and other tiles get only the position. Their image orientation and active
            // state are left unchanged.
            if (_gardenObjectVO.category == GardenObjectMasterVO.CATEGORY.WALL ||
                _gardenObjectVO.category == GardenObjectMasterVO.CATEGORY.CEILING)
            {
                // An inversed object keeps the image unmirrored and shifts it 16 units right.
                // Otherwise the image is flipped horizontally and shifted 16 units left.
                if (_gardenObjectVO.inversed)
                {
                    tileImage.transform.localScale = Vector3.one;
                    (tileImage.transform as RectTransform).anchoredPosition = 16 * Vector3.right;
                }
                else
                {
                    tileImage.transform.localScale = new Vector3(-1, 1, 1);
                    (tileImage.transform as RectTransform).anchoredPosition = 16 * Vector3.left;
                }

                // A wall or ceiling tile stays visible only when either grid coordinate is
                // negative. For example, (-1, 3) is shown and (2, 3) is hidden.
                gameObject.SetActive(gridPos.x < 0 || gridPos.y < 0);
            }
        }

        /// <summary>
        /// 表示色を設定
        /// </summary>
        public void SetTileColor(bool unableSetArea)
        {
            _unAbleSet = unableSetArea;
            // The blocked flag is stored before tinting, so unAbleSet always matches the colour
            // currently shown.
            tileImage.color = !unableSetArea ? AbleToSetColor : UnableToSetColor;
        }
    }
}
