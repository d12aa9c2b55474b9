/*
 * A placed garden object: code, mirror flag and position, with footprint, height, action and pixel
 * sizes derived from the linked item's image name. The second underscore-separated segment of that
 * name is parsed as an integer whose decimal digits hold X and Y footprint, height and action.
 * Static helpers extract those digits and turn a footprint into pixel sizes. Master and item
 * lookups go through MasterVO and are cached per instance.
 */
using System;
using UnityEngine;
using Jalriren.Core;


namespace Jalriren.VO
{
	[Serializable()]
	public class GardenObjectVO
	{
		public enum ACTION {
			NONE     = 0,
			SIT      = 1,
			SLEEP    = 2,
			BATH     = 3,
			DANCE_1  = 4,
			MUSIC    = 5,
			DANCE_2  = 6,
			KEYBOARD = 7,
			EAT      = 8,
		}

        public string garden_object_code;
        public bool   inversed;
        public int    position_x;
        public int    position_y;
        public int    position_z;

		/// <summary>
		/// Excluded from serialization, so a deserialized instance has index 0.
		/// </summary>
		[NonSerialized]
		public int    index;

        private GardenObjectMasterVO _masterVO;

		private ItemMasterVO _itemMaster;

		public GardenObjectVO() {}

		public GardenObjectVO(ItemMasterVO itemMasterVO, int index) {

			// Before App is initialized the object stays empty, with a null code and index 0.
			if (!App.Inisialized) return;

			_itemMaster = itemMasterVO;

			garden_object_code = itemMasterVO.kind_code.ToString();

			this.index = index;
		}

        /// <summary>
        /// Stored as integer tenths: setting x to 1.26 stores 12, which reads back as 1.2; the cast
        /// truncates toward zero, so -0.35 becomes -3.
        /// </summary>
        public Vector3 pos3d {
            get { return new Vector3(position_x, position_y, position_z) * 0.1f; }
            set {
				position_x = (int)(value.x * 10);
				position_y = (int)(value.y * 10);
				position_z = (int)(value.z * 10);
			}
		}

		/// <summary>
		/// MasterVOのGetter
		/// </summary>
		/// <value>The Master VO</value>
        public GardenObjectMasterVO masterVO {
            get { return _masterVO ?? (_masterVO = MasterVO.Instance.GardenObjectMasterDic[garden_object_code]); }
        }

        public string name {
            get { return itemMaster.name; }
        }

        // オブジェクトの２D当たり判定コリジョンサイズ
        public Vector2 collision {
            // Inversion swaps the axes, e.g. a 3×1 footprint becomes 1×3.
            get {
                Vector2 col = new Vector2(originCollisionX, originCollisionY);
                if (inversed) {
                    col = new Vector2(col.y, col.x);
                }
                return col;
            }
        }

        // オブジェクトのサイズ（テクスチャサイズ）
        public Vector2 texPixel {
            // Uses the unswapped footprint; the pixel formulas are symmetric in X and Y, so
            // inversion wouldn't change the size.
            get { return CalcTexturePixel(originCollisionX, originCollisionY, height); }
        }

        // オブジェクト判定サイズ
        public Vector2 colPixel {
            get { return CalcCollisionPixel(originCollisionX, originCollisionY); }
        }

        public bool isUnitObject {
            get { return (originCollisionX == 1 && originCollisionY == 1 && height == 1); }
        }

		public GardenObjectMasterVO.CATEGORY category
		{
			get {return (GardenObjectMasterVO.CATEGORY)masterVO.category; }
		}

		public int parameter_code
		{
			get { return GetParameterCode(itemMaster.image_name); }
		}

        // オブジェクトの２D当たり判定コリジョンサイズ(元)
		public int originCollisionX
		{
			get {return GetOriginalX(itemMaster.image_name); }
		}
		public int originCollisionY
		{
			get {return GetOriginalY(itemMaster.image_name); }
		}

		// オブジェクトの高さ
		private int height
		{
			get {return GetHeight(itemMaster.image_name); }
		}
		public ACTION action
		{
			get {return (ACTION)ParameterDigit(parameter_code, 1); }
		}

		/// <summary>
		/// イメージ名からゲージかを判定する
		/// </summary>
		/// <value><c>true</c> if this instance is gauge; otherwise, <c>false</c>.</value>
		public bool isGauge
		{
			// Throws if the image name has fewer than three underscore-separated segments.
			get { return (itemMaster.image_name.Split('_')[2] == "cage"); }
		}

		/// <summary>
		/// ItemMasterのGetter
		/// </summary>
		/// <value>The item master.</value>
		public ItemMasterVO itemMaster
		{
			// A null from masterVO.itemMasterVO isn't cached, so the lookup repeats on later
			// reads.
			get { return _itemMaster ?? (_itemMaster = masterVO.itemMasterVO); }
		}

		public string item_code
		{
			get { return itemMaster.code; }
		}

        #region 計算式群
        public static int GetParameterCode(string imageName)
        {
            // Throws if the second segment is missing or isn't an integer.
            return int.Parse(imageName.Split('_')[1]);
        }
        public static int GetOriginalX(string imageName)
        {
            return ParameterDigit(imageName, 4);
        }
        public static int GetOriginalY(string imageName)
        {
            return ParameterDigit(imageName, 3);
        }
        public static int GetHeight(string imageName)
        {
            return ParameterDigit(imageName, 2);
        }
        /// <summary>
        /// Digits count from 0 at the ones place; with parameter 32211, digit 4 (X) is 3, digit 3
        /// (Y) 2, digit 2 (height) 2 and digit 1 (action) 1.
        /// </summary>
        public static int ParameterDigit(string imageName, int digit)
        {
            int image_parameter = GetParameterCode(imageName);
            return (int)((image_parameter % Mathf.Pow(10, digit + 1)) / Mathf.Pow(10, digit));
        }
        public static int ParameterDigit(int parameterCode, int digit)
        {
            return (int)((parameterCode % Mathf.Pow(10, digit + 1)) / Mathf.Pow(10, digit));
        }
        // テクスチャサイズ切り出し計算式
        public static Vector2 CalcTexturePixel(int collisionX, int collisionY, int height)
        {
            // Each extra tile on either axis adds 32 px of width and 16 px of height, and each
            // height unit adds 32 px more; X 2, Y 1, height 2 gives 96×112.
            float w = 64 + 32 * (collisionX-1) + 32 * (collisionY-1);
            float h = 32 + 16 * (collisionX - 1) + 16 * (collisionY - 1) + 32 * (height);
            return new Vector2(w, h);
        }
        // 当たり判定サイズ切り出し計算式
        public static Vector2 CalcCollisionPixel(int collisionX, int collisionY)
        {
            // The same footprint without height: X 2, Y 1 gives 96×48.
            float w = 64 + 32 * (collisionX - 1) + 32 * (collisionY - 1);
            float h = 32 + 16 * (collisionX - 1) + 16 * (collisionY - 1);
            return new Vector2(w, h);
        }

        #endregion
    }
}
