/*
 * A raid retire dialog that keeps the continue and abort callbacks from Initialize and runs the
 * matching one, if set, when its button is clicked.
 */
using System;
using UnityEngine;

namespace Jalriren.Battle.UI
{
	public class RaidRetireMenu : MonoBehaviour
	{
		private Action _onClickAbort;
		private Action _onClickContinue;

		public void Initialize(Action onClickContinue, Action onClickAbort)
		{
			_onClickAbort = onClickAbort;
			_onClickContinue = onClickContinue;
		}

		public void OnClickAbort()
		{
			Debug.Log(_onClickAbort);
			if (_onClickAbort != null) _onClickAbort();
		}

		public void OnClickContinue()
		{
			Debug.Log(_onClickContinue);
			if (_onClickContinue != null) _onClickContinue();
		}
	}
}
