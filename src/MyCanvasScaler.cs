/*
 * Adapts a canvas scaler to devices whose safe area is offset from the screen origin. Start shifts
 * _panel, sizes the Top and Bottom bars under the CullingLayer child, and scales the reference
 * resolution by screen height over safe-area height. Without an offset, it restores the base
 * layout.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 基準解像度幅によるセーフエリア調整
/// </summary>
public class MyCanvasScaler: CanvasScaler
{

	[SerializeField]
	private RectTransform _panel;

	GameObject _cullingLayer;
	GameObject _top;
	GameObject _right;
	GameObject _bottom;
	GameObject _left;
    protected float rate;
    
    /// <summary>
    /// Each lookup is cached after it first succeeds; a lookup that finds nothing is retried on the
    /// next access.
    /// </summary>
    GameObject cullingLayer {
		get {
			if ( _cullingLayer == null ) {
				_cullingLayer =this.gameObject.transform.FindDeep( "CullingLayer" );
			}
			return _cullingLayer;
		}
	}
	public RectTransform panelRT
	{
		get
		{
			return _panel.GetRectTransform();
		}
	}
	RectTransform top {
		get {
			if ( cullingLayer != null && _top == null ) {
				_top = cullingLayer.FindDeep( "Top" );
			}
			return _top != null ? _top.GetRectTransform() : null;
		}
	}
	RectTransform right {
		get {
			if ( cullingLayer != null && _right == null ) {
				_right = cullingLayer.FindDeep( "Right" );
			}
			return _right != null ? _right.GetRectTransform() : null;
		}
	}
	RectTransform bottom {
		get {
			if ( cullingLayer != null && _bottom == null ) {
				_bottom = cullingLayer.FindDeep( "Bottom" );
			}
			return _bottom != null ? _bottom.GetRectTransform() : null;
		}
	}
	RectTransform left {
		get {
			if ( cullingLayer != null && _left == null ) {
				_left = cullingLayer.FindDeep( "Left" );
			}
			return _left != null ? _left.GetRectTransform() : null;
		}
	}
	
	protected override void Start()
	{
        var safeArea = Screen.safeArea;
        var safe_point = safeArea.position;

        // SafeAreaの位置ズレ == Notchがある
        if (Mathf.Abs(safe_point.magnitude) >= 0.01f)
        {
            // Android10のジェスチャーナビゲーションの場合にSafeAreaの高さを修正(端末ナビのピッタリサイズから20px引いた大きというGoogleからの情報)
            if (Mathf.Abs(safeArea.height - Screen.height) > 0.01f)
            {
                // A safe area shorter than the screen loses a further 20 pixels.
                safeArea.height -= 20;
            }
            // Top付近に貼付くアプリのバーと同じ位置にする
            rate = Screen.height / safeArea.height;
            // The panel shift is half the safe area's y offset, converted from pixels to reference
            // units by SCREEN_HEIGHT / safeArea.height.
            _panel.anchoredPosition = new Vector2(0 , safeArea.position.y / 2 * Jalriren.VO.GameInfoVO.SCREEN_HEIGHT / safeArea.height);
            if (top != null)
            {
                // The top bar's lower edge sits SCREEN_HEIGHT plus twice the panel shift above its
                // anchor, and the bottom bar mirrors it below.
                top.offsetMin = new Vector2(0 , Jalriren.VO.GameInfoVO.SCREEN_HEIGHT + _panel.anchoredPosition.y * 2);
            }
            if (bottom != null)
            {
                bottom.offsetMax = new Vector2(0 , (Jalriren.VO.GameInfoVO.SCREEN_HEIGHT - _panel.anchoredPosition.y * 2) * -1);
            }
            referenceResolution = new Vector2(Jalriren.VO.GameInfoVO.SCREEN_WIDTH , Jalriren.VO.GameInfoVO.SCREEN_HEIGHT) * rate;
        }
        else
        {
            rate = 1;
            _panel.anchoredPosition = new Vector2(0 , 0);
            if (top != null)
            {
                top.offsetMin = new Vector2(0 , Jalriren.VO.GameInfoVO.SCREEN_HEIGHT);
            }
            if (bottom != null)
            {
                bottom.offsetMax = new Vector2(0 , Jalriren.VO.GameInfoVO.SCREEN_HEIGHT * -1);
            }
            referenceResolution = new Vector2(Jalriren.VO.GameInfoVO.SCREEN_WIDTH , Jalriren.VO.GameInfoVO.SCREEN_HEIGHT);
        }
        base.Start();
	}
}
