/*
 * Fills one enemy entry by setting the icon, running the shared reward and cursor setup, and then
 * graying the icon and name and masking the name when isGrayOut is true for the enemy's code.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Scenes.Shared;
using Jalriren.Extensions;

namespace Scenes.Book
{
	public class BookEnemyListItem : BookListItemWithReward<EnemyUnitMasterVO>
	{
		[SerializeField] private EnemyIcon _enemyIcon;
		[SerializeField] private Text _enemyNameText;

		protected override string currentCode
		{
			get{
				return _bookListItemdata.master.code;
			}
		}

		public override void SetData(BookListItemDataWithReward<EnemyUnitMasterVO> listItem)
		{
			_enemyIcon.Set(listItem.master, 1);

			base.SetData(listItem);

			// This must follow base.SetData, because currentCode reads _bookListItemdata and that
			// call assigns it.
			var grayOut = listItem.isGrayOut(currentCode);
			SetColor(_enemyIcon.transform, grayOut ? Color.gray : Color.white, true);

			_enemyNameText.text = grayOut ? "？？？？" : listItem.master.name.ToMinistry(8);
			_enemyNameText.color = grayOut ? Color.gray : Color.white;
		}
	}
}
