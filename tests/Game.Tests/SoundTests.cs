/*
 * Plays music, sound effects and voices through the SoundManager's three players after signing in,
 * and checks how the volume and mute settings reach the audio sources and how they are saved. Each
 * test waits on the players by pumping frames with client.RunUntil. Each test stops its players in
 * a finally block, because the "client" collection shares one running client across its test
 * classes.
 */
using System;
using System.Linq;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.Sound;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// Sound and settings, through the SoundManager of the Initialize scene and its players,
	/// loading the sounds from the stand-in CDN.
	[Collection("client")]
	public class SoundTests
	{
		/// <summary>
		/// The fixture of the "client" collection, whose running client and server every test here
		/// reuses.
		/// </summary>
		readonly ClientFixture client;

		public SoundTests(ClientFixture client) { this.client = client; }

		/// <summary>
		/// Pumps frames until the wall clock passes the deadline, so RunFor(0.1) keeps the engine
		/// running for at least 100 ms; the result of RunUntil is ignored.
		/// </summary>
		void RunFor(double seconds)
		{
			var until = DateTime.UtcNow.AddSeconds(seconds);
			client.RunUntil(() => DateTime.UtcNow > until);
		}

		[Fact]
		public void AMutedChannelPlaysAtVolumeZeroAndTheSettingsAreReadBackAsSaved()
		{
			client.EnsureSignedIn();
			var settings = SavableSingleton<Settings>.Instance;
			// Each setting gets its own value so the read-back at the end can tell the fields
			// apart; Save writes them before any sound plays.
			settings.volumes.bgm = 0.8f;
			settings.volumes.isMuteBGM = true;
			settings.volumes.se = 0.5f;
			settings.volumes.isMuteSE = false;
			settings.volumes.isMuteVoice = true;
			settings.showChatBalloon = false;
			settings.highFpsRate = false;
			settings.Save();

			var sound = SoundManager.Instance;
			sound.LoadAndPlayBGM("bgm_title");
			try
			{
				Assert.True(client.RunUntil(() => sound.bgmPlayer.IsPlaying("bgm_title")));
				// Single also asserts that exactly one of the BGM player's sources is playing the
				// track.
				var source = sound.bgmPlayer.GetComponents<AudioSource>().Single(s => s.isPlaying);
				// Waiting shows that a muted track keeps playing at volume zero rather than being
				// stopped.
				RunFor(0.1);
				Assert.True(source.isPlaying);
				Assert.Equal(0f, source.volume);
				// The mute flag is changed without Save, so the volume follows the in-memory
				// settings and rises to the 0.8 set above within some frames.
				settings.volumes.isMuteBGM = false;
				Assert.True(client.RunUntil(() => source.volume == 0.8f));

				// A blank clip has no length: the SE and the voice play for the frame they start in.
				sound.LoadAndPlaySE("se_decide");
				Assert.True(client.RunUntil(() => sound.sePlayer.IsPlaying("se_decide")));
				// The SE is not muted, so it plays at its setting of 0.5; the voice is muted and
				// plays at 0.
				Assert.Equal(0.5f, sound.sePlayer.Play("se_decide").volume);
				sound.PlayVoice(AssetBundlePaths.se_path + "voice_title");
				Assert.True(client.RunUntil(() => sound.voicePlayer.IsPlaying("voice_title")));
				Assert.Equal(0f, sound.voicePlayer.Play("voice_title").volume);
			}
			finally
			{
				sound.StopBGM();
				sound.StopSE();
				sound.StopVoice();
			}

			// As at the next start: the settings read from what was saved.
			var read = ClientFixture.ReadBack<Settings>();
			// ReadBack must build a new instance from the saved data, not hand back the live
			// singleton.
			Assert.NotSame(settings, read);
			Assert.Equal(0.8f, read.volumes.bgm);
			Assert.True(read.volumes.isMuteBGM);
			Assert.Equal(0.5f, read.volumes.se);
			Assert.True(read.volumes.isMuteVoice);
			Assert.False(read.showChatBalloon);
			Assert.False(read.highFpsRate);
		}

		[Fact]
		public void ASoundPausedAndUnpausedWithItsPlayerIsNoLongerPaused()
		{
			client.EnsureSignedIn();
			var se = SoundManager.Instance.sePlayer;
			SoundManager.Instance.LoadAndPlaySE("se_decide");
			try
			{
				Assert.True(client.RunUntil(() => se.IsPlaying("se_decide")));
				// PauseAll and UnPauseAll act on the whole player, and IsPause reads back the
				// state of the one sound.
				se.PauseAll();
				Assert.True(se.IsPause("se_decide"));
				se.UnPauseAll();
				Assert.False(se.IsPause("se_decide"));
			}
			finally
			{
				SoundManager.Instance.StopSE();
			}
		}

		[Fact]
		public void ATrackThatTakesTheSourceOfAFadingTrackKeepsPlayingWhenThatFadeEnds()
		{
			client.EnsureSignedIn();
			var bgm = SoundManager.Instance.bgmPlayer;
			foreach (var name in new[] { "bgm_a", "bgm_b", "bgm_c" })
			{
				// Three tracks are built at run time from clips in Resources and registered on the
				// BGM player under the names Play uses.
				var data = new GameObject(name).AddComponent<BGMData>();
				data.SetAudioClip((AudioClip)Resources.Load(name, typeof(AudioClip)));
				bgm.AddSoundData(data);
			}
			try
			{
				// Both sources are busy, one with a track fading out, when the third track starts.
				bgm.Play("bgm_a");
				bgm.FadeOut("bgm_a", 0.2f);
				bgm.Play("bgm_b");
				bgm.Play("bgm_c");
				// Half a second outlasts the 0.2 second fade of bgm_a, so its end has run by the
				// time bgm_c is looked for.
				RunFor(0.5);
				Assert.Contains(bgm.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "bgm_c");
			}
			finally
			{
				bgm.StopAll();
			}
		}
	}
}
