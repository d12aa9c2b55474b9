/*
 * Shows a drop-down list of buttons for the player's other gardens, sliding it open or shut with a
 * 0.1-second tween. Initialize binds two ReactiveProperty values to the list's Y position and item
 * spacing. Open builds the items and tweens both values to the open pose. Close tweens them back,
 * then hides the object and destroys the items. The shared _flow field blocks a second animation
 * while one is running.
 */
using System;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using UniRx;
using DG.Tweening;
using Jalriren.SceneController;
using UnityEngine.UI;

namespace Scenes.Garden.GardenList
{
    public class GardenList : MonoBehaviour
    {
        [SerializeField] private GameObject _roomListItemPrefab;
        [SerializeField] private RectTransform _roomListParent;
        [SerializeField] private VerticalLayoutGroup _roomListVertical;
        /// <summary>
        /// Closed pose is Y 8 with spacing -85, so the items overlap and stack; the open pose
        /// lowers the list to Y -90 with no overlap.
        /// </summary>
        private static float CLOSE_LIST_Y = 8;
        private static float CLOSE_LIST_SPACE = -85;
        private static float OPEN_LIST_Y = -90;
        private static float OPEN_LIST_SPACE = 0f;

        private GardenVO _gardenVO;

        /// <summary>
        /// Tween targets: Go animates their Value property, and the subscriptions in Initialize
        /// copy each new value onto the RectTransform and layout group.
        /// </summary>
        private ReactiveProperty<float> ListY = new ReactiveProperty<float>(CLOSE_LIST_Y);
        private ReactiveProperty<float> Space = new ReactiveProperty<float>(CLOSE_LIST_SPACE);

        /// <summary>
        /// Non-null only while an open or close animation runs; Open and Close return early then,
        /// so a second click within the 0.1 s is ignored.
        /// </summary>
        private GoTweenFlow _flow;

        /// <summary>
        /// Follows the GameObject's active flag, so it turns true at the start of Open but stays
        /// true until Close's animation finishes.
        /// </summary>
        public bool isOpen
        {
            get
            {
                return gameObject.activeSelf;
            }
        }

        public void Initialize(GardenVO gardenVO)
        {
            _gardenVO = gardenVO;

            // ReactiveProperty sends its current value on subscribe, so the list snaps to the
            // closed pose here; Initialize must run before Open or Close for the tweens to show.
            ListY.Subscribe(a =>
            {
                _roomListParent.anchoredPosition = new Vector2(_roomListParent.anchoredPosition.x, a);
            });

            Space.Subscribe(a =>
            {
                _roomListVertical.spacing = a;
            });
        }


        public void Open()
        {
            if (_flow != null)
            {
                return;
            }

            CreateGardenList();
            gameObject.SetActive(true);

            _flow = new GoTweenFlow();

            var config = new GoTweenConfig();
            config.floatProp("Value", OPEN_LIST_Y);
            var tween = Go.to(ListY, 0.1f, config);
            var config2 = new GoTweenConfig();
            config2.floatProp("Value", OPEN_LIST_SPACE);
            var tween2 = Go.to(Space, 0.1f, config2);

            // Both tweens are inserted at time 0, so position and spacing change together.
            _flow.insert(0, tween);
            _flow.insert(0, tween2);
            _flow.setOnCompleteHandler(t =>
            {

                DisposeTween();
            });
            _flow.play();
        }

        void CreateGardenList()
        {
            //別の農園へのボタンを作成する
            foreach (GardenVO vo in App.core.gardenVOs)
            {
                // Skips the garden currently shown, so with three gardens two buttons are made.
                if (vo.garden_code == _gardenVO.garden_code) continue;

                GameObject item = Instantiate(_roomListItemPrefab, _roomListParent);
                GardenListItem gardenItem = item.GetComponent<GardenListItem>();

                gardenItem.Initialize(vo);
            }
        }

        void ClearGardenList()
        {
            foreach (Transform t in _roomListParent)
            {
                // Instantiate names each copy with a "(Clone)" suffix, so spawned items are
                // destroyed while a child named exactly like the prefab is kept.
                if (t.gameObject.name == _roomListItemPrefab.name) continue;
                Destroy(t.gameObject);
            }
        }

        public void Close()
        {
            if (_flow != null)
            {
                return;
            }

            _flow = new GoTweenFlow();

            var config = new GoTweenConfig();
            config.floatProp("Value", CLOSE_LIST_Y);
            var tween = Go.to(ListY, 0.1f, config);
            var config2 = new GoTweenConfig();
            config2.floatProp("Value", CLOSE_LIST_SPACE);
            var tween2 = Go.to(Space, 0.1f, config2);

            _flow.insert(0, tween);
            _flow.insert(0, tween2);
            // Hiding and clearing wait for the animation to end so the items stay visible while
            // they slide shut; the next Open builds them again.
            _flow.setOnCompleteHandler(t =>
            {
                gameObject.SetActive(false);
                ClearGardenList();

                DisposeTween();
            });
            _flow.play();
        }

        void DisposeTween()
        {
            if (_flow != null)
            {
                _flow.destroy();
                _flow = null;
            }
        }
    }
}
