/*
 * One ranking row: who holds the rank and the raw score string. Display strings are built from
 * that row. score reads value differently for each kind: tower rankings turn it into an area-step
 * label through the tower master tree, speed runs format it as a time, and any other kind returns
 * it unchanged.
 */
using Jalriren.Core.AssetBundle;
using Jalriren.Extensions;
using Jalriren.Util;
using System;
using UniLinq;

namespace Jalriren.VO {
	[Serializable]
	public class RankingVO {
		public enum KIND {
			TOWER = 1,
			SPEED_RUN = 2,
			MAGEWARS_WEEKLY = 3,
            MAGEWARS_MONTHLY = 4,
			CLAN_PERSONAL = 5,
			CLAN = 6
		}

		public int kind, rank, ranker_id;
		public string ranker_display_id;
		public string ranker_name, ranker_appearance_code;
		public int ranker_rank, ranker_power, ranker_group;
		public string ranker_title_code;
		/// <summary>
		/// Created at construction, so code reading the ranker's battle result never sees null on a
		/// fresh object.
		/// </summary>
		public GuardianBattleResultsVO ranker_battle_result = new GuardianBattleResultsVO ();
		public string value;
		public DateTime ranked_at;
		public string ranker_icon_path {
			get {
				return AssetBundlePaths.face_icon_path + 
					UnitMasterVO.ImageName (ranker_appearance_code);
			}
		}
		public string rank_text {
			get {
				return string.Empty + rank + "位";
			}
		}
		public string ranker_rank_text {
			get {
				return "RANK" + ranker_rank;
			}
		}
		public string ranker_power_text {
			get {
				return "総戦闘力" + ranker_power;
			}
		}
		/// <summary>
		/// Only tower and speed-run kinds have a subject label. Every other kind returns null.
		/// </summary>
		public string subject{
			get {
				switch((KIND)kind){
				case KIND.TOWER:
					return "到達階層";
				case KIND.SPEED_RUN:
					return "クリアタイム";
				default:
					return null;
				}
			}
		}
        public int category;
		public string score{
			get{
				switch((KIND)kind){
				case KIND.TOWER:
					// value is parsed as a step position and searched across the steps of every
					// tower floor. The floor is then found from the step's floor_code, and the
					// tower from the floor's tower_code.
					var towerStepMasterVO = MasterVO.Instance.tower_masters.SelectMany(
						a => a.floors).SelectMany(a => a.steps).Find(
					    a => a.position == int.Parse(value));
					var towerFloorMasterVO = MasterVO.Instance.tower_masters.SelectMany(
						a => a.floors).Find(
						a => a.code == towerStepMasterVO.floor_code);
					var towerMaster = MasterVO.Instance.tower_masters.Find(
						a => a.code == towerFloorMasterVO.tower_code);
					// Both numbers are 1-based positions in their parent lists. A floor that sits
					// third in its tower, holding a step that sits second on that floor, gives
					// "Area 3-2".
					var areaNumber = towerMaster.floors.IndexOf(towerFloorMasterVO) + 1;
					var stepNumber = towerFloorMasterVO.steps.IndexOf(towerStepMasterVO) + 1;
					return "Area " + areaNumber + "-" + stepNumber;
				case KIND.SPEED_RUN:
					// The parsed integer goes to Utils.ConvertMiliSecToTimeStringWithFewSec as it
					// is.
					var time = int.Parse(value);
					return Utils.ConvertMiliSecToTimeStringWithFewSec(time);
				default:
					return value;
				}
			}
		}
	}
}
