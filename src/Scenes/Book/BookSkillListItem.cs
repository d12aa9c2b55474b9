/*
 * Fills one skill entry by setting its icon, running the shared reward and cursor setup, and then
 * tinting the icon and name gray when isGrayOut is true. Unlike an enemy entry, the name text is
 * always shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Scenes.Shared;
using Jalriren.Extensions;

namespace Scenes.Book
{
	public class BookSkillListItem : BookListItemWithReward<ActiveAbilityMasterVO>
	{
		[SerializeField] private Scenes.Shared.SkillIconCreator _skillIcon;
		[SerializeField] private Text _skillNameText;

		protected override string currentCode
		{
			get{
				return _bookListItemdata.master.code.ToString();
			}
		}

		public override void SetData(BookListItemDataWithReward<ActiveAbilityMasterVO> bookListItemData)
		{
			_skillIcon.SetBy(bookListItemData.master);

			base.SetData(bookListItemData);

			// This runs after base.SetData, which assigns the data that currentCode reads.
			var grayOut = bookListItemData.isGrayOut(currentCode);

			SetColor(_skillIcon.transform, grayOut ? Color.gray : Color.white, true);

			_skillNameText.text = bookListItemData.master.name.ToMinistry(8);
			_skillNameText.color = grayOut ? Color.gray : Color.white;
		}
	}
}
