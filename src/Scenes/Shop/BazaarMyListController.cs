/*
 * Lists the player's own listings in the order given by BazaarIndexSortManager. ReLoadList is
 * registered so that a sort change re-sorts the same list and rebuilds the rows. Each row's tap
 * passes its MarketItemVO to onClick.
 */
using Jalriren.VO;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shop
{
  public class BazaarMyListController : MonoBehaviour
  {
    [SerializeField] private Animator _animator = null;
    [SerializeField] private BazaarIndexListScrollView _scrollView = null;
    [SerializeField] private BazaarIndexSortManager _bazaarIndexSortmanager = null;

    public Animator animator {
      get {
        return _animator;
      }
    }

    public void Initialize(List<MarketItemVO> vos, Action<MarketItemVO> onClick) {
      _bazaarIndexSortmanager.Initialize(false, () => ReLoadList(vos, onClick));
      vos = _bazaarIndexSortmanager.GetSortedList(vos);
      _scrollView.Init(CreateBazaarIndexListItemDatas(vos, onClick));
    }

    private void ReLoadList(List<MarketItemVO> vos, Action<MarketItemVO> onClick) {
      vos = _bazaarIndexSortmanager.GetSortedList(vos);
      _scrollView.Init(CreateBazaarIndexListItemDatas(vos, onClick));
    }

    /// <summary>
    /// Unlike the per-item index list, this leaves leastPrice unset and computes no minimum, so an
    /// empty list simply yields no rows.
    /// </summary>
    public List<BazaarIndexListItemData> CreateBazaarIndexListItemDatas(List<MarketItemVO> vos, Action<MarketItemVO> onClick) {
      var datas = new List<BazaarIndexListItemData>();
      foreach (var vo in vos) {
        var data = new BazaarIndexListItemData();
        data.marketItem = vo;
        data.onClick = () => onClick(vo);
        datas.Add(data);
      }
      return datas;
    }
  }
}
