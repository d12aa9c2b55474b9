// Stand-in for SpriteStudio6 Player's root component (Script_SpriteStudio6_Root): nothing is
// drawn. It holds the names of its data's animations (blank placeholders hold none), which one
// plays, its pause, additional color and opacity. An animation has no frames here, so one
// played a set number of times ends at the next Update, calling FunctionPlayEnd; a looping one
// plays until stopped. No user data key is ever reached.
using System;
using UnityEngine;

public class Script_SpriteStudio6_Root : MonoBehaviour
{
	public delegate void FunctionCallBackUserData(
		Script_SpriteStudio6_Root InstanceRoot,
		string PartsName,
		int PartsID,
		int AnimationNo,
		int FrameNoDecode,
		int FrameNoKeyData,
		ref Library_SpriteStudio6.Data.Animation.Attribute.UserData Data,
		bool FlagWayBack);

	/// The names of the animations in the root's data, in order.
	public string[] AnimationNames = new string[0];

	public Func<Script_SpriteStudio6_Root, GameObject, bool> FunctionPlayEnd;
	public FunctionCallBackUserData FunctionUserData;
	public Library_SpriteStudio6.AdditionalColor AdditionalColor { get; private set; }
	public float RateOpacity = 1f;

	int playingIndex = -1;
	int timesPlay;
	bool paused;

	public static class Parts
	{
		/// The root component on the object (when flagApplySelf) or on the first of its
		/// children; null when there is none yet.
		public static Script_SpriteStudio6_Root RootGet(GameObject gameObject, bool flagApplySelf) {
			if (flagApplySelf) {
				var own = gameObject.GetComponent<Script_SpriteStudio6_Root>();
				if (own != null) return own;
			}
			foreach (var root in gameObject.GetComponentsInChildren<Script_SpriteStudio6_Root>())
				if (root.gameObject != gameObject) return root;
			return null;
		}
	}

	public int IndexGetAnimation(string name) {
		return Array.IndexOf(AnimationNames, name);
	}

	/// Plays an animation timesPlay times (0 loops forever) from frameStart at rateTime speed
	/// (negative plays backward); with no frames, the speed changes nothing.
	public bool AnimationPlay(int track, int indexAnimation, int timesPlay, int frameStart, float rateTime) {
		if (indexAnimation < 0 || indexAnimation >= AnimationNames.Length) return false;
		playingIndex = indexAnimation;
		this.timesPlay = timesPlay;
		paused = false;
		return true;
	}

	public bool AnimationStop(int indexAnimation) {
		if (indexAnimation < 0 || indexAnimation != playingIndex) return false;
		playingIndex = -1;
		return true;
	}

	public bool AnimationPause(int indexAnimation, bool flagSwitch) {
		if (indexAnimation < 0 || indexAnimation != playingIndex) return false;
		paused = flagSwitch;
		return true;
	}

	public void AdditionalColorCreate() {
		AdditionalColor = new Library_SpriteStudio6.AdditionalColor();
	}

	void Update() {
		if (playingIndex < 0 || paused || timesPlay == 0) return;
		playingIndex = -1;
		if (FunctionPlayEnd != null) FunctionPlayEnd(this, gameObject);
	}
}
