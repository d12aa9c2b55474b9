/*
 * A debug list row that mirrors one Sound. Each frame it shows the sound's volume and sample
 * position and switches between a pause and an unpause button according to the sound's state. Once
 * the sound reports stopped, the row destroys itself. Stop and play clicks use plain calls or
 * fades, depending on the fade settings pushed in through UpdateFadeInfo.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.LocalDebug
{
	using Jalriren.Sound;

	public class TestPlayingSoundListItem : MonoBehaviour
	{
		Sound _sound;

		[SerializeField] Text _nameText;
		[SerializeField] Text _volumeText;
		[SerializeField] Text _timeSamplesText;

		[SerializeField] Button _pauseButton;
		[SerializeField] Button _unPauseButton;

		bool _fadeIn;
		float _fadeInDuration;
		bool _fadeOut;
		float _fadeOutDuration;

		public Sound sound { get { return _sound; } }

		public void Initialize(Sound sound)
		{
			_sound = sound;

			_nameText.text = _sound.name;
		}

		/// <summary>
		/// The stop check runs after the button toggles and returns early, so the volume and sample
		/// texts of a stopped sound are not written after Destroy is requested.
		/// </summary>
		void Update()
		{
			// Update Buttons
			if (_sound.isPlaying && !_pauseButton.gameObject.activeSelf)
			{
				_unPauseButton.gameObject.SetActive(false);
				_pauseButton.gameObject.SetActive(true);
			}

			if (_sound.isPause && !_unPauseButton.gameObject.activeSelf)
			{
				_pauseButton.gameObject.SetActive(false);
				_unPauseButton.gameObject.SetActive(true);
			}

			if (_sound.isStop)
			{
				Destroy(gameObject);
				return;
			}

			// Update Infos
			_volumeText.text = _sound.volume.ToString();
			_timeSamplesText.text = _sound.samplePoint.ToString();
		}

		/// <summary>
		/// The sound test scene calls this every frame from its Update with the current toggle
		/// states and parsed durations. The stored values decide whether OnClickStop and
		/// OnClickPlay fade.
		/// </summary>
		public void UpdateFadeInfo(bool fadeIn, float fadeInDuration, bool fadeOut, float fadeOutDuration)
		{
			_fadeIn = fadeIn;
			_fadeInDuration = fadeInDuration;

			_fadeOut = fadeOut;
			_fadeOutDuration = fadeOutDuration;
		}

		public void OnClickStop()
		{
			if (!_fadeOut)
			{
				_sound.Stop();
			}
			else
			{
				_sound.FadeOut(_fadeOutDuration);
			}
		}

		public void OnClickPlay()
		{
			if (!_fadeIn)
			{
				_sound.Play();
			}
			else
			{
				_sound.FadeIn(_fadeInDuration);
			}
		}

		public void OnClickPause()
		{
			_sound.Pause();
		}

		public void OnClickUnPause()
		{
			_sound.UnPause();
		}
	}
}
