/*
 * Table view of normal skills; Init replaces its rows and redraws, passing fixPos through.
 */
using System.Collections.Generic;
using Jalriren.UI;
using UnityEngine;

namespace Scenes.Book
{
	public class NormalSkillScrollView : TableViewController<NormalSkillItemData>
	{
		public void Init(List<NormalSkillItemData> vos, bool fixPos)
		{
			//Dataを差し込む
			tableData = vos;
			UpdateContents(fixPos);
		}
	}
}
