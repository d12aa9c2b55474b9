using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;
using UniLinq;
using Jalriren.SceneController;
using Scenes.Shared;

namespace Scenes.Clan {
	/// <summary>
	/// Every row of the ranking reward list has the same fixed size, 539 wide and 82 high, whatever
	/// its index.
	/// </summary>
	public class ClanRankingRewardScrollView : Jalriren.UI.TableViewController<ClanRankingRewardListItemData> {
		protected override float CellWidthAtIndex(int index){
			return 539f;
		}
		protected override float CellHeightAtIndex(int index){
			return 82f;
		}
	}
}
