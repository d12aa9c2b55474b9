/*
 * Describes the book scene to the shared scene-controller machinery: its scene name, its header
 * title and subtitle, that a return button is allowed, and how to enter the scene again. Load
 * handles entry. It asks SceneLoader for the scene, and once the controller is handed back it
 * loads the book achievements. After that it shows the book tutorial prompt if that tutorial is
 * not yet unlocked, initializes the BookManager, and finally runs the optional callback.
 */
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using Scenes.Book;
using System;
using UnityEngine;

namespace Jalriren.SceneController
{
    public class BookSceneController : SceneControllerBase
    {
        [SerializeField] private BookManager _bookManager = null;

        /// <summary>
        /// This is the same literal that Load passes to LoadSceneAsync, so the two must stay in
        /// step.
        /// </summary>
        public override string sceneName
        {
            get { return "AchieveBook"; }
        }

        /// <summary>
        /// Each read builds a new delegate. Invoking it re-enters the scene through Load without a
        /// callback.
        /// </summary>
        public override Action returnThisScene
        {
            get
            {
                return new Action(delegate(){
                    Load();
                });
            }
        }

        public override bool ableToReturnButton
        {
            get
            {
                return true;
            }
        }

        public override string headerTitle
        {
            get
            {
                return "図鑑";
            }
        }

        public override string headerSubTitle
        {
            get
            {
                return "Directory";
            }
        }

        /// <summary>
        /// The first callback given to LoadSceneAsync is empty, and all setup happens in the second
        /// one. That setup relies on the controller being a BookSceneController, because it is cast
        /// with as and used directly.
        /// </summary>
        public static void Load(Action callback = null)
        {
            SceneLoader.Instance.LoadSceneAsync("AchieveBook",
            (SceneControllerBase controller) => { },
            (SceneControllerBase controller) =>
            {
                // BookManager.Initialize runs only after LoadBookAchievements reports completion,
                // and only after the tutorial check has run, so it reads the list after the load
                // finishes. The caller's callback comes last, once the manager is set up.
                App.proxy.achievementProxy.LoadBookAchievements(() =>
                {
                    (controller as BookSceneController).CheckAndPlayTutorial();
                    (controller as BookSceneController)._bookManager.Initialize();
                    if (callback != null)
                    {
                        callback();
                    }
                });
            });
        }

        private void CheckAndPlayTutorial()
        {
            // The tutorial kind enum is cast to int because that is the form IsUnlockTutorial
            // takes.
            if (!App.core.playerVO.IsUnlockTutorial((int)TutorialDatas.KIND.BOOK))
            {
                var dialog = GameObject.Instantiate(DialogManager.navigationMessageDialogPrefab).GetComponent<NavigationMessageDialog>();
                // Only the first navigation text for the book kind is shown. The tutorial itself
                // opens when the dialog's action fires.
                dialog.Initialize(TutorialDatas.naviTextList[TutorialDatas.KIND.BOOK][0], () => App.proxy.tutorialProxy.Show((int)TutorialDatas.KIND.BOOK));
                DialogManager.Open(dialog);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
