/*
 * Holds the fixed set of Face slots for the battle party. Initialize hides every slot, then shows
 * and binds the slot at each first-order party member's party_unit_index. Selection, special-point
 * and buff events are forwarded only to faces that have a bound unit. TweenIn slides the panel to
 * anchored (0, 0) over 0.25 s.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Battle.Unit;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.Battle.UI
{
	public class FaceManager :MonoBehaviour {
		
		[SerializeField] private Face[] _faces;
		private GoTween _currentTween;
        public Face[] faces { get { return _faces; }}

		public void Initialize(List<OwnBattleUnit> a_ownBattleUnitList)
		{
			foreach (var face in _faces)
			{
				face.gameObject.SetActive(false);
			}
			
			for (int i = 0; i < a_ownBattleUnitList.Count; i++)
			{
				var targetOwnBattleUnit = a_ownBattleUnitList[i];
				
				if (!targetOwnBattleUnit.unitVO.in_first_order_party)
					continue;
				
				// party_unit_index must lie within the bounds of _faces.
				var face = _faces[targetOwnBattleUnit.unitVO.party_unit_index];
				
				face.gameObject.SetActive(true);
				face.Initialize(targetOwnBattleUnit.info);
			}

            App.core.currentBattleVO.OnChangePartyAction += onChangePartyAction;
		}
		
		public void Dispose()
		{
			foreach (var face in _faces)
			{
				face.Dispose();
			}

            // The handler is removed only while a battle VO is still present.
            if (App.core.currentBattleVO != null)
            {
                App.core.currentBattleVO.OnChangePartyAction -= onChangePartyAction;
            }

			DisposeTween();
		}

        public void UpdateSelected(int selectedUnitId)
        {
            // Each bound face is told whether its unit id matches the selected id, so every other
            // bound face is deselected.
            _faces.Where(a => a.unitInfo != null).ForEach(a => a.UpdateSelected(a.unitInfo.id == selectedUnitId));
        }

		
		public void OnMaxSpecialPoint()
		{
			_faces.Where(a => a.unitInfo != null).ForEach(a => a.OnMaxSpecialPoint());
		}

		public void OnUseSpecialSkill()
		{
			_faces.Where(a => a.unitInfo != null).ForEach(a => a.OnUseSpecialSkill());
		}

		public void OnUIUpdateBuff(BattleInfo.Buff buff)
		{
			// Any buff update refreshes the action buttons of every bound face, whichever buff
			// changed.
			_faces.Where(a => a.unitInfo != null).ForEach(a => a.RefreshActionButtons());
		}

		public void TweenIn()
		{
			DisposeTween();
			
			_currentTween = transform.GetRectTransform().anchoredPositionTo(0.25f, new Vector2(0, 0), GoEaseType.CubicOut, false);
			// The tween releases itself when it completes, so a later TweenIn or Dispose finds
			// nothing left to destroy.
			_currentTween.setOnCompleteHandler(t =>
			{
				DisposeTween();
			});
			
			_currentTween.play();
		}
		
		private void DisposeTween()
		{
			if (_currentTween != null)
			{
				_currentTween.destroy();
				_currentTween = null;
			}
		}

		private Face FindFace(UnitVOBase unitVO)
		{
			return _faces.FirstOrDefault(a => a.unitInfo != null && unitVO.id == a.unitInfo.id);
		}


        private void onChangePartyAction(int status)
        {
            if(status == 1)
            {
            }
        }
		
	}

}
