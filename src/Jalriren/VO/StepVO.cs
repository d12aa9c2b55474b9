/*
 * Holds one step whose integer step_kind follows STEP_KIND, with a story reference and a modal
 * name and target.
 */
using UnityEngine;

namespace Jalriren.VO
{
	public class StepVO
	{
		public int step_kind;
		public StoryVO storyVO;
		public string modal_name;
		public string target_name;

		public StepVO() :
		base() {
		}

		public enum STEP_KIND {
			STORY = 1,
			MODAL = 2,
		}
	}
}
