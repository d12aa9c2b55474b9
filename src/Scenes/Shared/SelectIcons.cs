/*
 * Keeps an index-to-icon map of clones made from a template child and highlights the selected one
 * by toggling its "Enable" descendant. Initialize destroys every child except the template and
 * resets the selection to -1, which means nothing is selected. AddSelectIcon registers each index,
 * and SetSelect moves the highlight between them.
 */
using Jalriren.VO;
using System.Collections.Generic;
using UnityEngine;
using Jalriren.Core;
namespace Scenes.Shared
{
    public class SelectIcons : MonoBehaviour
    {
        [SerializeField]
        GameObject _select;

        int _currentSelect;

        Dictionary<int, GameObject> _icons = new Dictionary<int, GameObject>();

        public void Initialize()
        {
            Clear();

            _icons.Clear();
            _currentSelect = -1;
        }

        public void AddSelectIcon(int index)
        {
            var go = GameObject.Instantiate(_select, this.transform, false);
            go.SetActive(true);
            // Dictionary.Add throws on an index that is already registered, so Initialize has to
            // run before indices are reused.
            _icons.Add(index, go);
        }

        public void SetSelect(int index)
        {
            // Selecting the current index does nothing. Otherwise the old highlight is turned off
            // before the new one is turned on.
            if (_currentSelect == index)
            {
                return;
            }

            ToggleSelect(_currentSelect, false);
            ToggleSelect(index, true);
            _currentSelect = index;
        }

        void ToggleSelect(int index, bool enable)
        {
            if (index == -1)
            {
                return;
            }

            // The index has to be registered, or the dictionary indexer throws.
            var enable1 = _icons[index].FindDeep("Enable", true);
            enable1.SetActive(enable);
           

        }

        void Clear()
        {
            foreach (Transform child in this.transform)
            {
                // The template stays so it can be cloned again.
                if (child == _select.transform)
                {
                    continue;
                }

                Destroy(child.gameObject);
            }
        }
    }
}
