/*
 * Master data for an avatar; it derives image names and asset paths from appearance_code and finds
 * the avatar's item record.
 */
using System;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using UniLinq;

namespace Jalriren.VO
{
	[Serializable()]
	public class AvatarMasterVO
	{
		public int code;

		public string name;

		public int appearance_code;

		public int shikihime_code;

		public int level;

		public int active_ability_code;

		public int passive_ability_code;

		public int drop_bonus_code;

		public string image_name
		{
			get
			{
				// For appearance_code 12 this gives "c_0_12_0001", a name shared by the face
				// scene, face icon and chip paths.
				return "c_0_" + appearance_code + "_0001";
			}
		}

		public string face_scene_image_path
		{
			get
			{
				return AssetBundlePaths.face_scene_path + image_name;
			}
		}

		public string face_icon_image_path
		{
			get
			{
				return AssetBundlePaths.face_icon_path + image_name;
			}
		}

		public string chip_path { get { return AssetBundlePaths.char_chip_path + image_name; } }

		private ItemMasterVO _item_master;
		public ItemMasterVO item_master
		{
			get
			{
				if (_item_master == null)
				{
					// Searches all item masters for an AVATAR-kind item whose kind_code equals
					// this code as a string, and caches the result after the first lookup.
					_item_master = MasterVO.Instance.item_masters.First(a => a.kind_code == this.code.ToString() && a.kind == (int)ItemMasterVO.ITEM_KIND.AVATAR);
				}
				return _item_master;
			}
		}
	}
}
