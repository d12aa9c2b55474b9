// Stand-in for Unity's UnityEngine.UI.Image and RawImage: graphics that show a sprite or a
// texture. They hold what is set (sprite, fill amount, texture, uv rectangle); nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		float _fillAmount = 1f;

		public Sprite sprite { get; set; }
		public bool preserveAspect { get; set; }
		/// How much of the image shows (for a filled image), from 0 to 1.
		public float fillAmount {
			get { return _fillAmount; }
			set { _fillAmount = Mathf.Clamp01(value); }
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		/// The part of the texture shown, in texture coordinates.
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
	}
}
