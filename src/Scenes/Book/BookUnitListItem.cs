/*
 * Fills one unit entry by running the shared cursor and marker setup and showing the name. It
 * chooses the icon source and the color by whether App.core.unitVOs has an entry with this unit's
 * code.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Scenes.Shared.Icon;
using Jalriren.Core;
using Scenes.Shared;

namespace Scenes.Book
{
	public class BookUnitListItem : BookListItem<UnitMasterVO>
	{
		[SerializeField] private AchieveBookUnitIcon _achieveBookUnitIcon;
		[SerializeField] private Text _unitName;

		protected override string currentCode
		{
			get{
				return _bookListItemdata.master.code;
			}
		}

		public override void SetData(BookListItemdata<UnitMasterVO> listItemdata)
		{
			base.SetData(listItemdata);

			_unitName.text = listItemdata.master.name;

			var unitVO = App.core.unitVOs.Find(a => a.unit_code == listItemdata.master.code);
			// With no entry, the icon is built from the master record and tinted gray. Otherwise
			// it uses the found entry and is shown in white.
			if (unitVO == null)
			{
				_achieveBookUnitIcon.Initialize(listItemdata.master);
				SetColor(_achieveBookUnitIcon.transform, Color.gray, true);
				_unitName.color = Color.gray;
			}
			else
			{
				_achieveBookUnitIcon.Initialize(unitVO);
				SetColor(_achieveBookUnitIcon.transform, Color.white, true);
				_unitName.color = Color.white;
			}


		}
	}
}
