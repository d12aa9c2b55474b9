/*
 * A ScrollRect that hands drags along an axis it cannot scroll to its parent handlers, so it can
 * sit inside another scroller. OnBeginDrag picks the route from the first drag delta, OnDrag and
 * OnEndDrag follow it, and OnEndDrag then clears it. Potential-drag initialisation always goes to
 * both the parents and this rect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace Jalriren.UI{
	public class EventBubblingScrollRect : UnityEngine.UI.ScrollRect
	{
		bool routeToParent = false;

		public override void OnInitializePotentialDrag(PointerEventData eventData)
		{
			transform.DoParentEventSystemHandler<IInitializePotentialDragHandler>(delegate (IInitializePotentialDragHandler parent) { parent.OnInitializePotentialDrag(eventData); });
			base.OnInitializePotentialDrag(eventData);
		}

		public override void OnDrag(PointerEventData eventData)
		{
			if (routeToParent)
				transform.DoParentEventSystemHandler<IDragHandler>(delegate (IDragHandler parent) { parent.OnDrag(eventData); });
			else
				base.OnDrag(eventData);
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			// With horizontal off and a delta of (5, 2), the drag goes to the parent; with equal
			// magnitudes neither branch matches and this rect keeps it.
			if (!horizontal && System.Math.Abs(eventData.delta.x) > System.Math.Abs(eventData.delta.y))
				routeToParent = true;
			else if (!vertical && System.Math.Abs(eventData.delta.x) < System.Math.Abs(eventData.delta.y))
				routeToParent = true;
			else
				routeToParent = false;
			if (routeToParent)
				transform.DoParentEventSystemHandler<IBeginDragHandler>(delegate (IBeginDragHandler parent) { parent.OnBeginDrag(eventData); });
			else
				base.OnBeginDrag(eventData);
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			if (routeToParent)
				transform.DoParentEventSystemHandler<IEndDragHandler>(delegate (IEndDragHandler parent) { parent.OnEndDrag(eventData); });
			else
				base.OnEndDrag(eventData);
			routeToParent = false;
		}
	}
}
