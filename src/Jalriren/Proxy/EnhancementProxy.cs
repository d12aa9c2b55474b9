/*
 * Raises a unit's enhancement on the server, either by spending the required items of one or more
 * enhancement steps or by spending a single ticket item. On success both paths update
 * achievements, deduct items locally, set the new enhancement_code and max_weapon_count, and
 * rebuild the unit's status. They then pick a random level-or-enhance-up voice for the unit. When
 * that voice has a label, its asset bundle is loaded behind the connection modal before the
 * callback runs; otherwise the callback runs at once, possibly with a null voice.
 */
using Jalriren.Core;
using Jalriren.Extensions;
using Jalriren.VO;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jalriren.Proxy
{
    public class EnhancementProxy : BaseProxy
    {
        public EnhancementProxy()
        {

        }

        public void Update(UnitVO unitVO, int afterEnhancementCode, List<EnhancementMasterVO> getEnhancementVOs, Action<UnitVO, VoiceMasterVO> callback)
        {
            //強化アイテム取得
            JsonData param = new JsonData();
            // enhancement_id is sent both in the body and in the URL path.
            param["id"] = unitVO.enhancement_id;
            param["enhancement_code"] = afterEnhancementCode;

            loader.PostJSON("/api/enhancements/" + unitVO.enhancement_id + ".json", param,
                delegate (JsonData json)
                {
                    //実績更新
                    App.proxy.achievementProxy.UpdateAchievement(json, "updated_achievements");

                    //所持アイテムを減らす
                    foreach (var enhanceVO in getEnhancementVOs)
                    {
                        // Every step in getEnhancementVOs is charged, so two steps that each need
                        // 3 of one item lower its num by 6. The amounts come from the master data
                        // held on the client, not from the response.
                        foreach (var enhanceItemVO in enhanceVO.required_item_masters)
                        {
                            var itemVO = App.core.items.FirstOrDefault(vo => vo.item_code == enhanceItemVO.item_code);

                            // A missing inventory entry is logged and skipped, so the remaining
                            // items are still deducted.
                            if (itemVO == null)
                            {
                                Debug.LogError("Cannot find item!: enhancement_code=" + enhanceVO.code + ", item_code=" + enhanceItemVO.item_code + ", count=" + getEnhancementVOs.Count);
                                continue;
                            }

                            itemVO.num -= enhanceItemVO.quantity;
                        }
                    }

                    unitVO.enhancement_code = afterEnhancementCode;
                    // This lookup runs after enhancement_code is assigned and is keyed by
                    // enhancement_level. A level absent from the dictionary makes it throw.
                    unitVO.max_weapon_count = MasterVO.Instance.EnhancementGradeMasterDic[unitVO.enhancement_level].max_weapon_count;
                    unitVO.ResetStatusVO();

                    VoiceMasterVO voice = null;
                    // Voices match when their kind is LEVEL_OR_ENHACE_UP and their kind_code
                    // equals the unit_code. When none match, voice stays null.
                    List<VoiceMasterVO> voices = MasterVO.Instance.voice_masters.Where(a => a.kind == (int)VoiceMasterVO.KIND_ENUM.LEVEL_OR_ENHACE_UP && a.kind_code == unitVO.unit_code).ToList();
                    if (voices.Count > 0)
                    {
                        voice = voices.Random();
                    }

                    // A voice with an empty label is treated like no voice, so no asset is loaded.
                    if (voice != null && !string.IsNullOrEmpty(voice.label))
                    {
                        // ユニット強化ボイスのアセットを読み込み
                        SceneLoader.Instance.ShowHTTPConnectionModal(AppLoader.MODAL_TYPE.NORMAL);
                        SceneLoader.Instance.LoadAssetBundleAsync(voice.voice_path, delegate (UnityEngine.Object asset)
                        {
                            // The callback runs inside the asset load's completion and before the
                            // modal is hidden.
                            callback(unitVO, voice);
                            SceneLoader.Instance.HideHTTPConnectionModal(false);
                        });
                    }
                    else
                    {
                        callback(unitVO, voice);
                    }
                });
        }

        public void UpdateUseTicket(UnitVO unitVO, string itemCode, int afterEnhancementCode, Action<UnitVO, VoiceMasterVO> callback)
        {
            //強化アイテム取得
            JsonData param = new JsonData();
            param["id"] = unitVO.enhancement_id;
            // Only the ticket's item_code is posted. afterEnhancementCode is applied locally after
            // success.
            param["item_code"] = itemCode;

            loader.PostJSON("/api/enhancements/" + unitVO.enhancement_id + "/update_by_item.json", param,
                delegate (JsonData json)
                {
                    //実績更新
                    App.proxy.achievementProxy.UpdateAchievement(json, "updated_achievements");

                    //所持アイテムを減らす
                    App.proxy.inventoryProxy.ReduceItem(itemCode, 1);

                    // Exactly one ticket is removed through ReduceItem; the rest of this handler
                    // matches Update.
                    unitVO.enhancement_code = afterEnhancementCode;
                    unitVO.max_weapon_count = MasterVO.Instance.EnhancementGradeMasterDic[unitVO.enhancement_level].max_weapon_count;
                    unitVO.ResetStatusVO();

                    VoiceMasterVO voice = null;
                    List<VoiceMasterVO> voices = MasterVO.Instance.voice_masters.Where(a => a.kind == (int)VoiceMasterVO.KIND_ENUM.LEVEL_OR_ENHACE_UP && a.kind_code == unitVO.unit_code).ToList();
                    if (voices.Count > 0)
                    {
                        voice = voices.Random();
                    }

                    if (voice != null && !string.IsNullOrEmpty(voice.label))
                    {
                        // ユニット強化ボイスのアセットを読み込み
                        SceneLoader.Instance.ShowHTTPConnectionModal(AppLoader.MODAL_TYPE.NORMAL);
                        SceneLoader.Instance.LoadAssetBundleAsync(voice.voice_path, delegate (UnityEngine.Object asset)
                        {
                            callback(unitVO, voice);
                            SceneLoader.Instance.HideHTTPConnectionModal(false);
                        });
                    }
                    else
                    {
                        callback(unitVO, voice);
                    }
                });
        }
    }
}
