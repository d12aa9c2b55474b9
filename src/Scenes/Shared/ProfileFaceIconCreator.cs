/*
 * Lazily instantiates the face icon prefab under this object and forwards player or ranking data
 * to it, so repeated Create calls reuse one instance.
 */
namespace Scenes.Shared
{
    using Jalriren.VO;
    using UnityEngine;

    /// <summary>
    /// プレイヤーの顔アイコンを生成
    /// </summary>
    public class ProfileFaceIconCreator : MonoBehaviour
    {

        /// <summary>
        /// プレハブ
        /// </summary>
        [SerializeField]
        private GameObject _prefab;

        /// <summary>
        /// プロフィールアイコンコンポーネント
        /// </summary>
        private ProfileFaceIcon _faceIcon;

        public ProfileFaceIcon faceIcon { get { return _faceIcon; } }

        /// <summary>
        /// プロフィールアイコン生成
        /// </summary>
        /// <param name="playerVOBase"></param>
        /// <param name="showRank"></param>
        public void Create(PlayerVOBase playerVOBase, bool showRank = false)
        {
            // The instance is created only on the first call and later calls just re-initialize
            // it, so the prefab's root must carry a ProfileFaceIcon component.
            if (this._faceIcon == null)
                this._faceIcon = Instantiate(_prefab, this.transform).GetComponent<ProfileFaceIcon>();
            this._faceIcon.Initialize(playerVOBase, showRank);
        }

        public void Create(RankingVO rakingVO, bool showRank)
        {
            if (this._faceIcon == null)
                this._faceIcon = Instantiate(_prefab, this.transform).GetComponent<ProfileFaceIcon>();
            this._faceIcon.Initialize(rakingVO, showRank);
        }

    }
}
