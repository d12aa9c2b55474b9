/*
 * Displays the selected unit's level, power, affection gauge and bookmark state in the unit menu,
 * and toggles the favorite flag. Set stores the unit that the bookmark button acts on, so it must
 * be called before OnClickBookMarkButton. Initialize supplies an optional callback that runs after
 * each favorite change.
 */
using UnityEngine;
using Jalriren.SceneController;
using Scenes.Shared;
using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.Unit
{
  //
  // ユニットメニューのユニット情報
  //
  public class MenuUnitInfo : MonoBehaviour
  {
    Jalriren.VO.UnitVO _unitVO;

    System.Action _onUpdateUnitParameter;

    [SerializeField] UnitInfo _unitInfo;
    [SerializeField] ImageNum _levelNum;
    [SerializeField] ImageNum _powerNum;
    [SerializeField] LoveLevelGauge _loveLevelGauge;
    [SerializeField] UnityEngine.UI.Image _bookmarkImage;

    public LoveLevelGauge loveLevelGauge { get { return _loveLevelGauge; } }

    public void Initialize(System.Action onUpdateUnitParameter)
    {
      _onUpdateUnitParameter = onUpdateUnitParameter;
    }

    public void Set(Jalriren.VO.UnitVO unitVO)
    {
      _unitVO = unitVO;
      _unitInfo.Set(unitVO.unitMaster);
      _powerNum.CreateNum(unitVO.power);
      _levelNum.CreateNum(unitVO.job_level);
      // The level is tinted yellow only when job_level equals max_level; otherwise it is white.
      _levelNum.SetColor(unitVO.job_level != unitVO.max_level ? Color.white : new Color(252f / 255f, 225f / 255f, 78f / 255f));

      _loveLevelGauge.Set(unitVO);

      UpdateBookMarkImage();
    }

    public void OnClickBookMarkButton()
    {
      // This runs inside the proxy's success callback. It notifies the owner first, then redraws
      // the bookmark from the VO's current favorited value.
      System.Action apiCallack = () =>
      {
        if (_onUpdateUnitParameter != null)
        {
          _onUpdateUnitParameter();
        }

        UpdateBookMarkImage();
      };

      // The current favorited value chooses between removing and setting the favorite.
      if (_unitVO.favorited)
      {
        App.proxy.unitProxy.SetUnFavorite(_unitVO,
            () =>
            {
              apiCallack();
              ShortMessage.Show("お気に入りを解除しました");
            }
            );
      }
      else
      {
        App.proxy.unitProxy.SetFavorite(_unitVO,
            () =>
            {
              apiCallack();
              ShortMessage.Show("お気に入りを設定しました");
            }
            );
      }
    }

    void UpdateBookMarkImage()
    {
      // A non-favorited unit gets an opaque gray tint with each channel at 100/255.
      _bookmarkImage.color = _unitVO.favorited ? Color.white : new Color(100f / 255f, 100f / 255f, 100f / 255f, 1f);
    }
  }
}
