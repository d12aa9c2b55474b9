/*
 * One row of a sound test list, bound by Initialize to a sound player, a sound name and the scroll
 * list of currently playing sounds. Load asks the SoundManager to load the name according to the
 * player's kind. Play starts the sound directly, or with the fade-in set through UpdateFadeInfo.
 * Each play then adds a row for the returned Sound to the playing list, after first removing any
 * row already holding that same Sound.
 */
using Jalriren.Core;
using Jalriren.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.LocalDebug
{
    public class SoundListItem : MonoBehaviour
    {
        SoundPlayer _soundPlayer;

        [SerializeField]
        Text _nameText;
        [SerializeField]
        Button _loadButton;
        [SerializeField]
        Button _playButton;
        ScrollRect _testPlayingSoundScrollRect;
        [SerializeField]
        GameObject _testPlayingSoundListItemPrefab;

        /// <summary>
        /// The label text is the key used for loading and playing, so it must hold the exact sound
        /// name.
        /// </summary>
        public string soundName { get { return _nameText.text; } }

        bool _fadeIn;
        float _fadeInDuration;

        public void Initialize(SoundPlayer soundPlayer, string soundName, ScrollRect testPlayingSoundScrollRect)
        {
            _soundPlayer = soundPlayer;
            _nameText.text = soundName;
            _testPlayingSoundScrollRect = testPlayingSoundScrollRect;
        }

        protected void Update()
        {
            // Runs every frame, so the play button is usable exactly while the load button is not.
            _playButton.interactable = !_loadButton.interactable;
        }

        public void UpdateFadeInfo(bool fadeIn, float fadeInDuration)
        {
            _fadeIn = fadeIn;
            _fadeInDuration = fadeInDuration;
        }

        public void OnClickLoad()
        {
            // A player of any other type leaves this click without effect.
            if (_soundPlayer is BGMPlayer) SoundManager.Instance.LoadBGM(soundName);
            else if (_soundPlayer is SEPlayer) SoundManager.Instance.LoadSE(soundName);
            else if (_soundPlayer is JinglePlayer) SoundManager.Instance.LoadJingle(soundName);
        }

        public void OnClickPlay()
        {
            Sound.Sound sound = null;
            if (!_fadeIn) sound = _soundPlayer.Play(soundName);
            else sound = _soundPlayer.FadeIn(soundName, _fadeInDuration);

            // The true argument includes inactive rows, so a hidden row for the same Sound is
            // removed as well.
            foreach (var item in _testPlayingSoundScrollRect.content.GetComponentsInChildren<TestPlayingSoundListItem>(true))
                if (sound == item.sound) Destroy(item.gameObject);

            var listItemObj = Instantiate(_testPlayingSoundListItemPrefab);
            var listItem = listItemObj.GetComponent<TestPlayingSoundListItem>();

            listItem.Initialize(sound);
            listItem.transform.SetParent(_testPlayingSoundScrollRect.content.transform, false);
        }
    }
}
