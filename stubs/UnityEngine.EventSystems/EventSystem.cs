// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the scene's event system, reached
// through EventSystem.current (the first enabled one), with its drag threshold, and RaycastAll,
// which finds the UI graphics under a screen point.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();

		public static EventSystem current {
			get { return systems.Count > 0 ? systems[0] : null; }
		}

		/// How far (in pixels) a pointer moves before a press becomes a drag.
		public int pixelDragThreshold { get; set; } = 10;

		protected override void OnEnable() {
			base.OnEnable();
			systems.Add(this);
		}
		protected override void OnDisable() {
			systems.Remove(this);
			base.OnDisable();
		}

		/// Fills the list with the live raycast-target graphics whose rectangle holds the
		/// pointer's position, the one drawn on top (last in the hierarchy) first.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) {
			raycastResults.Clear();
			var hits = new List<Graphic>();
			foreach (var go in EngineLoop.LiveObjects()) {
				if (go.transform.parent != null || !go.activeInHierarchy) continue;
				foreach (var g in go.GetComponentsInChildren<Graphic>())
					if (g.raycastTarget && g.isActiveAndEnabled && g.Contains(eventData.position)) hits.Add(g);
			}
			for (int i = hits.Count - 1; i >= 0; i--)
				raycastResults.Add(new RaycastResult { gameObject = hits[i].gameObject });
		}
	}
}
