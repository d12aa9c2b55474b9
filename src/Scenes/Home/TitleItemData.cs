/*
 * One title cell's data: title, click handler and selected flag.
 */
using System;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.Home
{
	public class TitleItemData {
		public Jalriren.VO.TitleMasterVO titleMasterVO;
		public Action<Jalriren.VO.TitleMasterVO> onClick;
		public bool selected;
	}
}
