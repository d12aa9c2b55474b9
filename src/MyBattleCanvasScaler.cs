/*
 * Counter-scales battle units, effects and upper unit info by the inverse of the base scaler's
 * rate once the base Start has run, and exposes that inverse and half the panel's anchored
 * position for other code.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.UI;

public class MyBattleCanvasScaler : MyCanvasScaler
{
	[SerializeField]
	private Transform _battleUnitManagerTransform;
	[SerializeField]
	private Transform _effectManagerTransform;
	[SerializeField]
	private RectTransform _upperUnitInfoRT;
	[SerializeField]
	private RectTransform _stageIntroAndEffectRT;

	public float scaleRate
	{
		get
		{
			return 1f / rate;
		}
	}

	public Vector2 panelDifPos
	{
		get
		{
			// Half of the panel's anchored offset.
			return panelRT.anchoredPosition / 2f;
		}
	}

	protected override void Start()
	{
		base.Start();

		// A rate near zero would make 1 / rate huge or infinite, so scaling is skipped.
		if (Mathf.Abs(rate) < 0.01f) return;
		_battleUnitManagerTransform.localScale = new Vector3(1f / rate, 1f / rate, 1f);
		_effectManagerTransform.localScale = new Vector3(1f / rate, 1f / rate, 1f);
		_upperUnitInfoRT.localScale = new Vector3(1f / rate, 1f / rate, 1f);
	}
}
