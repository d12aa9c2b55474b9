/*
 * Holds the interface sound effects assigned in the inspector and maps each KIND value to its
 * SEData, so callers pick a sound by kind rather than holding asset references. Each of the ten
 * kinds has one serialized field. A value outside the enum, such as a cast integer, reaches the
 * default case and gets null.
 */
using UnityEngine;

namespace Jalriren.Sound
{
	public class SharedSEContainer : MonoBehaviour
	{		
		public enum KIND
		{
			DECIDE,
			CANCEL,
			SELECT,
			ERROR,
			LOCK,
			SLIDE,
			PAGE,
            STAMP,
            CATCH,
            RELEASE
		}

		[SerializeField] private SEData _decideSE;
		[SerializeField] private SEData _cancelSE;
		[SerializeField] private SEData _selectSE;
		[SerializeField] private SEData _errorSE;
		[SerializeField] private SEData _lockSE;
		[SerializeField] private SEData _slideSE;
        [SerializeField] private SEData _pageSE;
        [SerializeField] private SEData _stampSE;
        [SerializeField] private SEData _catchSE;
        [SerializeField] private SEData _releaseSE;

		public SEData GetSeDate(KIND kind)
		{
			switch (kind)
			{
				case KIND.DECIDE : return _decideSE;
				case KIND.CANCEL : return _cancelSE;
				case KIND.SELECT : return _selectSE;
				case KIND.ERROR : return _errorSE;
				case KIND.LOCK : return _lockSE;
				case KIND.SLIDE : return _slideSE;
                case KIND.PAGE: return _pageSE;
                case KIND.STAMP: return _stampSE;
                case KIND.CATCH: return _catchSE;
                case KIND.RELEASE: return _releaseSE;
				default: return null;
			}
		}
	}
}
