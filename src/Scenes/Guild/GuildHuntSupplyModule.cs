/*
 * Drives the guild hunt panel, where the player picks how many of the hunt's required item to
 * send. InitializeSupplyModule stores the hunting data and a status callback, shows either the
 * cool-time view or the amount-selection view, and rebuilds the drop-area list. While cool time is
 * active, Update recalculates the countdown every frame and switches to the selection view once
 * the countdown runs out. _sendNum, _haveNum and _remainNum are shared by the increase, decrease
 * and supply checks, so those checks read whatever UpdateSupplyData or SetCoolTimeInfo last
 * stored. Pressing supply sends the chosen amount through the hunting proxy; on reply it lowers
 * the local item count and passes the new data and the earlier status to the callback.
 */
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Guild
{
    public class GuildHuntSupplyModule : MonoBehaviour
    {
        #region serialize field

        // 討伐物情報
        [SerializeField] Text _supplyTitle;

        // 必要な枚数
        [SerializeField] GameObject _itemAmountInfoGO;
        [SerializeField] Text _requiredItemAmountText;
        [SerializeField] Image _requiredItemAmountGauge;

        // 送る枚数
        [SerializeField] GameObject _supplyInfoGO;
        [SerializeField] Text _selectedAmountText;
        [SerializeField] Text _possessionText;
        [SerializeField] Jalriren.UI.ShadingButton _decreaseButton;
        [SerializeField] Jalriren.UI.ShadingButton _increaseButton;

        // クールタイム
        [SerializeField] GameObject _coolTimeInfoGO;
        [SerializeField] Text _coolTimeText;

        // 寄付ボタン
        [SerializeField] Jalriren.UI.ShadingButton _supplyButton;

        // ドロップエリアリスト
        [SerializeField] private GameObject _dropAreaListGO;
        [SerializeField] private GameObject _dropAreaListItemPrefab;

        #endregion

        #region private field

        /// <summary>
        /// Current hunting data; it is null until InitializeSupplyModule runs, which Update checks,
        /// and it is replaced with the server's reply after a successful supply.
        /// </summary>
        private HuntingVO _huntingVO;
        private List<HuntDropAreaListItem> _dropAreaListItemList;
        private Action<HuntingVO, HuntingVO.STATUS> _changeStateCallback;

        /// <summary>
        /// _sendNum is the amount chosen to send, _haveNum the player's stock of the required item,
        /// and _remainNum how many the hunt still needs; every button check compares these three.
        /// </summary>
        private int _sendNum;
        private int _haveNum;
        private int _remainNum;
        /// <summary>
        /// Update refreshes the countdown only while this is set, and UpdateCoolTime clears it when
        /// the time runs out.
        /// </summary>
        private bool _isCoolTime;

        #endregion

        #region public method

        public void InitializeSupplyModule(HuntingVO huntingVO, Action<HuntingVO, HuntingVO.STATUS> changeStateCallback)
        {
            _huntingVO = huntingVO;
            _changeStateCallback = changeStateCallback;
            _isCoolTime = _huntingVO.inCoolTime;

            var itemMasterVO = _huntingVO.masterVO.required_item_master;
            _supplyTitle.text = itemMasterVO.name + "集め";

            // The list is created once and reused, so a repeated initialize destroys the earlier
            // rows in ClearListItems instead of losing track of them.
            if (_dropAreaListItemList == null) _dropAreaListItemList = new List<HuntDropAreaListItem>();

			if (_isCoolTime)
            {
                SetCoolTimeInfo(huntingVO);
            }
            else
            {
                SetSupplyInfo();
            }

            CreateDropAreaList();
        }

        void SetSupplyInfo()
        {
            _itemAmountInfoGO.SetActive(true);
            _supplyInfoGO.SetActive(true);
            _coolTimeInfoGO.SetActive(false);
            _supplyButton.interactable = true;

            // isFirst forces the send amount to be reset to the largest value currently allowed.
            UpdateSupplyData(_huntingVO, true);
        }

        void SetCoolTimeInfo(HuntingVO huntingVO)
        {
            _itemAmountInfoGO.SetActive(false);
            _supplyInfoGO.SetActive(false);
            _coolTimeInfoGO.SetActive(true);
            _supplyButton.interactable = false;

            var itemMasterVO = huntingVO.masterVO.required_item_master;
            // Only the possession count is refreshed in cool time; the send amount is left as it
            // was.
            _haveNum = itemMasterVO.have_num;
            _possessionText.text = Utils.ConvertIntegerToCommaString(_haveNum);

            UpdateCoolTime();
        }

		// 画面上の数値だけ更新する
		public void UpdateSupplyData(HuntingVO huntingVO, bool isFirst = false)
		{
            var itemMasterVO = huntingVO.masterVO.required_item_master;
            // The gauge fills to the share already collected, e.g. 30 collected of 120 required
            // gives 0.25.
            _requiredItemAmountGauge.fillAmount = (float)huntingVO.item_num / (float)huntingVO.masterVO.required_item_num;
            _haveNum = itemMasterVO.have_num;
            // With 120 required and 30 collected, 90 remain.
            _remainNum = huntingVO.masterVO.required_item_num - huntingVO.item_num;
            _requiredItemAmountText.text = $"残り{_remainNum}枚 / 必要数{huntingVO.masterVO.required_item_num}枚";

            // On first display, or when the remaining need has dropped below the chosen amount,
            // the amount is reset to the smaller of stock and need: with 50 held and 90 remaining
            // it becomes 50.
            if (isFirst || _remainNum < _sendNum)
            {
                var num = _haveNum < _remainNum ? _haveNum : _remainNum;
                UpdateData(num);
            }
            _possessionText.text = Utils.ConvertIntegerToCommaString(_haveNum);
		}

        // 送るアイテムの数を更新する(寄付した後)
		public void UpdateSupplyNum(int itemNum)
		{
            // Writes the new collected total into the held data, so the gauge and remaining count
            // are recomputed from it.
            _huntingVO.item_num = itemNum;
            UpdateSupplyData(_huntingVO, false);
		}

		// ドロップリストを作成
        private void CreateDropAreaList()
        {
            ClearListItems();

            // エリア
            foreach (var areaCode in _huntingVO.masterVO.area_codes)
            {
                var listItem = Instantiate(_dropAreaListItemPrefab).GetComponent<HuntDropAreaListItem>();
                // worldPositionStays is false, so rows take the list's layout instead of keeping
                // the prefab's world position.
                listItem.transform.SetParent(_dropAreaListGO.transform, false);
                _dropAreaListItemList.Add(listItem);
            }

            // レイド
            var now = App.Now;
            foreach (var raidCode in _huntingVO.masterVO.raid_codes)
            {
                var raidMasterVO = MasterVO.Instance.RaidMasterDic[raidCode];
                // Both ends are inclusive: a raid that starts or ends exactly now is still listed.
                if (now < raidMasterVO.beginningAt || raidMasterVO.endAt < now)
                    continue;

                var listItem = Instantiate(_dropAreaListItemPrefab).GetComponent<HuntDropAreaListItem>();
                listItem.transform.SetParent(_dropAreaListGO.transform, false);

                _dropAreaListItemList.Add(listItem);
            }
        }


        // 送る数を更新
        private void UpdateData(int toNum)
        {
            // All three buttons are re-evaluated after each change made here, so their
            // interactable state follows _sendNum.
            _sendNum = toNum;
            _selectedAmountText.text = $"{_sendNum}枚";

            _increaseButton.interactable = AbleToIncrease();
            _decreaseButton.interactable = AbleToDecrease();

			_supplyButton.interactable = AbleToSupply();
        }

        public void OnClickDecrease()
        {
            // The guard repeats the button check, so a click that arrives while the button is
            // disabled cannot move the amount out of range.
            if (!AbleToDecrease())
            {
                return;
            }
            UpdateData(_sendNum - 1);
        }

        public void OnClickIncrease()
        {
            if (!AbleToIncrease())
            {
                return;
            }
            UpdateData(_sendNum + 1);
        }

        /// <summary>
        /// Increase is allowed only while the amount is below both the stock and the remaining
        /// need; with 50 held and 90 remaining, the cap is 50.
        /// </summary>
        private bool AbleToIncrease()
        {
            if (_haveNum <= _sendNum ||
                _remainNum <= _sendNum)
            {
                return false;
            }
            return true;
        }

        private bool AbleToDecrease()
        {
            if (0 >= _sendNum)
            {
                return false;
            }
            return true;
        }

        public void Update()
        {
            if (_huntingVO == null || !_isCoolTime)
            {
                return;
            }

            UpdateCoolTime();
        }

        private void UpdateCoolTime()
        {
            // Remaining cool time, as a TimeSpan from now until next_huntable_at.
            var time =  _huntingVO.next_huntable_at - App.Now;

            // Under an hour, minutes and seconds are shown; otherwise hours and minutes. For
            // example, 0:04:07 shows 4分07秒 and 1:05:30 shows 1時間05分.
            if(time.Hours == 0)
            {
                _coolTimeText.text = string.Format("{0:D1}分{1:D2}秒", time.Minutes, time.Seconds);
            }
            else
            {
                _coolTimeText.text = string.Format("{0:D1}時間{1:D2}分", time.Hours, time.Minutes);
            }

            // Once the target time is reached, the module leaves cool time and shows the selection
            // view, which also resets the send amount.
            if (time.TotalSeconds <= 0)
            {
                _isCoolTime = false;
                SetSupplyInfo();
            }
        }

        // ヘルプボタン
        public void OnClickHelpButton()
        {
            App.webView.Show(ServerConfig.Instance.siteHost + "/help/show_010", "ヘルプ");
        }

		#endregion

		#region private method

		/// <summary>
		/// Supply needs a nonzero amount that the player actually holds.
		/// </summary>
		private bool AbleToSupply()
        {
            if(_sendNum == 0 || _sendNum > _haveNum)
            {
                return false;
            }
            return true;
        }

        // 寄付
        public void OnCluckSupplyButton()
        {
            if(!AbleToSupply())
            {
                return;
            }

            // The handler runs when the server replies: it reduces the local item count by
            // _sendNum, keeps the status from before the reply, and replaces the stored hunting
            // data before calling the callback.
            App.proxy.huntingProxy.Supply(_sendNum, (huntingVO) =>
            {
                var itemVO = App.core.items.FirstOrDefault(a => a.item_code == _huntingVO.masterVO.required_item_code);
                itemVO.num -= _sendNum;

                // Captured before the replacement, so the callback receives both the old status
                // and the new data.
                var beforeStatus = _huntingVO.status;

                _huntingVO = huntingVO;

                if(_changeStateCallback != null)
                {
                    _changeStateCallback(huntingVO, (HuntingVO.STATUS)beforeStatus);
                }
            });
        }

        // リストアイテムクリア
        private void ClearListItems()
        {
            foreach (var item in _dropAreaListItemList)
            {
                Destroy(item.gameObject);
            }

            // Destroy only schedules the objects for removal, so the list is emptied here so that
            // no stale references remain.
            _dropAreaListItemList.Clear();
        }

		#endregion
	}
}
