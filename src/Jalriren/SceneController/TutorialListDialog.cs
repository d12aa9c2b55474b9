/*
 * Lists the tutorials attached to a scene, with a button for each unlocked one, and replays a
 * tutorial when its button is clicked. Build instantiates the dialog prefab held by DialogManager
 * and initializes it in one step.
 */
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    public class TutorialListDialog : DialogBase
    {
        [SerializeField] private GameObject _listItemPrefab = null;

        public static TutorialListDialog Build(string sceneName, System.Action onClose = null)
        {
            var dialog = Instantiate(DialogManager.tutorialListDialogPrefab).GetComponent<TutorialListDialog>();
            dialog.Initialize(sceneName, onClose);
            return dialog;
        }

        public void Initialize(string sceneName, System.Action onClose = null)
        {
            // onClose is stored as the dialog's before-close callback, even when it is null.
            onBeforeClose = onClose;
            // A scene with no entry leaves the list as it was.
            if (TutorialDatas.sceneNameToTutorialKind.ContainsKey(sceneName))
            {
                var kindList = TutorialDatas.sceneNameToTutorialKind[sceneName];
                // Before the rebuild, children under the template's parent are cleared, with the
                // template's name passed to the clearing call.
                _listItemPrefab.transform.parent.DestroyAllChild(_listItemPrefab.name);
                foreach (var kind in kindList)
                {
                    if (!App.core.playerVO.IsUnlockTutorial((int)kind)) continue;

                    var kind2 = kind;
                    // Clones the template under its own parent and activates the copy.
                    var item = Instantiate(_listItemPrefab, _listItemPrefab.transform.parent).GetComponent<Button>();
                    item.gameObject.SetActive(true);
                    item.onClick.AddListener(() => { OnClickTutorialiListButton(kind); });
                    item.gameObject.FindDeep("Text", false).GetComponent<Text>().text = TutorialDatas.kindToTitle[kind2];
                }
            }
        }

        private void OnClickTutorialiListButton(TutorialDatas.KIND kind)
        {
            // The first callback hides DialogManager's child objects and the second shows them
            // again.
            TutorialPlayer.instance.Play(kind, false, () =>
            {
                DialogManager.SetChildObjectsActive(false);
            }, () =>
            {
                DialogManager.SetChildObjectsActive(true);
            });
        }
    }

}
