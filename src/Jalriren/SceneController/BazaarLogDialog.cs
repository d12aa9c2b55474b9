/*
 * Opens the bazaar transaction log by handing the MarketLogVO list straight to its scroll view.
 */
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.Shop;
using System.Collections.Generic;
using UnityEngine;

namespace Jalriren.SceneController
{
	public class BazaarLogDialog : DialogBase
	{
    [SerializeField] BazaarLogScrollView _scrollView = null;

    public void Initialize(List<MarketLogVO> list) {
      _scrollView.Init(list);
    }
  }
}
