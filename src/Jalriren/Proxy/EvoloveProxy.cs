/*
 * Evolves a unit by one or more grades. The unit's matching item is looked up before the request.
 * On success the handler updates achievements, removes reduceNum of that item, raises grade by
 * levelUpCount and rebuilds the status. It then picks a random grade voice, which is loaded behind
 * the modal when it has a label, as in the enhancement flow.
 */
using Jalriren.Core;
using Jalriren.VO;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Models = Jalriren.VO;
using Jalriren.Extensions;

namespace Jalriren.Proxy
{
    public class EvoloveProxy : BaseProxy
    {
        public EvoloveProxy()
        {

        }

        public void Evolve(UnitVO unitVO, int reduceNum, int levelUpCount, Action<UnitVO, VoiceMasterVO> callback)
        {
            JsonData param = new JsonData();
            param ["id"] = unitVO.id;

            // Takes the first item master whose kind is 20 and whose kind_code, as text, equals
            // the unit_code string.
            ItemMasterVO katagamiItem = MasterVO.Instance.item_masters.FirstOrDefault(a => a.kind == 20 && a.kind_code.ToString() == unitVO.unit_code);

            loader.PostJSON("/api/evolves.json", param,

                delegate (JsonData json)
                {
                    //実績更新
                    App.proxy.achievementProxy.UpdateAchievement(json, "updated_achievements");

                    App.proxy.inventoryProxy.ReduceItem(katagamiItem.code, reduceNum);
                    // For example, grade 2 with levelUpCount 3 becomes 5; no cap is applied here.
                    unitVO.grade = unitVO.grade + levelUpCount;
                    unitVO.ResetStatusVO();

                    // limit_grade is read after grade and status are updated, and selects
                    // GRADE_LIMIT voices instead of GRADE_UP ones.
                    VoiceMasterVO.KIND_ENUM voiceKind = unitVO.limit_grade ? VoiceMasterVO.KIND_ENUM.GRADE_LIMIT : VoiceMasterVO.KIND_ENUM.GRADE_UP;
                    VoiceMasterVO voice = null;
                    List<VoiceMasterVO> voices = MasterVO.Instance.voice_masters.Where(a => a.kind == (int)voiceKind && a.kind_code == unitVO.unit_code).ToList();
                    if (voices.Count > 0)
                    {
                        voice = voices.Random();
                    }

                    if (voice != null && !string.IsNullOrEmpty(voice.label))
                    {
                        // ユニット進化（限界進化を含む）ボイスのアセットを読み込み
                        SceneLoader.Instance.ShowHTTPConnectionModal(AppLoader.MODAL_TYPE.NORMAL);
                        SceneLoader.Instance.LoadAssetBundleAsync(voice.voice_path, delegate (UnityEngine.Object asset)
                        {
                            // The callback runs before the modal is hidden, so the voice asset is
                            // already loaded when the caller plays it.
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
