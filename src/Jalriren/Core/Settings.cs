using System;
using UnityEngine;

namespace Jalriren.Core
{
    /// <summary>
    /// The player's saved options: the volume and mute of each sound channel, whether chat
    /// messages pop up as balloons, and the frame rate.
    /// </summary>
    public class Settings : SavableSingleton<Settings>
    {
        /// <summary>
        /// Volumes from 0 to 1, which the BGM, SE and voice sounds multiply their own volume by; a
        /// muted channel plays at 0.
        /// </summary>
        [Serializable]
        public class Volumes
        {
            public float bgm = 1f;
            public bool isMuteBGM;
            public float voice = 1f;
            public bool isMuteVoice;
            public float se = 1f;
            public bool isMuteSE;
        }

        public Volumes volumes = new Volumes();
        public bool showChatBalloon = true;
        public bool highFpsRate = true;

        /// <summary>
        /// Applies the saved frame rate to the application: 60 fps when highFpsRate is on, else 30.
        /// </summary>
        public void UpdateFPS()
        {
            Application.targetFrameRate = highFpsRate ? 60 : 30;
        }
    }
}
