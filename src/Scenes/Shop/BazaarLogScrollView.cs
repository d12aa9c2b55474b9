/*
 * Table view for bazaar log entries in which every cell has the same serialized width and height,
 * whatever its index.
 */
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.VO;
using System.Collections.Generic;
using UnityEngine;

namespace Scenes.Shop
{
  public class BazaarLogScrollView : TableViewController<MarketLogVO>
  {
    [SerializeField] private float _cellWidthAtIndex = 874.8f;
    [SerializeField] private float _cellHeightAtIndex = 57.61f;

    /// <summary>
    /// Replaces the whole table data and redraws it; fixPos defaults to true and is passed straight
    /// to UpdateContents.
    /// </summary>
    public void Init(List<MarketLogVO> vos, bool fixPos = true) {
      tableData = vos;
      UpdateContents(fixPos);
    }

    protected override float CellWidthAtIndex(int index) {
      return _cellWidthAtIndex;
    }

    protected override float CellHeightAtIndex(int index) {
      return _cellHeightAtIndex;
    }
  }
}
