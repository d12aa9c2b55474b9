/*
 * Shows a unit's battle face texture in a RawImage cut-in. Play loads the texture and activates
 * the object; Stop hides it and clears the material and texture.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Battle.Unit;
using Jalriren.Battle;
using Jalriren.VO;

namespace Jalriren.Battle.UI
{
	public class ChainCutin : MonoBehaviour {

		[SerializeField] private Animator _animator;
		[SerializeField] private RawImage _image;

		public float animationDuration
		{
			// This is the length of the state playing on animator layer 0 at the moment it is
			// read.
			get { return _animator.GetCurrentAnimatorStateInfo(0).length; }
		}

		public void Play(PlayerBattleUnit unit)
		{
			//set texture

			SetFace(unit.unitVO);
			gameObject.SetActive(true);
		}

		public void SetFace( UnitVO unitVO )
		{
			var texture = BattleAssets.Instance.GetAsset<Texture2D>(unitVO.battle_face_image_path);
			_image.texture = texture;
		}

		public void Stop()
		{
			gameObject.SetActive(false);
			_image.material = null;
			_image.texture = null;
		}
	}
}
