/*
 * Star i shows when i is less than rarity, so rarity 3 lights the first 3 stars, and rarity 0 or
 * less hides them all.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.Shared
{
	public class SkillRarity : MonoBehaviour
	{
		[SerializeField] private List<GameObject> _rarityStarList;

		public void Set(int rarity)
		{
			for(var i = 0; i < _rarityStarList.Count; i ++)
			{
				_rarityStarList[i].SetActive(i < rarity);
			}
		}
	}
}
