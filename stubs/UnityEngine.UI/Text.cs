// Stand-in for Unity's UnityEngine.UI.Text: a graphic that shows a string. It holds the text and
// its font size; nothing is drawn and no font is loaded, so the preferred size is measured with
// a plain rule: a line is fontSize high, a full-width (East Asian) character fontSize wide and
// any other character half that.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string _text = "";

		public virtual string text {
			get { return _text; }
			set { _text = value ?? ""; }
		}
		public int fontSize { get; set; } = 14;

		/// The width the text needs on one line per line break.
		public virtual float preferredWidth {
			get {
				float widest = 0f;
				foreach (var line in _text.Split('\n')) {
					float w = 0f;
					foreach (var ch in line) w += Advance(ch);
					if (w > widest) widest = w;
				}
				return widest;
			}
		}

		/// The height the text needs when wrapped at the width of its rectangle.
		public virtual float preferredHeight {
			get {
				float width = rectTransform != null ? rectTransform.rect.width : 0f;
				int lines = 0;
				foreach (var line in _text.Split('\n')) {
					lines++;
					float w = 0f;
					foreach (var ch in line) {
						float a = Advance(ch);
						if (width > 0f && w > 0f && w + a > width) { lines++; w = 0f; }
						w += a;
					}
				}
				return lines * fontSize;
			}
		}

		float Advance(char ch) {
			bool wide = ch >= '\u1100' && !(ch >= '\uFF61' && ch <= '\uFFDC');
			return wide ? fontSize : fontSize * 0.5f;
		}
	}
}
