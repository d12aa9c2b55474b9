/*
 * Speed-run stage data and its current mission. Time fields are divided by 1000 before going to
 * Utils.ConvertSecToTimeString. The term strings are parsed into dates on every read, and an empty
 * string means the term is open at that end.
 */
using System;
using Jalriren.Util;
using System.Collections.Generic;
using UniLinq;

namespace Jalriren.VO
{
	public class SpeedRunMissionMasterVO
	{
		public int kind;
		public int value;

		public int job_kind;

		public List<int> excluded_attributes;
	}

	public class SpeedRunVO
	{
		public int code;
		public string name;
		public int limit_time;
		public int party_num;
		public int best_time;
		public int requred_rank;
		public List<int> enemy_group_codes = new List<int>();
		public SpeedRunMissionMasterVO current_mission;
		public string limit_time_str{
			get{
				// Dividing by 1000f turns, for example, 90000 into 90 for the helper.
				return Utils.ConvertSecToTimeString (limit_time / 1000f, false, true);
			}
		}
		public string best_time_str{
			get{
				// A best time of zero or below means no record, and the fixed "none" label is
				// shown instead.
				if (best_time > 0) {
					return Utils.ConvertSecToTimeString (best_time / 1000f, false, true);
				} else {
					return "無し";
				}
			}
		}
		public string beginning_at_str;
		public DateTime beginning_at{
			get{
				// An empty start string gives DateTime.MinValue. Nothing is cached, so
				// DateTime.Parse runs on every read.
				return string.IsNullOrEmpty (beginning_at_str) ? DateTime.MinValue : DateTime.Parse (beginning_at_str);
			}
		}
		public string end_at_str;
		public DateTime end_at{
			get{
				// An empty end string gives DateTime.MaxValue, which leaves the term open-ended.
				return string.IsNullOrEmpty (end_at_str) ? DateTime.MaxValue : DateTime.Parse (end_at_str);
			}
		}
		public string term_str{
			get{
				int beginYear = beginning_at.Year;
				int beginMonth = beginning_at.Month;
				int beginDay = beginning_at.Day;
				int endYear = end_at.Year;
				int endMonth = end_at.Month;
				int endDay = end_at.Day;
				string str = beginYear + "年" + beginMonth + "月" + beginDay + "日〜";
				// The end year is dropped only when both ends fall in the same year. An open end
				// at DateTime.MaxValue usually differs in year, so it shows its full year.
				if (beginYear == endYear) {
					str += endMonth + "月" + endDay + "日";
				} else {
					str += endYear + "年" + endMonth + "月" + endDay + "日";
				}
				return str;
			}
		}
	}
}
