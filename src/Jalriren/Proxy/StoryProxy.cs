/*
 * Fetches stories from the API, turns them into StoryVOs and, for some, stores them on App.core or
 * plays them through StoryManager. StoryScenes is the central fetch: it loads one story by code,
 * records it as seen, and builds its scenes through UpdateStoryScenes. PlayClearedStory and
 * PlayLoginStory call StoryScenes and start StoryPlay in its callback, so playback waits for the
 * response. LoadGameStartStory and LoadFunctionStories fill App.core fields and always call back.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Jalriren.Core;
using Jalriren.VO;
using System;

namespace Jalriren.Proxy
{
  public class StoryProxy:BaseProxy
  {
    public StoryProxy()
    {
    }

    public void LoadGameStartStory(System.Action callback)
    {
      loader.GetJSON ("/api/stories/game_start_story.json", null, delegate(LitJson.JsonData json) {
        // If the key is missing, the previous gameStartStoryVO stays, and the callback still runs.
        if (json.Keys.Contains ("story")) {
          App.core.gameStartStoryVO = BuildStoryVO (json ["story"]);
        }
        callback ();
      });
    }

    public void LoadFunctionStories(System.Action callback)
    {
      loader.GetJSON ("/api/stories/function_stories.json", null, delegate(LitJson.JsonData json) {
        if (json.Keys.Contains("stories")) {
          // The list is replaced only when "stories" is present; otherwise the old list is kept.
          App.core.functionStoryVOs = new List<StoryVO> ();
          for (int i = 0; i < json ["stories"].Count; i++) {
            App.core.functionStoryVOs.Add (BuildStoryVO (json ["stories"] [i]));
          }
        }
        callback ();
      });
    }

    public void StoryScenes(int code, System.Action<StoryVO> callback, AppLoader.MODAL_TYPE modalType = AppLoader.MODAL_TYPE.NORMAL)
    {
      loader.GetJSON ("/api/stories/" + code + ".json", null, delegate(JsonData json) {
        // The code is marked as seen when the response arrives, before any playback starts.
        App.core.playerVO.seen_story_codes.Add(code);
        // The response must contain both "story" and "reward_power"; reward_power is cast to int.
        callback (UpdateStoryScenes (json ["story"], (int)json["reward_power"]));
      }, null, null, modalType);
    }

    public void PlayClearedStory(QuestMasterVO questMaster)
    {
      // With both codes set, the two stories are fetched one after the other before anything
      // plays. The after story starts from the before story's completion callback, so the before
      // story uses AfterBgmType.NONE and only the after story uses SCENE.
      if (questMaster.before_story_code != 0 && questMaster.after_story_code != 0) {
        App.proxy.storyProxy.StoryScenes (questMaster.before_story_code, delegate (StoryVO beforeStoryVO) {
          App.proxy.storyProxy.StoryScenes (questMaster.after_story_code, delegate (StoryVO afterStoryVO) {
              StoryManager.Instance.StoryPlay (beforeStoryVO, StoryManager.AfterBgmType.NONE, delegate {
              StoryManager.Instance.StoryPlay (afterStoryVO, StoryManager.AfterBgmType.SCENE);
            }, true);
          });
        });
      } else if (questMaster.before_story_code != 0) {
        App.proxy.storyProxy.StoryScenes (questMaster.before_story_code, delegate (StoryVO beforeStoryVO) {
          // Only in the before-only case does the last argument depend on target_kind; it is false
          // exactly when target_kind is 2.
          StoryManager.Instance.StoryPlay (beforeStoryVO, StoryManager.AfterBgmType.SCENE, null, questMaster.target_kind != 2);
        });
      } else if(questMaster.after_story_code != 0) {
        // When neither code is set, no branch runs and nothing is fetched or played.
        App.proxy.storyProxy.StoryScenes (questMaster.after_story_code, delegate (StoryVO afterStoryVO) {
          StoryManager.Instance.StoryPlay (afterStoryVO, StoryManager.AfterBgmType.SCENE);
        });
      }
    }

    public void PlayLoginStory(LoginStoryMasterVO loginStoryMaster, System.Action callBack)
    {
      // If the story was already shown, the method returns without invoking callBack, so a caller
      // waiting on it gets no call.
      if(SavableSingleton<ShownData>.Instance.login_story_codes.Contains(loginStoryMaster.code))
      {
        return;
      }
      App.proxy.storyProxy.StoryScenes (loginStoryMaster.story_code, delegate(StoryVO storyVO)
      {
        StoryManager.Instance.StoryPlay (storyVO, StoryManager.AfterBgmType.NONE, delegate {
          // The code is recorded and saved only in the completion callback. A story that never
          // finishes playing is not marked as shown.
          SavableSingleton<ShownData>.Instance.login_story_codes.Add(loginStoryMaster.code);
          SavableSingleton<ShownData>.Instance.Save();
          if (callBack != null)
            callBack.Invoke();
        });
      });
    }

    public List<StoryVO> BuildStoryVOs(JsonData json)
    {
      List<StoryVO> storyVOs = new List<StoryVO> ();
      // Maps each array element through BuildStoryVO without building scenes.
      for (int i = 0; i < json.Count; i++) {
        storyVOs.Add (
          BuildStoryVO (json[i])
        );
      }
      return storyVOs;
    }

    public StoryVO UpdateStoryScenes(JsonData json, int reward_power = 0)
    {
      StoryVO storyVO = BuildStoryVO (json);
      // reward_power defaults to 0 when the caller passes none.
      storyVO.reward_power = reward_power;

      SceneVO sceneVO = null;

      if (json.Keys.Contains ("scenes")) {
        // sceneVOs is replaced only when "scenes" is present; otherwise it stays as BuildStoryVO
        // left it.
        storyVO.sceneVOs = new List<SceneVO> ();

        for (int i = 0; i < json ["scenes"].Count; i++) {
          sceneVO = new SceneVO ();
          json2vo (sceneVO, json ["scenes"] [i]);
          storyVO.sceneVOs.Add (sceneVO);
          // Each scene is added first and then post-processed in place: the player name is
          // replaced, then the command is extracted, then the background name is converted.
          sceneVO.ReplacePlayerName ();
          sceneVO.ExtractCommand ();
          sceneVO.ConvertBGNameToPoem ();
        }

      }

      return storyVO;
    }
  }
}
