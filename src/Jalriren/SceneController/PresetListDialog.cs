/*
 * Lists the party presets held by the PartyPreset singleton and lets the player add, apply, rename
 * and delete them, saving each change right away. Initialize stores the edited parties, an
 * optional TowerVO and an apply callback. ListUpdate then builds one row per preset, and each
 * row's buttons capture that preset's index. Adding and deleting change the saved list and rebuild
 * the rows, while renaming only updates the row text and the saved name. Applying checks tower
 * rules when a TowerVO was given. After a second confirmation it passes on a copy in which problem
 * units are set to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.Shared.UnitList;
using UnityEngine;
using UnityEngine.UI;
using PartyData = Jalriren.Core.PartyPreset.PartyData;

namespace Jalriren.SceneController
{
    public class PresetListDialog : DialogBase
    {
        /// <summary>
        /// resources カテゴリ一覧オブジェクトプール
        /// </summary>
        [SerializeField] Transform _objectPool;

        /// <summary>
        /// 画面外からスクロールするためのpresetボタン
        /// </summary>
        [SerializeField] PresetListItem _presetBase;

        /// <summary>
        /// プリセット名変更ダイアログファブ
        /// </summary>
        [SerializeField] GameObject _nameChangeDialogPrefab;

        /// <summary>
        /// セーブデータ個数表示
        /// </summary>
        [SerializeField] Text _presetNum;

        /// <summary>
        /// プリセット設定0個用テキスト
        /// </summary>
        [SerializeField] GameObject _nonPreset;

        /// <summary>
        /// 全セーブデータ最大値
        /// </summary>
        private const int cPRESET_MAX = 20;

        /// <summary>
        /// ロードセーブデータ用リスト
        /// </summary>
        private List<PresetListItem> _presetlistitem;

        /// <summary>
        /// クリック時の切り替え先となるPartyEditItemリスト
        /// </summary>
        private List<PartyEditItem> _editpartylist;

        /// <summary>
        /// 塔用ユニット情報
        /// </summary>
        private TowerVO _towerVO;

        /// <summary>
        /// プリセットデータ受け渡し用デリゲート
        /// </summary>
        private Action<PartyData> _callback;

        /// <summary>
        /// Only creates the component from the DialogManager prefab, so Initialize must still be
        /// called before the dialog is opened.
        /// </summary>
        public static PresetListDialog Build()
        {
            PresetListDialog dialog = Instantiate(DialogManager.presetListDialogPrefab).GetComponent<PresetListDialog>();
            return dialog;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="editPartyList">パーティエディットアイテムリスト</param>
        /// <param name="towerVO">塔用ユニット情報</param>
        public void Initialize(Action<PartyData> callback, List<PartyEditItem> editPartyList, TowerVO towerVO = null)
        {
            _presetlistitem = new List<PresetListItem>();
            // The template row stays hidden, and only its clones are shown.
            _presetBase.gameObject.SetActive(false);

            _editpartylist = editPartyList;
            _towerVO = towerVO;
            _callback = callback;

            ListUpdate();
        }

        /// <summary>
        /// 一覧表示の更新
        /// </summary>
        private void ListUpdate()
        {
            // プリセットリストの生成
            int num = 0;
            // Clears the rows from any earlier build. The object named exactly PresetListItem is
            // kept, but Unity appends (Clone) to instantiated copies, so every row made below is
            // removed on the next rebuild.
            foreach (Transform t in _objectPool)
            {
                if (t.name == "PresetListItem")
                {
                    continue;
                }
                Destroy(t.gameObject);
            }

            _presetlistitem = new List<PresetListItem>();

            foreach (var preset in SavableSingleton<PartyPreset>.Instance.preset_list)
            {
                // A per-iteration copy of num, so each button's closure keeps its own index rather
                // than the final count.
                int targetnum = num;
                GameObject presetItem = Instantiate(_presetBase.gameObject);
                // SetParent with false keeps the template's local layout instead of its world
                // position.
                presetItem.transform.SetParent(_objectPool, false);
                presetItem.SetActive(true);

                PresetListItem presetListItme = presetItem.GetComponent<PresetListItem>();
                // The index is set before the name, so an empty name falls back to a label built
                // from this index.
                presetListItme.SetTargetNum = targetnum;
                presetListItme.SetPresetName = preset.preset_name;

                // コールバック設定(クロージャを作成しておきます）
                presetListItme.GetExecButton.onClick.AddListener(() => OnClickExecPresetButton(targetnum));
                presetListItme.GetDeleteButton.onClick.AddListener(() => OnClickDeletePresetButton(targetnum));
                presetListItme.GetRenameButton.onClick.AddListener(() => OnClickRenamePresetButton(targetnum));

                _presetlistitem.Add(presetListItme);
                num++;
            }

            // For example, 3 saved presets show 3/20.
            _presetNum.text = SavableSingleton<PartyPreset>.Instance.preset_list.Count + "/" + cPRESET_MAX;

            _nonPreset.SetActive(SavableSingleton<PartyPreset>.Instance.preset_list.Count == 0);
        }

        /// <summary>
        /// プリセット追加時の挙動
        /// </summary>
        public void OnClickAddPresetButton()
        {
            Debug.Log("OnClickAddPresetButton target=" + SavableSingleton<PartyPreset>.Instance.preset_list.Count);

            // Checked when the button is pressed; the count is read again inside the confirm
            // action.
            if (SavableSingleton<PartyPreset>.Instance.preset_list.Count >= cPRESET_MAX)
            {
                Debug.Log("cPRESET_MAX 数以上プリセットがあるため保存できません");
                ShortMessage.Show("プリセットが設定できるのは" + cPRESET_MAX + "までです");
            }
            else
            {
                Action setFunc = () =>
                    {
                        Debug.Log(SavableSingleton<PartyPreset>.Instance.preset_list.Count + "番目に保存");
                        // The new preset goes at the end, so its index is the count before Add.
                        // For example, with 2 presets it lands at index 2 and is named with 3.
                        int targetNum = SavableSingleton<PartyPreset>.Instance.preset_list.Count;
                        SavableSingleton<PartyPreset>.Instance.preset_list.Add(new PartyData());
                        SavableSingleton<PartyPreset>.Instance.preset_list[targetNum].preset_name = "プリセット" + (targetNum + 1);
                        for (int i = 0; i < _editpartylist.Count; i++)
                        {
                            for (int j = 0; j < _editpartylist[i].unitList.Count; j++)
                            {
                                // Writes into existing slots by index, so a new PartyData must
                                // already hold a list for every party i and position j.
                                // supportUnitList is indexed with the same j, so it must be at
                                // least as long as unitList.
                                SavableSingleton<PartyPreset>.Instance.preset_list[targetNum].party_ids_list[i][j] = _editpartylist[i].unitList[j].unitId;
                                SavableSingleton<PartyPreset>.Instance.preset_list[targetNum].support_party_ids_list[i][j] = _editpartylist[i].supportUnitList[j].unitId;
                            }
                        }
                        SavableSingleton<PartyPreset>.Instance.Save();
                        // Rebuilds the rows so the new preset appears with buttons bound to its
                        // index.
                        ListUpdate();
                        ShortMessage.Show(SavableSingleton<PartyPreset>.Instance.preset_list[targetNum].preset_name + "を追加しました");
                    };

                YesNoDialog dialog = YesNoDialog.Build("プリセット追加", "現在のパーティをプリセットに追加します。\nよろしいですか？", setFunc, null, "決定", "戻る");
                DialogManager.Open(dialog);
            }
        }

        /// <summary>
        /// プリセット実行ボタン
        /// </summary>
        /// <param name="targetnum">実行するプリセットサーチ番号</param>
        private void OnClickExecPresetButton(int targetnum)
        {
            Debug.Log("OnClickExecPresetButton:" + targetnum);
            // When a problem is found, applying needs two confirmations: this one and a second
            // warning dialog.
            YesNoDialog dialog = YesNoDialog.Build("プリセット適用", SavableSingleton<PartyPreset>.Instance.preset_list[targetnum].preset_name + "を現在のパーティに適用します。\nよろしいですか？", delegate {

                // プリセットに含まれているかチェック、問題なし→-1、怪我したユニット＝0、属性外ユニット＝1
                List<int> unitIds = new List<int>();
                List<List<int>> unitIdsList = SavableSingleton<PartyPreset>.Instance.preset_list[targetnum].party_ids_list;
                // Flattens all party slots into one list; support units are not checked.
                unitIdsList.ForEach(a => unitIds.AddRange(a));
                var flag = ProblemUnitInPreset(unitIds);
                if (flag < 0)
                {
                    // 問題ないので、プリセットを適用
                    ShortMessage.Show(SavableSingleton<PartyPreset>.Instance.preset_list[targetnum].preset_name + "を適用しました");
                    // When there is no problem, the stored PartyData itself is passed on, not a
                    // copy.
                    _callback(SavableSingleton<PartyPreset>.Instance.preset_list[targetnum]);
                    Close();
                }
                else
                {
                    string message = string.Empty;
                    // 0 means an injured unit and 1 a restricted group; ProblemUnitInPreset
                    // returns the first of these it meets in slot order.
                    switch (flag)
                    {
                        case 0:
                            message = "負傷したユニットが含まれていますがよろしいですか?";
                            break;
                        case 1:
                            message = "制限されている勢力のユニットが含まれていますがよろしいですか?";
                            break;
                        default:
                            break;
                    }
                    // 問題あり
                    YesNoDialog test = YesNoDialog.Build("確認", message, delegate
                    {
                        // プリセットを適用
                        ShortMessage.Show(SavableSingleton<PartyPreset>.Instance.preset_list[targetnum].preset_name + "を適用しました");
                        // Passes a filtered copy in which injured or restricted units are replaced
                        // by 0. This is reached only when the flag is 0 or 1, which requires a
                        // non-null _towerVO.
                        _callback(GetPresetUnitIds(SavableSingleton<PartyPreset>.Instance.preset_list[targetnum]));
                        Close();
                    }, null, "決定", "戻る");
                    DialogManager.Open(test);
                }
            }, null, "決定", "戻る");
            DialogManager.Open(dialog);
        }

        /// <summary>
        /// 塔専用 負傷中のユニットが含まれていないかチェック
        /// </summary>
        /// <param name="unitIds"></param>
        /// <returns></returns>
        private int ProblemUnitInPreset(List<int> unitIds)
        {
            // Outside the tower, every preset is accepted.
            if (_towerVO == null)
            {
                return -1;
            }

            TowerGroupMasterVO towerGroupMaster = _towerVO.masterVO.currentTowerGroupMaster;

            // Stops at the first problem unit, so if an injured unit comes after a restricted one,
            // the result is 1.
            foreach (var unitId in unitIds)
            {
                var unit = App.core.unitVOs.FirstOrDefault(a => a.id == unitId);
                // 負傷中のチェック
                if (_towerVO.units.Exists(a => a.unit_id == unitId && a.IsDead))
                {
                    return 0;
                }
                // 属性チェック
                if (unit != null &&
                    towerGroupMaster != null &&
                    !towerGroupMaster.groups.Exists(a => a == unit.unitMaster.group))
                {
                    return 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// 塔専用 パーティユニットにすでに負傷中のユニットがいないかチェック
        /// </summary>
        /// <param name="partyData">PartyData</param>
        private PartyData GetPresetUnitIds(PartyData partyData)
        {
            // Relies on a new PartyData already holding a list at each index that is set below;
            // support units are passed on as they are.
            PartyData resultData = new PartyData();
            resultData.support_party_ids_list = partyData.support_party_ids_list;

            // Only party_ids_list is filtered, and each inner list is copied, so the saved preset
            // is left unchanged.
            for (int i = 0; i < partyData.party_ids_list.Count; i++)
            {
                List<int> unitIds = new List<int>(partyData.party_ids_list[i]);
                for (int j = 0; j < unitIds.Count; j++)
                {
                    var towerUnit = _towerVO.units.FirstOrDefault(a => a.unit_id == unitIds[j]);
                    var unit = App.core.unitVOs.FirstOrDefault(a => a.id == unitIds[j]);
                    TowerGroupMasterVO towerGroupMaster = _towerVO.masterVO.currentTowerGroupMaster;
                    // Uses the same two conditions as ProblemUnitInPreset, but sets every failing
                    // slot to 0 instead of stopping at the first.
                    if (towerUnit != null && towerUnit.IsDead ||
                        unit != null &&
                        towerGroupMaster != null && !towerGroupMaster.groups.Exists(a => a == unit.unitMaster.group))
                    {
                        unitIds[j] = 0;
                    }
                }
                resultData.party_ids_list[i] = unitIds;
            }
            return resultData;
        }

        /// <summary>
        /// プリセット削除の挙動
        /// </summary>
        private void OnClickDeletePresetButton(int targetnum)
        {
            YesNoDialog dialog = YesNoDialog.Build("プリセットの削除", "以下のプリセットを削除します、よろしいですか？\n" + SavableSingleton<PartyPreset>.Instance.preset_list[targetnum].preset_name, delegate
            {
                // ロードセーブを削除
                SavableSingleton<PartyPreset>.Instance.preset_list.RemoveAt(targetnum);
                SavableSingleton<PartyPreset>.Instance.Save();

                ListUpdate();
            }, null, "決定", "戻る");
            DialogManager.Open(dialog);
        }

        /// <summary>
        /// プリセットのリネーム
        /// </summary>
        private void OnClickRenamePresetButton(int targetnum)
        {
            PresetNameChangeDialog dialog = Instantiate(_nameChangeDialogPrefab).GetComponent<PresetNameChangeDialog>();
            // The closure keeps targetnum, and the name is applied only when the rename dialog
            // calls back.
            dialog.Initialize((string presetname) =>
            {
                PresetRename(targetnum, presetname);
            }, SavableSingleton<PartyPreset>.Instance.preset_list[targetnum].preset_name);
            DialogManager.Open(dialog);

        }

        /// <summary>
        /// プリセットをリネームして更新する
        /// </summary>
        /// <param name="targetnum">プリセットサーチ番号</param>
        /// <param name="name">新しいプリセット名</param>
        private void PresetRename(int targetnum, string name)
        {
            // Updates the row in place instead of rebuilding, which relies on the rows matching
            // preset_list order.
            _presetlistitem[targetnum].SetPresetName = name;
            SavableSingleton<PartyPreset>.Instance.preset_list[targetnum].preset_name = name;
            SavableSingleton<PartyPreset>.Instance.Save();

        }
    } 
}
