/*
 * Draws a coloured line between two endpoint images, in edit mode as well as play mode. Reset
 * finds or creates the child Line, StartingPointImage and EndPointImage objects. Update moves each
 * endpoint image onto its optional target's position in this object's local space, and Refresh
 * copies both endpoint positions and the colour onto the Line. When a target is unset, that
 * endpoint is placed through the Set...WorldPosition methods instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(RectTransform))]
	public class ConnectLine : MonoBehaviour
	{
		private RectTransform _rectTransform;

		private RectTransform rectTransform {
			get { return _rectTransform ?? (_rectTransform = transform as RectTransform); }
		}

		//端点2つ。線で繋ぐ対象をここで指定する（シーン上のオブジェクト）
		[SerializeField]
		private RectTransform[] _targets = new RectTransform[2];

		//線（繋ぐのがImageでは、原点中央にあるのが見ずらいので、その解消のためのもの）
		[SerializeField]
		private Line _line;

		private Line line {
			get { return _line; }
			set { _line = value; }
		}

		[SerializeField]
		private Color _color = Color.black;

		public Color color {
			get { return _color; }
			set { _color = value; }
		}
		[SerializeField]
		private Image _startingPointImage = null;

		private Image startingPointImage {
			get { return _startingPointImage; }
			set { _startingPointImage = value; }
		}

		[SerializeField]
		private Image _endPointImage = null;

		private Image endPointImage {
			get { return _endPointImage; }
			set { _endPointImage = value; }
		}

		private void Awake ()
		{
			Refresh ();
		}

		/// <summary>
		/// Unity calls this when the component is reset in the editor, and Refresh calls it
		/// whenever any of the three parts is missing. It zeroes this object's anchored position
		/// and size and reuses existing named children before creating new ones; new endpoint
		/// images are 20×20.
		/// </summary>
		private void Reset ()
		{
			rectTransform.anchoredPosition = new Vector2 (1f, 1f);
			rectTransform.anchoredPosition = Vector2.zero;
			rectTransform.sizeDelta = Vector2.zero;

			//Lineを追加
			var lineObj = this.FindDeep ("Line");
			if (lineObj == null) {
				line = new GameObject ("Line").AddComponent<Line> ();
				line.transform.SetParent (this.transform, false);
			} else {
				line = lineObj.GetComponent<Line> ();
			}

			//StartingPointImageを追加
			var startingPointObj = this.FindDeep ("StartingPointImage");
			if (startingPointObj == null) {
				var obj = new GameObject ("StartingPointImage");
				obj.transform.SetParent (this.transform, false);
				startingPointImage = obj.AddComponent<Image> ();
				startingPointImage.rectTransform.sizeDelta = new Vector2 (20, 20);
			} else {
				startingPointImage = startingPointObj.GetComponent<Image> ();
			}

			//EndPointImageを追加
			var endPointObj = this.FindDeep ("EndPointImage");
			if (endPointObj == null) {
				var obj = new GameObject ("EndPointImage");
				obj.transform.SetParent (this.transform, false);
				endPointImage = obj.AddComponent<Image> ();
				endPointImage.rectTransform.sizeDelta = new Vector2 (20, 20);
			} else {
				endPointImage = endPointObj.GetComponent<Image> ();
			}
		}

		/// <summary>
		/// OnGUI can run several times per frame; each call just reapplies the current endpoint
		/// positions and colour.
		/// </summary>
		void OnGUI ()
		{
			Refresh ();
		}

		void Update ()
		{
			//Attach Target
			if (_targets [0]) {
				// Target positions are converted into this transform's local space so they match
				// the line's localPosition-based endpoints.
				startingPointImage.rectTransform.localPosition = WorldToLocalPosition (_targets [0].transform);
			}
			if (_targets [1]) {
				endPointImage.rectTransform.localPosition = WorldToLocalPosition (_targets [1].transform);
			}
			Refresh ();
		}

		public void SetStartingPointWorldPosition (Vector2 worldPosition)
		{
			// With a target assigned, this endpoint follows it in Update, so a manual position
			// would be overwritten; it is ignored instead.
			if (_targets [0]) {
				return;
			}
			startingPointImage.rectTransform.localPosition = WorldToLocalPosition (worldPosition);
			Refresh ();
		}

		public void SetEndPointWorldPosition (Vector2 worldPosition)
		{
			if (_targets [1]) {
				return;
			}
			endPointImage.rectTransform.localPosition = WorldToLocalPosition (worldPosition);
			Refresh ();
		}


		private void Refresh ()
		{
			if (line == null || startingPointImage == null || endPointImage == null) {
				Reset ();
			}

			startingPointImage.color = this.color;
			endPointImage.color = this.color;
			line.startingPoint = startingPointImage.rectTransform.localPosition;
			line.endPoint = endPointImage.rectTransform.localPosition;
			line.color = this.color;
		}

		private Vector2 WorldToLocalPosition (Transform targetTransform)
		{
			return WorldToLocalPosition (targetTransform.position);
		}

		/// <summary>
		/// The Vector2 becomes a point with z = 0, and the z of the local result is dropped, so
		/// only x and y carry over.
		/// </summary>
		private Vector2 WorldToLocalPosition (Vector2 worldPosition)
		{
			return this.transform.InverseTransformPoint (worldPosition);
		}
	}
}
