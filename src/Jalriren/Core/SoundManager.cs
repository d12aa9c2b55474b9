/*
 * Routes requests for music, sound effects, jingles and voices to four child player components,
 * each looked up by child name on first use and cached. The Load methods fetch a prefab from an
 * asset bundle asynchronously and register its SoundData with the matching player. Only after that
 * do they run the callback, so playing a loaded sound by name must happen inside that callback.
 * The overloads that take a data object register and play at once. Names passed to Play and Stop
 * are audio clip names, because the players key their data by clip name.
 */
using UnityEngine;
using System;

namespace Jalriren.Core
{
  using Jalriren.Sound;
  using Jalriren.Core.AssetBundle;

  public class SoundManager : MonoBehaviour
  {
    static SoundManager _instance;

    [SerializeField] private SharedSEContainer _seContainer;

    BGMPlayer _bgmPlayer;
    SEPlayer _sePlayer;
    JinglePlayer _jinglePlayer;
    VoicePlayer _voicePlayer;

    public static SoundManager Instance {
      get {
        if (_instance == null) {
          // Resolved lazily by tag. Unity's null check also treats a destroyed instance as null,
          // so a replacement manager is found again. If no active object has the tag, GetComponent
          // is called on null and throws.
          _instance = GameObject.FindWithTag("SoundManager").GetComponent<SoundManager>();
        }

        return _instance; 
      }
    }

    public BGMPlayer bgmPlayer
    {
      get {
        if (_bgmPlayer == null)
        {
          // Each player getter caches the component found under the named child. A destroyed
          // component compares equal to null, so the search runs again.
          _bgmPlayer = this.FindDeep("BGM", true).GetComponent<BGMPlayer>();
        }
        return _bgmPlayer;
      }
    }

    public SEPlayer sePlayer
    {
      get {
        if (_sePlayer == null)
        {
          _sePlayer = this.FindDeep("SE", true).GetComponent<SEPlayer>();
        }
        return _sePlayer;
      }
    }

    public JinglePlayer jinglePlayer
    {
      get {
        if (_jinglePlayer == null)
        {
          _jinglePlayer = this.FindDeep("Jingle", true).GetComponent<JinglePlayer>();
        }
        return _jinglePlayer;
      }
    }

    public VoicePlayer voicePlayer
    {
      get {
        if (_voicePlayer == null)
        {
          _voicePlayer = this.FindDeep("Voice", true).GetComponent<VoicePlayer>();
        }
        return _voicePlayer;
      }
    }

    public void LoadBGM(string name, Action<SoundPlayer> callback = null)
    {
      SceneLoader.Instance.LoadAssetBundleAsync(AssetBundlePaths.bgm_path + name, asset => {
        var soundData = ((GameObject)asset).GetComponent<SoundData>();
        bgmPlayer.AddSoundData(soundData);
        if (callback != null) { callback( (SoundPlayer)bgmPlayer); }
      });
    }

    public void LoadAndPlayBGM(string name)
    {
      // Stops every BGM before playing, so only the new track sounds. Play finds the track only if
      // the bundle's clip name equals name: "x" loads bgm_path + "x" and plays clip "x".
      LoadBGM(name, (soundPlayer) => {
        soundPlayer.StopAll();
        soundPlayer.Play(name);
      });
    }

    public void LoadSE(string name, Action<SoundPlayer> callback = null)
    {
      SceneLoader.Instance.LoadAssetBundleAsync(AssetBundlePaths.se_path + name, asset => {
        var soundData = ((GameObject)asset).GetComponent<SoundData>();
        sePlayer.AddSoundData(soundData);
        if (callback != null) { callback((SoundPlayer)sePlayer); }
      });
    }

    public void LoadAndPlaySE(string name)
    {
      LoadSE(name, (soundPlayer) => {
        soundPlayer.Play(name);
      });
    }

    public void PlaySE(SEData seData)
    {
      // Registration is skipped when a clip with that name is already known, so the settings of
      // the first data registered under that name are used.
      sePlayer.AddSoundData(seData);
      sePlayer.Play(seData.audioClip.name);
    }

    public void PlaySharedSE(SharedSEContainer.KIND kind)
    {
      var seData = _seContainer.GetSeDate(kind);
      // An unknown kind yields null and nothing plays.
      if (seData != null)
      {
        sePlayer.AddSoundData(seData);
        sePlayer.Play(seData.audioClip.name);
      }
    }

    public void LoadJingle(string name, Action<SoundPlayer> callback = null)
    {
      SceneLoader.Instance.LoadAssetBundleAsync(AssetBundlePaths.jingle_path + name, asset => {
        var soundData = ((GameObject)asset).GetComponent<SoundData>();
        jinglePlayer.AddSoundData(soundData);
        if(callback != null) { callback((SoundPlayer)jinglePlayer);}
      });
    }

    public void LoadAndPlayJingle(string name)
    {
      LoadJingle(name, (soundPlayer) => {
        soundPlayer.Play(name);
      });
    }

    public void PlayVoice(string asset_bundle_name, float fadein = -1.0f)
    {
      SceneLoader.Instance.LoadAssetBundleAsync(asset_bundle_name, asset => {
        // Voices stop when the load finishes, not at call time. The default fadein of -1 falls
        // into the player's no-fade branch and plays at once.
        voicePlayer.StopAll();
        var soundData = (asset as GameObject).GetComponent<SoundData>();
        voicePlayer.AddSoundData(soundData);
        voicePlayer.FadeIn(soundData.audioClip.name, fadein);
      });
    }

    public void PlayVoice(VoiceData voiceData)
    {
      voicePlayer.AddSoundData(voiceData);
      voicePlayer.Play(voiceData.audioClip.name);
    }

    public void StopBGM(string name)
    {
      bgmPlayer.Stop(name);
    }

    public void StopBGM()
    {
      bgmPlayer.StopAll();
    }

    public void StopSE(string name)
    {
      sePlayer.Stop(name);
    }

    public void StopSE()
    {
      sePlayer.StopAll();
    }

    public void StopJingle(string name)
    {
      jinglePlayer.Stop(name);
    }

    public void StopJingle()
    {
      jinglePlayer.StopAll();
    }

    public void StopVoice()
    {
      voicePlayer.StopAll();
    }

    /// <summary>
    /// Voices keep playing; StopVoice stops them.
    /// </summary>
    public void Stop()
    {
      bgmPlayer.StopAll();
      sePlayer.StopAll();
      jinglePlayer.StopAll();
    }
  }
}
