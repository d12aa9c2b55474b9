/*
 * Supplies battle log data to the table view base class and gives every row the same inspector-set
 * width and height regardless of index. Init replaces the data and asks the base to rebuild its
 * contents.
 */
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shop;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.MageWars
{
	public class MageWarsLogListScrollView : TableViewController<GuardianBattleLogVO>
	{
		[SerializeField] private Animator _animator;
		public Animator animator => _animator;

		[SerializeField]
		private float _cellWidthAtIndex = 700f;

		[SerializeField]
		private float _cellHeightAtIndex = 110.63f;

		public void Init(List<GuardianBattleLogVO> vos, bool fixPos = true)
		{
			tableData = vos;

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
