// Stand-in for SpriteStudio6 Player's data types (Library_SpriteStudio6, used by
// Script_SpriteStudio6_Root): the blend kind of the additional color, the additional color
// setting it holds, and the user data an animation key carries.
using UnityEngine;

namespace Library_SpriteStudio6
{
	public enum KindOperationBlend
	{
		ADD,
	}

	/// The color blended over every part of an animation; it holds what was set.
	public class AdditionalColor
	{
		public KindOperationBlend Operation { get; private set; }
		public Color32 Color { get; private set; }

		public void SetOverall(KindOperationBlend operation, Color32 color) {
			Operation = operation;
			Color = color;
		}
	}

	public static class Data
	{
		public static class Animation
		{
			public static class Attribute
			{
				public struct UserData
				{
					public string Text;
				}
			}
		}
	}
}
