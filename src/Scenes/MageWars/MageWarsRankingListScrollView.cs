/*
 * A table view for one force's top-100 ranking. Init sets the title from the force name, replaces
 * the table data and redraws the table. Every cell has the same width and height, taken from the
 * two serialized fields.
 */
using System.Collections.Generic;
using Jalriren.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.MageWars
{
	public class MageWarsRankingListScrollView : TableViewController<MageWarsRankingListItemData>
	{
		[SerializeField]
		private Animator _animator;

		[SerializeField]
		private Text _forceNameText;

		[SerializeField]
		private float _cellWidthAtIndex = 791.5f;

		[SerializeField]
		private float _cellHeightAtIndex = 88f;

		public Animator animator
		{
			get
			{
				return _animator;
			}
		}

		public void Init(string forceName, List<MageWarsRankingListItemData> vos, bool fixPos = true)
		{
			_forceNameText.text = forceName + "勢力ＴОＰ１００ランキング";
			base.tableData = vos;
			// fixPos is passed straight on to UpdateContents.
			UpdateContents(fixPos);
		}

		protected override float CellWidthAtIndex(int index)
		{
			return _cellWidthAtIndex;
		}

		protected override float CellHeightAtIndex(int index)
		{
			return _cellHeightAtIndex;
		}
	}
}
