/*
 * Represents one step on a tower floor. Initialize derives the step's State by comparing its
 * position with the tower's current position, then switches on the matching markers and sprite.
 * TowerManager later toggles particles, forces the cleared look or plays animations, and a click
 * is forwarded only from the current step.
 */
using System;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.World
{
	public class TowerStep : MonoBehaviour
	{
		/// <summary>
		/// last is the current step once last_step_completed_at is set; it counts as current but
		/// accepts no clicks.
		/// </summary>
		private enum State
		{
			None,
			Current,
			Cleared,
			last
		}

		[SerializeField]
		private GameObject _nextMarkerGO;

		[SerializeField]
		private GameObject _clearedMarkerGO;

		[SerializeField]
		private GameObject _ParticleGO;

		[SerializeField]
		private GameObject _enemyMarkerGO;

		[SerializeField]
		private GameObject _wallMakerGO;

		[SerializeField]
		private Animator _animator;

		[SerializeField]
		private Sprite _normalTowerSprite;

		[SerializeField]
		private Sprite _goldTowerSprite;

		private Animator _wallAnim;

		private State _state;

		private TowerVO _towerVO;

		private TowerStepMasterVO _towerStepMasterVO;

		private Action _onClickTowerStep;

		private bool _wasActiveEnemyMarker;

		public bool IsCurrent => _state == State.Current || _state == State.last;

		public bool IsCleared => _state == State.Cleared;

		/// <summary>
		/// Kind 2 is handled as a wall here: Initialize shows the wall marker instead of the enemy
		/// marker.
		/// </summary>
		public bool IsWall => _towerStepMasterVO.kind == 2;

		private int currentPosition
		{
			get
			{
				TowerStepMasterVO currentTowerStepMasterVO = _towerVO.currentTowerStepMasterVO;
				// Without a current step, position 0 is used.
				return (currentTowerStepMasterVO != null) ? currentTowerStepMasterVO.position : 0;
			}
		}

		public void OnClick()
		{
			if (_state == State.Current)
			{
				_onClickTowerStep();
			}
		}

		public void SetActiveParticles(bool value)
		{
			// Cleared steps keep the enemy marker hidden whenever particles are toggled.
			if (IsCleared)
			{
				_enemyMarkerGO.SetActive(value: false);
			}
			_ParticleGO.SetActive(value);
			_animator.enabled = value;
		}

		public void PlayAnimationForOut()
		{
			_animator.enabled = true;
			_animator.gameObject.SetActive(value: true);
			_animator.PlayOutAnimation();
		}

		public void PlayAnimationForMoving()
		{
			// Cleared and last steps do not play the move animation.
			if (_state != State.Cleared && _state != State.last)
			{
				_animator.gameObject.SetActive(value: true);
				AnimatorExtensions.Play(_animator, -1, 0f, "_Move");
			}
		}

		public void PlayWallAnimation()
		{
			_wallMakerGO.SetActive(value: true);
			_wallAnim.Play("GateBreak");
		}

		public void SetClear()
		{
			_animator.enabled = false;
			_ParticleGO.SetActive(value: false);
			_enemyMarkerGO.SetActive(value: false);
			_nextMarkerGO.SetActive(value: false);
			_clearedMarkerGO.SetActive(value: true);
		}

		public void Initialize(TowerVO towerVO, TowerStepMasterVO towerStepMasterVO, Action onClickTowerStep)
		{
			_towerVO = towerVO;
			_towerStepMasterVO = towerStepMasterVO;
			_state = BuildState();
			_onClickTowerStep = onClickTowerStep;
			// _wallAnim is set only here, so PlayWallAnimation needs Initialize to have run first.
			_wallAnim = _wallMakerGO.GetComponent<Animator>();
			GameObject enemyMarkerGO = _enemyMarkerGO;
			if (_towerStepMasterVO.kind == 2)
			{
				enemyMarkerGO = _wallMakerGO;
			}
			switch (_state)
			{
			case State.last:
				_clearedMarkerGO.SetActive(value: true);
				break;
			case State.None:
				enemyMarkerGO.SetActive(value: true);
				break;
			case State.Current:
				enemyMarkerGO.SetActive(value: true);
				_nextMarkerGO.SetActive(value: true);
				break;
			case State.Cleared:
				_clearedMarkerGO.SetActive(value: true);
				break;
			}
			// A dropping_tower_chest_ratio below 1000 gives the normal sprite, otherwise the gold
			// one.
			base.gameObject.GetComponent<Image>().sprite = ((towerStepMasterVO.dropping_tower_chest_ratio < 1000) ? _normalTowerSprite : _goldTowerSprite);
		}

		private State BuildState()
		{
			// The last check must come first because it shares Current's position test. With
			// current position 3, step 3 is Current or last, steps 0–2 are Cleared and steps 4 and
			// up are None.
			if (!string.IsNullOrEmpty(_towerVO.last_step_completed_at) && _towerStepMasterVO.position == currentPosition)
			{
				return State.last;
			}
			if (_towerStepMasterVO.position == currentPosition)
			{
				return State.Current;
			}
			if (_towerStepMasterVO.position < currentPosition)
			{
				return State.Cleared;
			}
			return State.None;
		}
	}
}
