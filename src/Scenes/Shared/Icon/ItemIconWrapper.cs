/*
 * Chooses how to draw an item from its master record: garden objects use the building icon, skill
 * books use the skill icon, and all other kinds use the plain item icon. Initialize scales the
 * whole widget and remembers which RawImage SetColor should tint.
 */
using UnityEngine;
using Jalriren.VO;

namespace Scenes.Shared.Icon
{
	public class ItemIconWrapper : MonoBehaviour
	{
		/// <summary>
		/// Icon art is authored at this size, so an iconSize of 64 gives a local scale of 0.5.
		/// </summary>
		protected const float BASE_SIZE = 128f;

		[SerializeField] private Scenes.Shared.Icon.ItemIconBase _itemIcon;
		[SerializeField] private BuildingList.BuildingIcon _buildingIcon;
		[SerializeField] private SkillIconCreator _skillIcon;

		/// <summary>
		/// Holds the image that SetColor tints; it is null for garden objects, whose tint goes
		/// through the building icon.
		/// </summary>
		private UnityEngine.UI.RawImage _itemIconRawImage;

		public void Initialize(string itemCode, float iconSize = 128)
		{
			this.GetRectTransform().localScale = new Vector2(iconSize / BASE_SIZE, iconSize / BASE_SIZE);
			ItemMasterVO itemMasterVO = MasterVO.Instance.ItemMasterDic[itemCode];
			bool isBuil = itemMasterVO.kind == (int)ItemMasterVO.ITEM_KIND.GARDEN_OBJECT;
			bool isSkillbook = itemMasterVO.kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK;
			bool isItem = isBuil == false && isSkillbook == false;

			// Only the child that matches the kind stays active; unassigned children are skipped.
			if (_buildingIcon != null)
			{
				_buildingIcon.gameObject.SetActive(isBuil);
			}
			if (_skillIcon != null)
			{
				_skillIcon.gameObject.SetActive(isSkillbook);
			}
			if (_itemIcon != null)
			{
				_itemIcon.gameObject.SetActive(isItem);
			}

			switch ((ItemMasterVO.ITEM_KIND)itemMasterVO.kind)
			{
			case ItemMasterVO.ITEM_KIND.GARDEN_OBJECT:
				_buildingIcon.SetIcon(itemMasterVO);
				_itemIconRawImage = null;
				break;
			case ItemMasterVO.ITEM_KIND.SKILL_BOOK:
				var item = Jalriren.VO.MasterVO.Instance.ItemMasterDic[itemCode];
				// A skill book's kind_code holds the active ability key as text, and int.Parse
				// throws if that text is not numeric.
				var activeAbilityMasterVO = Jalriren.VO.MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(item.kind_code)];
				_skillIcon.SetBy(activeAbilityMasterVO);
				_itemIconRawImage = _skillIcon.skillIcon.skillIconRawImage;
				break;
			default:
				_itemIcon.InitializeBase(itemCode);
				_itemIconRawImage = _itemIcon.itemIconRawImage;
				break;
			}
		}

		/// <summary>
		/// Tints the skill book or plain item image, or the building icon when no such image is
		/// set (a garden object).
		/// </summary>
		public void SetColor(Color color)
		{
			if (_itemIconRawImage == null)
				_buildingIcon.SetColor(color);
			else
				_itemIconRawImage.color = color;
		}
	}
}
