using System;
using System.Linq;
using System.Reflection;
using Jalriren.Core;
using Jalriren.Sound;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// J23: sound and settings, through the SoundManager of the Initialize scene and its players.
	[Collection("client")]
	public class SoundTests
	{
		readonly ClientFixture client;

		public SoundTests(ClientFixture client) { this.client = client; }

		/// A sound prefab as an asset bundle holds it: the data component, its clip of the same name,
		/// and the [SerializeField] values set in the editor.
		static T Data<T>(string name) where T : SoundData
		{
			var data = (T)Resources.Load(name, typeof(T));
			data.SetAudioClip((AudioClip)Resources.Load(name, typeof(AudioClip)));
			foreach (var field in new[] { ("_priority", 128), ("_polyphony", 1) })
				typeof(T).GetField(field.Item1, BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(data, field.Item2);
			return data;
		}

		void RunFor(double seconds)
		{
			var until = DateTime.UtcNow.AddSeconds(seconds);
			client.RunUntil(() => DateTime.UtcNow > until);
		}

		[Fact]
		public void AMutedChannelPlaysAtVolumeZeroAndTheSettingsAreReadBackAsSaved()
		{
			var settings = SavableSingleton<Settings>.Instance;
			settings.volumes.bgm = 0.8f;
			settings.volumes.isMuteBGM = true;
			settings.volumes.se = 0.5f;
			settings.volumes.isMuteSE = false;
			settings.volumes.isMuteVoice = true;
			settings.showChatBalloon = false;
			settings.highFpsRate = false;
			settings.Save();

			var sound = SoundManager.Instance;
			sound.bgmPlayer.AddSoundData(Data<BGMData>("bgm_title"));
			sound.bgmPlayer.Play("bgm_title");
			try
			{
				var source = sound.bgmPlayer.GetComponents<AudioSource>().Single(s => s.isPlaying);
				RunFor(0.1);
				Assert.True(source.isPlaying);
				Assert.Equal(0f, source.volume);
				settings.volumes.isMuteBGM = false;
				Assert.True(client.RunUntil(() => source.volume == 0.8f));

				sound.sePlayer.AddSoundData(Data<SEData>("se_decide"));
				Assert.Equal(0.5f, sound.sePlayer.Play("se_decide").volume);
				sound.voicePlayer.AddSoundData(Data<VoiceData>("voice_title"));
				Assert.Equal(0f, sound.voicePlayer.Play("voice_title").volume);
			}
			finally
			{
				sound.StopBGM();
				sound.StopSE();
				sound.StopVoice();
			}

			// As at the next start: the settings read from what was saved.
			typeof(SavableSingleton<Settings>).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			var read = SavableSingleton<Settings>.Instance;
			Assert.NotSame(settings, read);
			Assert.Equal(0.8f, read.volumes.bgm);
			Assert.True(read.volumes.isMuteBGM);
			Assert.Equal(0.5f, read.volumes.se);
			Assert.True(read.volumes.isMuteVoice);
			Assert.False(read.showChatBalloon);
			Assert.False(read.highFpsRate);
		}
	}
}
