/*
 * Runs a cut-in sequence: it plays the cut-in sound, shows the unit's cut-in, waits for its
 * animation length, then shows the skill name and calls onEnd. The skill name stays visible until
 * HideLimitBreakName is called.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Jalriren.Battle;
using Jalriren.Battle.Unit;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Battle;

namespace Jalriren.Battle.UI
{
	public class ChainCutinManager : MonoBehaviour {

		[SerializeField] private ChainCutin _chainCutin;
		[SerializeField] private Text _skillNameText;
		[SerializeField] private GameObject _skillNameGO;
		private IEnumerator _currentOperation;

		public void Play(PlayerBattleUnit unit ,string skillName,System.Action onEnd)
		{
			// Starting a new sequence stops any running one, so the interrupted sequence never
			// calls its onEnd.
			DisposeAnimations();
            Core.SoundManager.Instance.PlaySE(BattleSEAsset.Instance.limitBreakCutin);
            _currentOperation = PlayOperation(unit, skillName,onEnd);
			StartCoroutine(_currentOperation);
		}

		private IEnumerator PlayOperation(PlayerBattleUnit unit, string skillName, System.Action onEnd)
		{
			_chainCutin.Play(unit);
			_skillNameGO.SetActive(false);
			// The wait time is read once, right after the cut-in object is activated.
			yield return new WaitForSeconds(_chainCutin.animationDuration);
			_skillNameText.text = skillName;
			_skillNameGO.SetActive(true);
            onEnd();
            // This runs after onEnd. It clears the stored coroutine and hides the cut-in, while
            // leaving the skill name shown.
            DisposeAnimations();
		}

		private void DisposeAnimations()
		{
			if(_currentOperation != null)
			{
				StopCoroutine(_currentOperation);
				_currentOperation = null;
			}
			_chainCutin.Stop ();
		}

		public void HideLimitBreakName()
		{
			_skillNameGO.gameObject.SetActive(false);
		}
	}
}
