/*
 * A purchase confirmation for a shop pack. Initialize writes the question and the price, widens
 * the window for long names, shows or hides the two point rows and adds one row per pack item.
 * Decide closes the window and runs the purchase callback, while cancel only closes it. Dispose
 * destroys the game object.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;

namespace Scenes.Shared{
	public class PaymentConfirmListItem : MonoBehaviour {
        #pragma warning disable 0649
        [SerializeField] private Text _numText;
        #pragma warning restore 0649

        public void Initialize(ItemVO itemVO) {
            _numText.text = itemVO.master.name + "×" + itemVO.num.ToString();
        }
        public void SetPowerText(int num, bool isOmake) {
            if(isOmake){
                // The isOmake flag selects the bonus variant of the fixed label.
                _numText.text = "神霊石(おまけ)×" + num.ToString();
            }else{
                _numText.text = "神霊石×" + num.ToString();
            }
        }
	}
}

namespace Scenes.Shared{

    public class PaymentPackConfirmWindow : Jalriren.SceneController.DialogBase{
        #pragma warning disable 0649
        [SerializeField] private GameObject _itemListPrefab;
        [SerializeField] private PaymentConfirmListItem _itemListPower;       
        [SerializeField] private PaymentConfirmListItem _itemListPowerOmake;       


        [SerializeField] private Transform _content;
        [SerializeField] private Text _confirmText;

        [SerializeField] private Text _paymentMoneyNumText;
        #pragma warning restore 0649

        private System.Action _callback;

        int DEFAULT_WIDTH = 579;
        int PADDING_WIDTH = 80;

        public void Initialize(PaymentShopVO paymentShopVO, System.Action callback){
            _callback = callback;
            _confirmText.text =  paymentShopVO.name + "を購入しますか？";

            // 決定の文字が大きかったら調整
            if(DEFAULT_WIDTH < _confirmText.preferredWidth + PADDING_WIDTH){
                gameObject.GetRectTransform().sizeDelta = new Vector2(_confirmText.preferredWidth + PADDING_WIDTH, gameObject.GetRectTransform().sizeDelta.y);
            }

            // The "#,0" format groups thousands; for example, 12000 shows as 12,000.
            _paymentMoneyNumText.text = (paymentShopVO.price).ToString("#,0") + "円";
            // Zero points hides the row instead of showing ×0.
            if(paymentShopVO.add_charge_point != 0){
                _itemListPower.SetPowerText(paymentShopVO.add_charge_point, false);
            } else {
                _itemListPower.gameObject.SetActive(false);
            }

            if(paymentShopVO.add_free_point != 0){
                _itemListPowerOmake.SetPowerText(paymentShopVO.add_free_point, true);
            } else {
                _itemListPowerOmake.gameObject.SetActive(false);
            }

            foreach(ItemVO itemVO in paymentShopVO.pack_items){
                PaymentConfirmListItem prefabItem = Instantiate(_itemListPrefab).GetComponent<PaymentConfirmListItem>(); 
                // The row is activated after instantiation, so the template prefab can stay
                // inactive.
                prefabItem.gameObject.SetActive(true);
                prefabItem.transform.SetParent(_content);
                prefabItem.Initialize(itemVO);
            }
            
        }

        public void OnClickDecideButton(){
            Close();
            // The window closes before the purchase callback runs.
            _callback();
        }

        public void OnClickCancelButton(){
            Close();
        }
       
        protected override void Dispose(){
            base.Dispose();
            Destroy(gameObject);
        }

    }

}
