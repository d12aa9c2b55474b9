/*
 * Plays a sound effect once each time the serialized `_playStart` flag turns on. `isPlayed` blocks
 * repeat plays while the flag stays on. Disabling the object clears both flags, so the sound only
 * plays again after the flag is set anew.
 */
using Jalriren.Core;
using Jalriren.Sound;
using UnityEngine;

namespace Scenes.Shared
{
    public class SEAttatcher : MonoBehaviour
    {
        [Header( "PlayStartがオンになった時に再生するSE" )]
        [SerializeField]
        SEData _playSeData;

        [Header( "オンになった時にSEを再生する" )]
        [SerializeField]
        bool _playStart = false;

        bool isPlayed = false;

        void Update()
        {
            // The flag has to go back to false before the SE can play again.
            if( _playStart && !isPlayed )
            {
                isPlayed = true;
                SoundManager.Instance.PlaySE( _playSeData );
            }
            else if( !_playStart )
            {
                isPlayed = false;
            }
        }

        void OnDisable()
        {
            isPlayed = false;
            _playStart = false;
        }
    }
}
