/*
 * Shows or hides a list item's content by toggling every direct child and its own Image together,
 * remembering the state and calling a hook that subclasses override whenever content is shown
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI.ListItem
{
    public class ListItemBase : MonoBehaviour
    {
        private bool _isChildrenActive = true;
        public bool isChildrenActive { get { return _isChildrenActive; } }

        public void SetChildrenActive(bool active)
        {
            foreach (Transform transform in gameObject.transform)
            {
                transform.gameObject.SetActive(active);
            }
            // Requires an Image on this object; without one GetComponent returns null and this
            // line throws.
            GetComponent<Image>().enabled = active;
            _isChildrenActive = active;
            // The hook runs only on activation, never when hiding.
            if (_isChildrenActive) OnChildrenActiveTrue();
        }

        protected virtual void OnChildrenActiveTrue()
        {
        }
    }
}
