/*
 * Gathers the asset bundles a battle needs from the current battle data, loads them through
 * SceneLoader, and keeps the results in one dictionary keyed by name. Other battle code reads them
 * back with GetAsset. LoadAssetBundle walks enemies, party units and the voice masters to build a
 * set of bundle names, adding sound paths built from codes only when the manifest lists them. It
 * also picks one start voice and one win voice at random and remembers them. Everything lives on a
 * lazily created shared instance, so Clear drops one battle's references before another battle
 * fills it again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.VO;
using Jalriren.Extensions;

namespace Jalriren.Battle
{
    public class BattleAssets
    {
        /// <summary>
        /// Created on the first read of Instance and not replaced afterwards.
        /// </summary>
        static BattleAssets _instance;
        /// <summary>
        /// Keys are bundle names as returned by SceneLoader, or as requested in
        /// LoadAssetBundleAsync; a later load under the same name overwrites the earlier object.
        /// </summary>
        Dictionary<string, UnityEngine.Object> loadedAssets = new Dictionary<string, UnityEngine.Object>();

        public static BattleAssets Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new BattleAssets();
                }

                return _instance;
            }
        }

        VoiceMasterVO _startVoice;
        public VoiceMasterVO startVoice
        {
            get
            {
                return _startVoice;
            }
        }

        VoiceMasterVO _winVoice;
        public VoiceMasterVO winVoice
        {
            get
            {
                return _winVoice;
            }
        }

        /// <summary>
        /// Only forgets the references held here and the chosen voices; the dictionary object
        /// itself is reused.
        /// </summary>
        public void Clear()
        {
            loadedAssets.Clear();

            _startVoice = null;
            _winVoice = null;
        }
        public void SetAsset(string assetName,UnityEngine.Object asset)
        {
            // Uses the indexer, so registering the same name twice keeps the last object.
            loadedAssets[assetName] = asset;
        }

        /// <summary>
        /// Returns null both when nothing is stored under the name and when the stored object is
        /// not a T; for example, a Texture2D stored under a name and read with
        /// GetAsset&lt;GameObject&gt; gives null.
        /// </summary>
        public T GetAsset<T>(string assetName)where T:UnityEngine.Object
        {
            UnityEngine.Object outObject = null;
            if (loadedAssets.TryGetValue(assetName,out outObject))
            {
                return outObject as T;
            }

            return null;
        }

        /// <summary>
        /// startVoice and winVoice are set during this call, before loading starts; onFinish runs
        /// only after the loader has returned and its results are stored.
        /// </summary>
        public void LoadAssetBundle(Action onFinish)
        {
            // The manifest list is used to test the optional sound bundles, so names that have no
            // bundle are never requested.
            string[] allBundleNames = AssetBundleManager.AssetBundleManifest.GetAllAssetBundles();

            HashSet<string> assetBundleNameSet = new HashSet<string>();

            foreach (var enemy in App.core.currentBattleVO.enemy_unitVOs)
            {
                if (!assetBundleNameSet.Contains(enemy.chip_path))
                {
                    assetBundleNameSet.Add(enemy.chip_path);
                }

                enemy.effect_paths.ForEach(a => assetBundleNameSet.Add(a));
                enemy.effect_se_paths.ForEach(a => assetBundleNameSet.Add(a));

                // For an enemy whose replaced_graphic is "x", this looks for se_path +
                // "se_chip_x_attack" and its "_magic" twin.
                string attackSEPath = AssetBundlePaths.se_path+"se_chip_"+enemy.master.replaced_graphic+"_attack";
                string magicSEPath = AssetBundlePaths.se_path + "se_chip_" + enemy.master.replaced_graphic + "_magic";

                if (allBundleNames.Contains(attackSEPath))
                {
                    assetBundleNameSet.Add(attackSEPath);
                }
                if (allBundleNames.Contains(magicSEPath))
                {
                    assetBundleNameSet.Add(magicSEPath);
                }
            }
            
            assetBundleNameSet.Add(App.core.currentBattleVO.bgPath);

            foreach (var party in App.core.currentBattleVO.battle_partyVOs)
            {
                foreach (var unit in party.unitVOs)
                {
                    // Face icons are loaded only for units in the first-order party, while battle
                    // faces and chips are loaded for every unit.
                    if (unit.in_first_order_party)
                    {
                        assetBundleNameSet.Add(unit.face_icon_image_path);
                    }
                    
                    assetBundleNameSet.Add(unit.battle_face_image_path);

                    assetBundleNameSet.Add(unit.chip_path);

                    // BuildEffects fills the unit's effect path lists that are read just below, so
                    // it has to run first.
                    unit.BuildEffects();

                    if (unit.effect_paths != null)
                    {
                        unit.effect_paths.ForEach(a => assetBundleNameSet.Add(a));
                    }

                    if (unit.effect_se_paths != null)
                    {
                        unit.effect_se_paths.ForEach(a => assetBundleNameSet.Add(a));
                    }

                    if (unit.settedActiveAbilityVOs.Exists(a=> MasterVO.Instance.ActiveAbilityMasterDic.ContainsKey(a.master.special_ability_code)))
                    {
                        assetBundleNameSet.Add(unit.battle_face_image_path);
                    }

                    string attackSEPath = AssetBundlePaths.se_path + "se_battleunit_" + unit.unit_code + "_attack";

                    if (allBundleNames.Contains(attackSEPath))
                    {
                        assetBundleNameSet.Add(attackSEPath);
                    }
                }
            }

            var units = App.core.currentBattleVO.battle_partyVOs.SelectMany(a => a.unitVOs);

            // Candidates are win voices with a non-empty label whose kind_code is ERU or matches
            // the master code of at least one party unit.
            var winVoices = MasterVO.Instance.voice_masters.Where(a => a.kind == (int)VoiceMasterVO.KIND_ENUM.WIN_BATTLE && !string.IsNullOrEmpty(a.label))
                .Where(_ => _.kind_code == NpcMasterVO.CODE.ERU.ToString() || units.Count(unit => unit.unitMaster.code == _.kind_code) > 0)
                                                                   .ToList();
            if (winVoices.Count > 0)
            {
                // One candidate is picked through the Random extension, and its result is
                // null-checked before the voice path is added.
                _winVoice = winVoices.Random();
                if(_winVoice != null)
                {
                    assetBundleNameSet.Add(_winVoice.voice_path);
                }
            }

            // Applies the same filter as for the win voices, this time to start voices.
            var startVoices = MasterVO.Instance.voice_masters.Where(a => a.kind == (int)VoiceMasterVO.KIND_ENUM.START_BATTLE && !string.IsNullOrEmpty(a.label))
                                                        .Where(_ => _.kind_code == NpcMasterVO.CODE.ERU.ToString() || units.Count(unit => unit.unitMaster.code == _.kind_code) > 0)
                                                                               .ToList();
            if (startVoices.Count > 0)
            {
                _startVoice = startVoices.Random();
                if (_startVoice != null)
                {
                    assetBundleNameSet.Add(_startVoice.voice_path);
                }
            }

            Debug.unityLogger.Log("BattleAssets", "Count:" + assetBundleNameSet.Count);
            // With nothing to load and a callback set, the callback runs at once and the loader is
            // not called.
            if (assetBundleNameSet.Count == 0 && onFinish != null)
            {
                onFinish();
                return;
            }
            
            // realtimeSinceStartup is unscaled, so the logged load time ignores Time.timeScale.
            var startTime = Time.realtimeSinceStartup;

            LoadAssetBundlesAsync(assetBundleNameSet.Distinct().ToList(), () =>
            {
                if (onFinish != null)
                {
                    onFinish();
                    // The load time is logged only when a callback was given.
                    Debug.unityLogger.Log("BattleAssets", "Load time:" + (Time.realtimeSinceStartup - startTime));
                }
            });
        }

        /// <summary>
        /// Copies every entry the loader returns into loadedAssets, overwriting any entry with the
        /// same key, and then calls back.
        /// </summary>
        void LoadAssetBundlesAsync(List<string> assetBundleNameList,Action callback)
        {
            SceneLoader.Instance.LoadAssetBundlesAsync(assetBundleNameList,loadAssetDic=>
            {
                foreach(var kv in loadAssetDic)
                {
                    if (loadedAssets.Keys.Contains(kv.Key))
                    {
                        loadedAssets[kv.Key] = kv.Value;
                    }
                    else
                    {
                        loadedAssets.Add(kv.Key,kv.Value);
                    }
                }
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Stores the loaded object under the requested bundle name rather than under a key from
        /// the loader, and passes that stored object to the callback. The returned IDisposable
        /// comes straight from SceneLoader.
        /// </summary>
        public IDisposable LoadAssetBundleAsync(string assetBundleName, Action<UnityEngine.Object> callback = null)
        {
            return SceneLoader.Instance.LoadAssetBundleAsync(assetBundleName, (loadAssetDic) =>
            {
                if (loadedAssets.Keys.Contains(assetBundleName))
                {
                    loadedAssets[assetBundleName] = loadAssetDic;
                }
                else
                {
                    loadedAssets.Add(assetBundleName, loadAssetDic);
                }
                if (callback != null)
                {
                    callback(loadedAssets[assetBundleName]);
                }
            });
        }
    }
}
