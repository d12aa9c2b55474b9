/*
 * Fills and shows a detail panel for one enemy: its name, its description, and a chip model loaded
 * from an asset bundle. SetData activates the panel and replaces any earlier content. The arrow
 * buttons hand a step value to the cursor callback set by SetEvent; in BookManager that callback
 * moves the enemy list cursor and calls SetData again. Closing cancels any pending load, clears
 * the chips and hides the panel.
 */
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Book
{
    public class BookEnemyDetailInfo : MonoBehaviour
    {
        [SerializeField] private Text _enemyNameText = null;
        [SerializeField] private Transform _enemyChipParent = null;
        [SerializeField] private Text _enemyFlavorText = null;

        /// <summary>
        /// This holds the subscription for the chip load in progress, so it can be cancelled when
        /// the panel changes or closes.
        /// </summary>
        private IDisposable _loadSub = null;
        private Action<int> _onClickCursor = null;

        public void SetEvent(Action<int> onClickCursor)
        {
            _onClickCursor = onClickCursor;
        }

        public void SetData(string enemyCode)
        {
            gameObject.SetActive(true);
            // The old chips are removed first so that only the new enemy's chip stays under the
            // parent.
            foreach (Transform child in _enemyChipParent)
                Destroy(child.gameObject);

            EnemyUnitMasterVO myData = MasterVO.Instance.EnemyUnitMasterDic[enemyCode];
            _enemyNameText.text = myData.name;
            _enemyFlavorText.text = myData.description;
            // Disposes the earlier load before replacing _loadSub, so a load still pending from a
            // previous SetData cannot add its chip.
            this.DisposeLoadCallBack();
            // When the load completes, the callback creates the chip under _enemyChipParent with
            // the "wait" argument and puts it in the "GlobalMenu" sorting group at order 2.
            _loadSub = SceneLoader.Instance.LoadAssetBundleAsync(myData.chip_path, (asset) =>
            {
                ChipController chict = ChipController.Create(asset as GameObject, _enemyChipParent, 1.0f, false, "wait");
                chict.SetSortingGroup("GlobalMenu", 2);
            });
        }

        private void DisposeLoadCallBack()
        {
            if (_loadSub != null)
            {
                _loadSub.Dispose();
                _loadSub = null;
            }
        }

        public void OnClickArrowButton(int num)
        {
            // SetEvent must have run before an arrow is clicked, because the delegate is called
            // without a null check.
            _onClickCursor(num);
        }

        public void OnClickCloseButton()
        {
            // The pending load is disposed before the children are destroyed, so a load that
            // finishes later cannot add a chip to a panel that has just been cleared.
            this.DisposeLoadCallBack();
            foreach (Transform child in _enemyChipParent)
                Destroy(child.gameObject);
            gameObject.SetActive(false);
        }
    }
}
