using System;
using Jalriren.Core;

namespace Jalriren.VO
{
	/// <summary>
	/// Saved state of the home story banner: the episode (ChapterMasterVO.EPISODE_KIND) whose
	/// banner was opened last; 0 until one is opened.
	/// </summary>
	[Serializable]
	public class StoryBannerStatus : SavableSingleton<StoryBannerStatus>
	{
		public int currentBanner;
	}
}
