/*
 * Routes entry into the Home scene. Load can run a login sequence first: an unseen login story,
 * then any login bonus. Otherwise it hands off to LoadScene, which asks SceneLoader to load
 * "Home". LoadScene's first callback picks the home master, sub NPC and login voice and registers
 * their asset bundle paths. Its second callback passes those picks to the new scene's controller,
 * which forwards them to HomeManager. When a login bonus qualifies, the bonus scene is loaded
 * instead of Home on that call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using Jalriren.VO;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.Core;
using Jalriren.Extensions;

using Scenes.Shared;
using Jalriren.SceneController;
using Scenes.Home;

namespace Jalriren.SceneController
{
    public class HomeSceneController : SceneControllerBase
    {
        [SerializeField]
        private HomeManager _manager;

        [SerializeField, Header("↓冬背景が終わったら不要")]
        private GameObject _startSnowGO;

        #region override
        public override string sceneName
        {
            get { return "Home"; }
        }

        /// <summary>
        /// Returning to this scene re-enters Home without the login sequence.
        /// </summary>
        public override Action returnThisScene
        {
            get { return () => Load(false); }
        }

        public override bool ableToReturnButton
        {
            get { return false; }
        }

        public override string headerTitle
        {
            get { return App.core.playerVO.name; }
        }

        public override string headerSubTitle
        {
            get { return string.Empty; }
        }

        protected override void Awake()
        {
            base.Awake();

            // Activates the snow object just before the scene is entered, and only when one is
            // assigned in the inspector.
            onBeforeEnter += () =>
            {
                if (_startSnowGO != null)
                {
                    _startSnowGO.SetActive(true);
                }
            };
        }
        #endregion override

        /// <summary>
        /// With login false this is the same as calling LoadScene directly. With login true, the
        /// first login story master available now is played first, but only if ShownData has not
        /// recorded its code and the player has already selected a clan. After the story, or when
        /// no story qualifies, a pending login bonus takes precedence over Home.
        /// </summary>
        public static void Load(bool login = false, Action callback = null)
        {
            if (login)
            {
                var loginStory = MasterVO.Instance.login_story_masters.FirstOrDefault(a => a.IsAvailable(App.Now));
                if (loginStory != null &&
                    !ShownData.Instance.login_story_codes.Contains(loginStory.code) &&
                    !App.core.playerVO.notSelectCurrentClanYet)
                {
                    App.proxy.storyProxy.PlayLoginStory(loginStory, () =>
                    {
                        // A qualifying login bonus diverts to the bonus scene, so Home is not
                        // loaded on this path.
                        if (CheckAndGoLoginBonus(callback)) return;
                        LoadScene(login, callback);
                    });
                    return;
                }

                if (CheckAndGoLoginBonus(callback))
                {
                    return;
                }

                LoadScene(login, callback);
            }
            else
            {
                LoadScene(login, callback);
            }
        }

        /// <summary>
        /// The main NPC is always the ERU entry. The sub NPC and login voice are captured by
        /// both callbacks, so they must be set in the first callback before Initialize reads them
        /// in the second.
        /// </summary>
        private static void LoadScene(bool login, Action callback = null)
        {
            // The ERU enum value as a string is both the NpcMasterDic key and the kind_code
            // matched by voice masters. The indexer on the next line throws if that entry is
            // missing.
            var mainNpcCode = ((int)NpcMasterVO.CODE.ERU).ToString();
            var npcMasterVO = MasterVO.Instance.NpcMasterDic[mainNpcCode];
            NpcMasterVO subNpcMasterVO = null;
            VoiceMasterVO loginVoice = null;

            SceneLoader.Instance.LoadSceneAsync("Home", controller =>
            {
                // Only home-touch voices with a non-empty label are registered for loading.
                var mainVoices = MasterVO.Instance.voice_masters.Where(a => a.kind_code == mainNpcCode && a.kind == (int)VoiceMasterVO.KIND_ENUM.TOUCH_HOME_SCENE && !string.IsNullOrEmpty(a.label));
                SceneLoader.Instance.loadAssetBundleNameList.AddRange(mainVoices.Select(a => a.voice_path));

                //HOMEで使用するmasterを探す
                var homeMaster = MasterVO.Instance.home_masters.FirstOrDefault(a => a.IsAvailable(true, default(DateTime)));
                // A master passing IsAvailable(true, ...) is preferred, and only if none does is
                // the first one passing IsAvailable(false, ...) used. If neither exists, no sub
                // NPC or background is registered.
                if (homeMaster == null)
                {
                    homeMaster = MasterVO.Instance.home_masters.FirstOrDefault(a => a.IsAvailable(false, default(DateTime)));
                }

                // A sub NPC code missing from NpcMasterDic leaves subNpcMasterVO null instead of
                // throwing, while the background below is still registered.
                if (homeMaster != null && MasterVO.Instance.NpcMasterDic.ContainsKey(homeMaster.sub_npc_code))
                {
                    subNpcMasterVO = MasterVO.Instance.NpcMasterDic[homeMaster.sub_npc_code];
                    var subVoices = MasterVO.Instance.voice_masters.Where(a => a.kind_code == homeMaster.sub_npc_code && a.kind == (int)VoiceMasterVO.KIND_ENUM.TOUCH_HOME_SCENE && !string.IsNullOrEmpty(a.label));
                    SceneLoader.Instance.loadAssetBundleNameList.AddRange(subVoices.Select(a => a.voice_path));
                }

                if (homeMaster != null)
                {
                    SceneLoader.Instance.loadAssetBundleNameList.Add(homeMaster.bgPath);
                }

                if (login)
                {
                    //変わらないアセットのロードを指示
                    var kindValue = VoiceMasterVO.GetVoiceKindValueByTime();
                    // The login voice belongs to the sub NPC only when a sub NPC exists and its
                    // code equals HomeNpc.Instance.npc_code. Otherwise it is picked for ERU, so a
                    // sub NPC whose code differs from HomeNpc's yields an ERU voice for the
                    // current time kind.
                    var isCorrectVoiceKind = subNpcMasterVO == null || subNpcMasterVO.code != HomeNpc.Instance.npc_code;
                    var targetNpcCode = !isCorrectVoiceKind ? subNpcMasterVO.code : mainNpcCode;
                    loginVoice = VoiceMasterVO.PickVoice((int)VoiceMasterVO.KIND_ENUM.LOGIN, kindValue, targetNpcCode);
                    // A voice with an empty label is still handed to Initialize, but its path is
                    // not registered.
                    if (loginVoice != null && !string.IsNullOrEmpty(loginVoice.label))
                    {
                        SceneLoader.Instance.loadAssetBundleNameList.Add(loginVoice.voice_path);
                    }
                }

                // clan_result_flg adds the clan result screen's BGM to the same list.
                if (App.core.playerVO.clan_result_flg)
                {
                    SceneLoader.Instance.loadAssetBundleNameList.Add(Scenes.Clan.ClanResultScreen.BGM_PATH);
                }
            }, controller =>
            {
                // The loaded scene's controller must be a HomeSceneController, because the cast
                // throws otherwise.
                var homeController = (HomeSceneController)controller;
                homeController.Initialize(npcMasterVO, subNpcMasterVO, loginVoice);
                if (callback != null)
                    callback();
            });
        }

        /// <summary>
        /// Keeps login bonuses whose master is common or available now. If any remain, it loads the
        /// bonus scene with them, runs callback right away and returns true so the caller skips
        /// Home. An empty result returns false with no side effects.
        /// </summary>
        private static bool CheckAndGoLoginBonus(Action callback)
        {
            var vailableLoginBonusList = App.core.loginBonusVOs.FindAll(a =>
            {
                return a.master.isCommon || a.master.IsAvailable(App.Now);
            });
            if (vailableLoginBonusList.Count > 0)
            {
                LoginBonusSceneController.Load(vailableLoginBonusList);
                if (callback != null)
                {
                    callback();
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hands the picks from LoadScene to HomeManager, so _manager must be assigned in the
        /// inspector.
        /// </summary>
        public void Initialize(NpcMasterVO npcMaster, NpcMasterVO subNpcMaster, VoiceMasterVO loginVoiceMaster)
        {
            _manager.Initialize(npcMaster, subNpcMaster, loginVoiceMaster);
        }
    }
}
