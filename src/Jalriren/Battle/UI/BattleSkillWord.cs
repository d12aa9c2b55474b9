/*
 * Shows a skill name label. By default it hides itself after two seconds; with a_stance set, it
 * stays until Hide is called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Scenes.Shared;
using LitJson;
using Jalriren.Util;

namespace Jalriren.Battle.UI {
	public class BattleSkillWord : MonoBehaviour {
		[SerializeField]
		private Text _skillNameText;

		private IDisposable _currentSubscription;

		public void Show(string a_text, bool a_stance = false) {
			_skillNameText.text = a_text;
			gameObject.SetActive(true);
			// Cancels the delayed hide from an earlier Show, so an old timer can't hide the new
			// text early. This also keeps stance text from being hidden by a timer left over from
			// a previous call.
			DisposeOperation();
			if(a_stance == false) {
				_currentSubscription = Utils.DelayCall(2f, () => {
					gameObject.SetActive(false);
				});
			}
		}

		public void Hide() {
			gameObject.SetActive(false);
		}

		private void DisposeOperation() {
			if(_currentSubscription != null) {
				_currentSubscription.Dispose();
				_currentSubscription = null;
			}
		}
	}
}
