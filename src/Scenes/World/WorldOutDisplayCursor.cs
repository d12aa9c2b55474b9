/*
 * Keeps one cursor for each world area symbol and shows it only while that symbol has mention
 * icons and lies outside the camera view. The cursor holds copies of those icons and is pinned
 * inside the screen edge. Initialize builds the cursors, UpdateCursorIcon refreshes one cursor's
 * copies, Update repositions or hides every cursor each frame, and Show and Hide toggle the cursor
 * parent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scenes.World {
    public class WorldOutDisplayCursor : MonoBehaviour {
        [SerializeField] private Transform _cursourParent;
        [SerializeField] private GameObject _cursorRootGO;
        [SerializeField] private RectTransform _mapRt;
        private Dictionary<WorldAreaSymbol, GameObject> _cursorDic = new Dictionary<WorldAreaSymbol, GameObject>();

        public void Initialize(List<WorldAreaSymbol> symbols)
        {
            foreach (var symbol in symbols)
            {
                var cursor = Instantiate(_cursorRootGO, _cursourParent);
                // Dictionary.Add throws on a repeated key, so each symbol may be passed in only
                // once across calls.
                _cursorDic.Add(symbol, cursor);

                UpdateCursorIcon(symbol);
            }
        }

        public void UpdateCursorIcon(WorldAreaSymbol symbol)
        {
            var iconGoList = symbol.GetMentionIconGOList();
            // Old copies are destroyed first so repeated calls don't stack icons. Each new copy is
            // centred and stripped of its children, so all icons sit at the cursor's centre.
            _cursorDic[symbol].transform.DestroyAllChild();

            if (iconGoList.Count > 0)
            {
                foreach (var mentionIconGO in iconGoList)
                {
                    var icon = Instantiate(mentionIconGO, _cursorDic[symbol].transform).GetRectTransform();
                    icon.GetRectTransform().pivot = new Vector2(0.5f, 0.5f);
                    icon.DestroyAllChild();

                    icon.anchoredPosition = Vector2.zero;

                }
                _cursorDic[symbol].SetActive(true);
            }
            else
            {
                _cursorDic[symbol].SetActive(false);
            }
        }

        // Update is called once per frame
        private void Update()
        {
            foreach (KeyValuePair<WorldAreaSymbol, GameObject> pair in _cursorDic)
            {
                if (pair.Key.GetMentionIconGOList().Count > 0)
                {
                    Vector3 pos = Camera.main.WorldToViewportPoint(pair.Key.gameObject.GetRectTransform().position);
                    // Viewport coordinates run from 0 to 1 inside the camera view. A symbol inside
                    // that range needs no cursor, so its cursor is hidden.
                    bool isCorrect = 1 >= pos.x && pos.x >= 0 && 1 >= pos.y && pos.y >= 0;
                    if (!isCorrect)
                    {
                        // The off-screen position is clamped into the view, x to 0.05–0.95 and y
                        // to 0.15–0.8, with z set to 0; for example, (1.3, -0.2) becomes (0.95,
                        // 0.15).
                        pos = Camera.main.ViewportToWorldPoint(new Vector3(Mathf.Clamp(pos.x, 0.05f, 0.95f), Mathf.Clamp(pos.y, 0.15f, 0.8f)));
                        pair.Value.GetRectTransform().position = pos;
                        // Scale is 0.7 divided by the map's x scale; a map at scale 0.5 gives the
                        // cursor a scale of 1.4.
                        pair.Value.GetRectTransform().localScale = Vector3.one * 0.7f / _mapRt.localScale.x;
                        pair.Value.SetActive(true);
                    }
                    else
                    {
                        pair.Value.SetActive(false);
                    }
                }
                else
                {
                    pair.Value.SetActive(false);
                }
            }
        }

        public void Show()
        {
            _cursourParent.gameObject.SetActive(true);
        }

        public void Hide()
        {
            _cursourParent.gameObject.SetActive(false);
        }
    }
}
