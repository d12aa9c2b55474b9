/*
 * Garden response whose deserialization copies gardens, the next challenge achievement and hunting
 * status into App.core.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalriren.Core;

namespace Jalriren.VO
{
	[Serializable]
	public class GardenResultVO : ISerializationCallbackReceiver
	{
		public int            ap;
		public List<GardenVO> gardens;
		public AchievementVO  next_challenge_achievement;
        public int            hunting_status;

		public void OnBeforeSerialize() { }

		/// <summary>
		/// Unity calls this after deserializing; nothing is copied before App is initialized, and
		/// the gardens list is shared, not copied.
		/// </summary>
		public void OnAfterDeserialize()
		{
			if (!App.Inisialized) return;

			App.core.gardenVOs = gardens;

			App.core.playerVO.next_challenge_achievement = next_challenge_achievement;
            App.core.huntingStatus                       = hunting_status;
        }
	}
}
