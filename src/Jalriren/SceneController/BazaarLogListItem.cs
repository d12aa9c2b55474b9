/*
 * Fills one row of the bazaar transaction log with sale time, count, unit price, a computed total,
 * and the seller and buyer names.
 */
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
  public class BazaarLogListItem : TableViewCell<MarketLogVO>
  {
    [SerializeField] private Text _soldAtText = null;
    [SerializeField] private Text _countText = null;
    [SerializeField] private Text _priceText = null;
    [SerializeField] private Text _totalPriceText = null;
    [SerializeField] private Text _sellerText = null;
    [SerializeField] private Text _buyerText = null;

    public override void UpdateContent(MarketLogVO data) {
      // sold_at is parsed with DateTime.Parse under the current culture and shown in the short "g"
      // pattern; an unparseable string throws FormatException.
      _soldAtText.text = System.DateTime.Parse(data.sold_at).ToString("g");
      _countText.text = data.count.ToString();
      _priceText.text = data.price.ToString("N0");
      // The total is computed here rather than read, e.g. price 1500 × count 3 gives "4,500".
      _totalPriceText.text = (data.price * data.count).ToString("N0");
      _sellerText.text = data.seller_name;
      _buyerText.text = data.buyer_name;
    }
  }
}
