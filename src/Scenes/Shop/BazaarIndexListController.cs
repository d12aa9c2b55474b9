/*
 * Shows every listing of one item, cheapest first, and flags the cheapest. Each row's tap passes
 * its MarketItemVO to onClick. The sort manager is given ReLoadList, which rebuilds the rows from
 * the same list, again in price order.
 */
using Jalriren.VO;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shop
{
  public class BazaarIndexListController : MonoBehaviour
  {
    [SerializeField] private Animator _animator = null;
    [SerializeField] private BazaarIndexListScrollView _scrollView = null;
    [SerializeField] private Text _itemNameText = null;
    [SerializeField] private BazaarIndexSortManager _bazaarIndexSortmanager = null;

    public Animator animator {
      get {
        return _animator;
      }
    }

    public void Initialize(string itemName, List<MarketItemVO> vos, Action<MarketItemVO> onClick) {
      _bazaarIndexSortmanager.Initialize(false, () => ReLoadList(vos, onClick));
      _itemNameText.text = itemName;
      vos = vos.OrderBy(a => a.price).ToList();
      _scrollView.Init(CreateBazaarIndexListItemDatas(vos, onClick));
    }

    private void ReLoadList(List<MarketItemVO> vos, Action<MarketItemVO> onClick) {
      vos = vos.OrderBy(a => a.price).ToList();
      _scrollView.Init(CreateBazaarIndexListItemDatas(vos, onClick));
    }

    public List<BazaarIndexListItemData> CreateBazaarIndexListItemDatas(List<MarketItemVO> vos, Action<MarketItemVO> onClick) {
      var datas = new List<BazaarIndexListItemData>();
      // Every listing equal to the minimum is flagged, so prices 100, 100, 150 mark the first two.
      // Enumerable.Min throws on an empty list of a non-nullable type, so vos should hold at least
      // one listing.
      var minPrice = vos.Min(a => a.price);
      foreach (var vo in vos) {
        var data = new BazaarIndexListItemData();
        data.marketItem = vo;
        data.leastPrice = vo.price == minPrice;
        data.onClick = () => onClick(vo);
        datas.Add(data);
      }
      return datas;
    }
  }
}
