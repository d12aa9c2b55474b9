/*
 * Turns the bingo API's JSON into bingo VOs, and builds blank boards from codes alone. LoadBingos
 * and LoadRewards both call /api/bingos.json and pass the parsed results to a callback.
 * LoadRewards adds a bingo_code parameter and hands back only the reward list and the badge flag.
 * BuildBingoVOs calls BuildBingoVO for each board, which calls BuildBingoCellVO for each cell.
 * Each of these fills its VO through json2vo and then parses the timestamp fields itself. The
 * Empty builders make a board whose nine cells carry only a code and a grid position.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Jalriren.Core;
using Jalriren.Extensions;
using Jalriren.VO;
using System.Linq;

namespace Jalriren.Proxy
{
	public class BingoProxy : BaseProxy
	{
	
		public BingoProxy()
		{
		}

		//ビンゴデータ取得
		public void LoadBingos(System.Action<List<BingoVO>, List<BingoResultItemVO>, bool> callback)
		{
			// No parameters are sent, and null is passed for the loader's remaining callbacks, so
			// this method handles only the success path.
			loader.GetJSON("/api/bingos.json", null,
				delegate (JsonData json){
					List<BingoVO> vo = BuildBingoVOs(json["bingos"]);
					List<BingoResultItemVO> resultItem = BuildBingoResultItemVOs(json["reward_items"]);
					// The cast needs next_bingo_badge to be a JSON boolean in the response. The
					// flag goes to the callback as its third argument.
					bool isNextBadge = (bool)json["next_bingo_badge"];
					callback(vo,resultItem, isNextBadge);
				},null,null);
		}

		//ビンゴ報酬取得
		public void LoadRewards(int bingoCode, System.Action<List<BingoResultItemVO>,bool> callback)
		{
			Param param = new Param();
			// This uses the same endpoint as LoadBingos. Only reward_items and the badge flag are
			// read back from the response.
			param["bingo_code"] = bingoCode;

			loader.GetJSON("/api/bingos.json", param,
			    delegate (JsonData json){
					List<BingoResultItemVO> results = BuildBingoResultItemVOs(json["reward_items"]);
					bool isNextBadge = (bool)json["next_bingo_badge"];
					callback(results, isNextBadge);
			    }, null, null);
		}

		//報酬リストVOの生成
		public List<BingoResultItemVO> BuildBingoResultItemVOs(JsonData json)
		{
			List<BingoResultItemVO> list = new List<BingoResultItemVO>();
			// Null elements of the array are skipped, so the returned list can be shorter than
			// json.Count.
			for(int i = 0; i < json.Count; ++i)
			{
				if(json[i] != null)
				{
					BingoResultItemVO vo = new BingoResultItemVO();
					json2vo(vo, json[i]);
					list.Add(vo);
				}
			}

			return list;
		}

		//ビンゴリストVOの生成
		public List<BingoVO> BuildBingoVOs(JsonData json)
		{			
			List<BingoVO> list = new List<BingoVO>();			
			// Unlike BuildBingoResultItemVOs there is no null check here, so each element is
			// expected to be an object. The list keeps the array's order.
			for (int i = 0; i < json.Count; ++i)
			{
				BingoVO vo = BuildBingoVO(json [i]);
				list.Add(vo);
			}
			return list;		
		}

		//ビンゴVOの生成
		public BingoVO BuildBingoVO(JsonData json)
		{
			BingoVO vo = new BingoVO();
			// json2vo fills the VO first. Each date field below is then set from its string with
			// DateTime.Parse, and a null value leaves that field untouched.
			json2vo(vo, json);

			//完了日
			if (json["completed_at"] != null)
			{
				vo.completed_at = System.DateTime.Parse(json["completed_at"].ToString());
			}

			if (json["reward_received_at"] != null)
			{
				vo.reward_received_at = System.DateTime.Parse(json["reward_received_at"].ToString());
			}

			// Each line of the 3x3 board has its own pair of completed and reward-received times.
			// That covers three columns, three rows and the two diagonals, eight lines in all.
			if (json["left_column_completed_at"] != null)
			{
				vo.left_column_completed_at = System.DateTime.Parse(json["left_column_completed_at"].ToString());
			}

			if (json["left_column_reward_received_at"] != null)
			{
				vo.left_column_reward_received_at = System.DateTime.Parse(json["left_column_reward_received_at"].ToString());
			}

			if (json["center_column_completed_at"] != null)
			{
				vo.center_column_completed_at = System.DateTime.Parse(json["center_column_completed_at"].ToString());
			}

			if (json["center_column_reward_received_at"] != null)
			{
				vo.center_column_reward_received_at = System.DateTime.Parse(json["center_column_reward_received_at"].ToString());
			}

			if (json["right_column_completed_at"] != null)
			{
				vo.right_column_completed_at = System.DateTime.Parse(json["right_column_completed_at"].ToString());
			}

			if (json["right_column_reward_received_at"] != null)
			{
				vo.right_column_reward_received_at = System.DateTime.Parse(json["right_column_reward_received_at"].ToString());
			}

			if (json["top_row_completed_at"] != null)
			{
				vo.top_row_completed_at = System.DateTime.Parse(json["top_row_completed_at"].ToString());
			}

			if (json["top_row_reward_received_at"] != null)
			{
				vo.top_row_reward_received_at = System.DateTime.Parse(json["top_row_reward_received_at"].ToString());
			}

			if (json["center_row_completed_at"] != null)
			{
				vo.center_row_completed_at = System.DateTime.Parse(json["center_row_completed_at"].ToString());
			}

			if (json["center_row_reward_received_at"] != null)
			{
				vo.center_row_reward_received_at = System.DateTime.Parse(json["center_row_reward_received_at"].ToString());
			}

			if (json["bottom_row_completed_at"] != null)
			{
				vo.bottom_row_completed_at = System.DateTime.Parse(json["bottom_row_completed_at"].ToString());
			}

			if (json["bottom_row_reward_received_at"] != null)
			{
				vo.bottom_row_reward_received_at = System.DateTime.Parse(json["bottom_row_reward_received_at"].ToString());
			}

			if (json["slash_completed_at"] != null)
			{
				vo.slash_completed_at = System.DateTime.Parse(json["slash_completed_at"].ToString());
			}

			if (json["slash_reward_received_at"] != null)
			{
				vo.slash_reward_received_at = System.DateTime.Parse(json["slash_reward_received_at"].ToString());
			}

			if (json["backslash_completed_at"] != null)
			{
				vo.backslash_completed_at = System.DateTime.Parse(json["backslash_completed_at"].ToString());
			}

			if (json["backslash_reward_received_at"] != null)
			{
				vo.backslash_reward_received_at = System.DateTime.Parse(json["backslash_reward_received_at"].ToString());
			}

			// Cells are built in the order the server lists them. When cells is null, vo.cells is
			// left as the constructor or json2vo set it.
			if (json["cells"] != null)
			{
				vo.cells = new List <BingoCellVO>();

				for (int i = 0; i < json["cells"].Count; ++i)
				{
					BingoCellVO cellVO = BuildBingoCellVO(json["cells"][i]);
					vo.cells.Add (cellVO);
				}
			}

			return vo;
		}

		//ビンゴセルVOの生成
		public BingoCellVO BuildBingoCellVO(JsonData json)
		{
			BingoCellVO vo = new BingoCellVO();
			// This follows the same pattern as BuildBingoVO: json2vo first, then completed_at and
			// seen_at are parsed only when not null.
			json2vo(vo, json);

			if (json["completed_at"] != null)
			{
				vo.completed_at = System.DateTime.Parse(json["completed_at"].ToString());
			}

			if (json["seen_at"] != null)
			{
				vo.seen_at = System.DateTime.Parse(json["seen_at"].ToString());
			}			

			return vo;
		}

		//空VOリストの生成(未完了)
		public List<BingoVO> BuildEmptyBingoVOs(List<int> codes)
		{
			List<BingoVO> list = new List<BingoVO>();

			// One blank board is built per code, in the order of codes. An empty list gives an
			// empty result.
			foreach(int code in codes)
			{
				var BingoVO = BuildEmptyBingoVO(code);
				list.Add(BingoVO);
			}
			return list;
		}

		//空VOの生成(未完了)
		public BingoVO BuildEmptyBingoVO(int code)
		{			
			BingoVO vo = new BingoVO();
			vo.bingo_code = code;
			// The cell codes are read from vo.master.cells after bingo_code is set, in list order,
			// so the first nine become the grid row by row.
			vo.cells = BuildEmptyBingoCellVOs(vo.master.cells.Select(a => a.code).ToList());

			return vo;
		}

		//空VOリストの生成(未完了)
		public List<BingoCellVO> BuildEmptyBingoCellVOs(List<int> codes)
		{
			List<BingoCellVO> list = new List<BingoCellVO>();
			int code_index = 0;
			// Codes are taken row by row, so code_index equals row * 3 + column; for example, row
			// 1, column 2 takes codes[5]. codes needs at least nine entries or the indexer throws,
			// and any entries beyond nine are ignored.
			for (int row = 0; row < 3; row++)
			{
				for (int column = 0; column < 3; column++)
				{
					int code = codes [code_index];
					code_index++;

					BingoCellVO bingoCellVOs = BuildEmptyBingoCellVO (code, row, column);
					list.Add (bingoCellVOs);
				}
			}
			return list;
		}

		//空VOの生成(未完了)
		public BingoCellVO BuildEmptyBingoCellVO(int code,int row,int column)
		{			
			// Only the code and the grid position are set; every other field stays at its default.
			BingoCellVO vo = new BingoCellVO();
			vo.bingo_cell_code = code;
			vo.row = row;
			vo.column = column;
			return vo;
		}
	}
}
