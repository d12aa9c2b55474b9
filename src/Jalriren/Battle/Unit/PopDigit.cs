/*
 * Shows a single digit of a popped-up number. SetSprite takes the digit's sprite from the shared
 * number table and tints it by the number type. PopNum builds one of these for each character and
 * reads spriteWidth to lay them out side by side.
 */
using Jalriren.StaticValue;
using Scenes.ExpeditionMenu.Battle;
using UnityEngine;

namespace Jalriren.Battle.Unit
{
    /// <summary>
    /// 数字一つの演出を制御するクラス
    /// </summary>
    public class PopDigit : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _sr;
        public SpriteRenderer spriteRenderer { get { return _sr; } }
        /// <summary>
        /// This is the width of the current sprite's bounds, so it is only meaningful after
        /// SetSprite.
        /// </summary>
        public float spriteWidth { get { return _sr.sprite.bounds.size.x; } }
        
        /// <summary>
        /// 数字の形に合わせて貼り付けるスプライトを変える
        /// </summary>
        /// <param name="digit">Digit.</param>
        /// <param name="numType">Num type.</param>
        public void SetSprite(int digit, PopNum.NumType numType)
        {
            // The digit value is used directly as the index into the shared popNum sprite list.
            _sr.sprite = BattleNumAsset.Instance.popNum[digit];
            _sr.color = this.GetNumSprites(numType);
        }

        /// <summary>
        /// 数字の種類に応じた色を返す
        /// </summary>
		private Color GetNumSprites(PopNum.NumType numType)
		{
			// Returns a tint colour. Poison and any unlisted type fall back to white, the same as
			// AllyNormal.
			switch (numType)
			{
			case PopNum.NumType.AllyNormal:
				return Color.white;
			case PopNum.NumType.EnemyNormal:
                    return UIStaticValues.FROM_ENEMY_DAMAGE_COLOR;
			case PopNum.NumType.RecoverHP:
                    return UIStaticValues.HP_HEAL_COLOR;
			case PopNum.NumType.RecoverMP:
                    return UIStaticValues.MP_HEAL_COLOR;
			case PopNum.NumType.DamageMP:
                    return UIStaticValues.MP_DAMAGE_COLOR;
			case PopNum.NumType.Critical:
                    return UIStaticValues.CRITICAL_DAMAGE_COLOR;
			case PopNum.NumType.Poison:
				return Color.white;
			default:
				return Color.white;
			}
		}
    }
}
