/*
 * Builds the clan achievement screen for one clan battle code. Initialize keeps the achievement
 * masters of kinds 60 to 63, shows the clan and the NPC and message of the first available period,
 * and creates one tab per tab group of that battle's period masters. Each tab calls UpdateContent,
 * which shows either a title banner or one scroll row per achievement group. Row clicks open the
 * raid quest info screen or the skill detail view, depending on kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UniLinq;
using Jalriren.SceneController;
using Jalriren.VO;
using Jalriren.Core;
using Scenes.Matching;
using Scenes.Book;
using Scenes.Home.Achievement;
using Scenes.Shared.Icon;
using Scenes.Shared;

namespace Scenes.Home.ClanAchievement
{
    public class ClanAchievementScreen : ScreenBase
    {
        [SerializeField]
        private ClanAchievementScrollView _clanListScrollView;
        [SerializeField]
        private GameObject _tabPrefab;
        [SerializeField]
        private ToggleGroup _tabToggleGroup;
        [SerializeField]
        private GameObject _titleContent;
        [SerializeField]
        private RawImage _titleImage;
        [SerializeField]
        private RawImage _npcImage;
        [SerializeField]
        private Jalriren.Util.FaceSceneController _faceSceneController;
        [SerializeField]
        private Text _npcName;
        [SerializeField]
        private Text _message;
        [SerializeField]
        private ClanInfo _clan;
        [SerializeField]
        private GameObject _raidQuestInfoScreeenPrefab;
        [SerializeField]
        private GameObject _skillInfoPrefab;

        private string _clanBattleCode;

        /// <summary>
        /// Filled once in Initialize and narrowed per tab in UpdateContent.
        /// </summary>
        private List<AchievementMasterVO> _achievementMasters;

        private List<ClanPeriodMasterVO> _clanPeriodMasters;
        public List<ClanPeriodMasterVO> clanPeriodMasters
        {
            get
            {
                // The filter runs once and is cached, so _clanBattleCode must be set before the
                // first read. Otherwise a list filtered on null is kept for the life of the
                // screen.
                if (_clanPeriodMasters == null)
                {
                    _clanPeriodMasters = MasterVO.Instance.clan_period_masters.FindAll(a => a.clan_battle_code == _clanBattleCode);
                }
                return _clanPeriodMasters;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(string clanBattleCode)
        {
            _clanBattleCode = clanBattleCode;

            _achievementMasters = MasterVO.Instance.achievement_masters.FindAll(a => a.kind == 61 || a.kind == 62 || a.kind == 60 || a.kind == 63);

            _clan.Set(App.core.playerVO.clan_code);

            SetNpcAndMessage();

            // Tabs come last so that the tab selected for the current time can call UpdateContent
            // with _achievementMasters already filled.
            CreatePeriodTab();
        }

        /// <summary>
        /// タブを作る
        /// </summary>
        private void CreatePeriodTab()
        {
            // Period masters sharing a tab_group_code merge into one tab whose range runs from the
            // earliest beginningAt to the latest endAt. The title and image come from the group's
            // first master. For example, periods from the 1st to the 3rd and from the 4th to the
            // 7th give one tab from the 1st to the 7th.
            var dic = new Dictionary<string, ClanPeriodTabData>();
            foreach (var master in clanPeriodMasters)
            {
                if (dic.ContainsKey(master.tab_group_code))
                {
                    ClanPeriodTabData group = dic[master.tab_group_code];
                    if (master.beginningAt <= group.beginningDateTime)
                    {
                        group.beginningDateTime = master.beginningAt;
                    }
                    if (group.endDateTime <= master.endAt)
                    {
                        group.endDateTime = master.endAt;
                    }
                }
                else
                {
                    ClanPeriodTabData a = new ClanPeriodTabData();
                    a.beginningDateTime = master.beginningAt;
                    a.endDateTime = master.endAt;
                    a.title = master.tab_name;
                    a.image_name = master.image_name;
                    a.onClick = UpdateContent;

                    dic.Add(master.tab_group_code, a);
                }
            }

            DateTime now = App.Now;
            // Tabs are built newest first and each one is moved to the front, so the final order
            // is oldest first, ahead of the template. For example, starts of the 15th, 8th and 1st
            // end up ordered 1, 8, 15.
            List<ClanPeriodTabData> list = dic.Values.OrderByDescending(a => a.beginningDateTime).ToList();
            foreach (ClanPeriodTabData vo in list)
            {
                ClanPeriodTab tab = Instantiate(_tabPrefab, _tabPrefab.transform.parent).GetComponent<ClanPeriodTab>();
                tab.transform.SetAsFirstSibling();
                tab.Initialize(vo, _tabToggleGroup);
                tab.gameObject.SetActive(true);

                // A tab whose range contains now, with both bounds inclusive, is checked and its
                // content is loaded at once. If no tab covers now, none is selected.
                if (vo.beginningDateTime <= now && now <= vo.endDateTime)
                {
                    tab.GetComponent<Toggle>().isOn = true;
                    vo.onClick(vo);
                }else
                {
                    tab.GetComponent<Toggle>().isOn = false;
                }
            }
        }

        /// <summary>
        /// 中身を更新する
        /// </summary>
        private void UpdateContent(ClanPeriodTabData data)
        {
            // A master belongs to a tab only when its beginningAt and endAt equal the tab's merged
            // range exactly.
            var bs = _achievementMasters.FindAll(a => data.beginningDateTime == a.beginningAt
                && data.endDateTime == a.endAt);

            // With no matching masters, the title banner is shown instead of the list, and the
            // image stays hidden until its asset bundle texture has loaded.
            if (bs.Count == 0)
            {
                // バナー表示
                _titleContent.SetActive(true);
                _clanListScrollView.gameObject.SetActive(false);

                _titleImage.enabled = false;
                SceneLoader.Instance.LoadAssetBundleAsync(Jalriren.Core.AssetBundle.AssetBundlePaths.clan_achievement_title_path + data.image_name, (asset) =>
                {
                    _titleImage.texture = (Texture2D)asset;
                    _titleImage.enabled = true;
                });
            }
            else
            {
                // 一覧表示
                _titleContent.SetActive(false);

                // 進行中で任務のグループ数が達成数最大と等しい場合は最大値のものを表示
                // それ以外は未完了で最小値のものを表示
                var list = new List<AchievementListItemData>();
                var dic = new Dictionary<string, List<AchievementMasterVO>>();
                foreach (var b in bs)
                {
                    if (dic.ContainsKey(b.group_code))
                    {
                        dic[b.group_code].Add(b);
                    }
                    else
                    {
                        var achievements = new List<AchievementMasterVO>();
                        achievements.Add(b);
                        dic.Add(b.group_code, achievements);
                    }
                }

                var bids = new List<AchievementMasterVO>();
                foreach (var dicItem in dic.Values)
                {
                    // A fully completed group shows its largest kind_amount. Otherwise it shows
                    // the smallest kind_amount among entries whose status is below COMPLETED,
                    // taking the first entry in the group with that amount. For example, amounts
                    // 10, 20 and 30 with 10 completed show 20; with all three completed, 30 is
                    // shown.
                    if (dicItem.All(a => a.status == (int)AchievementVO.STATUS.COMPLETED))
                    {
                        var maxAmount = dicItem.Max(a => a.kind_amount);
                        bids.Add(dicItem.FirstOrDefault(a => a.kind_amount == maxAmount));
                    }
                    else
                    {
                        var minAmount = dicItem.Where(a => a.status < (int)AchievementVO.STATUS.COMPLETED).Min(a => a.kind_amount);
                        bids.Add(dicItem.FirstOrDefault(a => a.kind_amount == minAmount));
                    }
                }

                foreach (var b in bids)
                {
                    var a = new AchievementListItemData();
                    a.achievementVO = b;
                    // Kinds 61 and 63 open the raid quest for the enemy in kind_code, and kind 62
                    // opens the skill detail. Other kinds, such as 60, do nothing on click.
                    a.onClick = (m) =>
                    {
                        if (m.kind == 61 || m.kind == 63)
                        {
                            OpenRaidEnemyUnitScreen(m.kind_code);
                        }
                        else if (m.kind == 62)
                        {
                            OpenLimitBreakInfo(int.Parse(m.kind_code));
                        }
                    };
                    list.Add(a);
                }

                // OrderBy on a bool puts false first and keeps ties in their order, so open rows
                // come before completed ones.
                list = list.OrderBy(a => a.achievementVO.status == (int)AchievementVO.STATUS.COMPLETED).ToList();

                _clanListScrollView.Init(list);
                _clanListScrollView.gameObject.SetActive(true);
            }
        }

        private void SetNpcAndMessage()
        {
            // Takes the first period master that IsAvailable accepts. If there is none, the NPC
            // image, name and message keep their current values.
            var a = clanPeriodMasters.Find(b => b.IsAvailable());
            if (a != null)
            {
                var npcMaster = MasterVO.Instance.NpcMasterDic[a.npc_code];

                // The image stays hidden until the face texture loads, and stays hidden if the
                // loaded asset is null.
                _npcImage.enabled = false;
                SceneLoader.Instance.LoadAssetBundleAsync(
                    npcMaster.ShopFacePath, (asset) =>
                    {
                        if (asset != null)
                        {
                            _npcImage.texture = (Texture2D)asset;
                            _npcImage.enabled = true;
                        }
                    });

                _npcName.text = npcMaster.name;
                _message.text = a.npc_message.Replace(GameInfoVO.PLAYER_NAME_REPLACEMENT, App.core.playerVO.name);
            }
        }

        /// <summary>
        /// スキルの詳細を開く
        /// </summary>
        private void OpenLimitBreakInfo(int code)
        {
            // Placed under the screen's parent. The callback passed to SetEvent destroys this
            // instance.
            BookSkillDetailInfo info = Instantiate(_skillInfoPrefab, transform.parent).GetComponent<BookSkillDetailInfo>();
            info.SetEvent(null, () => Destroy(info.gameObject));
            info.SetData(code);
        }

        /// <summary>
        /// 敵ユニットのボス詳細を開く
        /// </summary>
        private void OpenRaidEnemyUnitScreen(string enemyUnitCode)
        {
            var enemyMaster = MasterVO.Instance.EnemyUnitMasterDic[enemyUnitCode];
            // Enumerable.First throws when no raid master has this enemy, or when no raid quest
            // has it as its first enemy unit.
            var raidMaster = MasterVO.Instance.raid_masters
                .First(a => a.enemyUnitMaster.code == enemyMaster.code);
            var questMaster = MasterVO.Instance.quest_masters
                .First(a => a.target_kind == (int)QuestMasterVO.TARGET_KIND.RAID && a.enemyUnitMasters[0].code == raidMaster.enemyUnitMaster.code);

            if (questMaster.ableToEnter)
            {
                // Dialog children stay hidden while the raid info screen is open, and the close
                // callback passed to Initialize shows them again.
                DialogManager.SetChildObjectsActive(false);
                RaidQuestInfoScreen dialog = Instantiate(_raidQuestInfoScreeenPrefab).GetComponent<RaidQuestInfoScreen>();
                dialog.Initialize(questMaster, () =>
                {
                    DialogManager.SetChildObjectsActive(true);
                });
                ScreenManager.Open(dialog);
            }
            else
            {
                string message = "以下のクエストをクリア後に解放されます。\n\n";
                // Each required quest adds one bullet line with the area name and the quest name,
                // joined by a slash.
                questMaster.required_quest_codes.ForEach(a => { message += "・" + MasterVO.Instance.QuestMasterDic[a].areaMaster.name + "/" + MasterVO.Instance.QuestMasterDic[a].name + "\n"; });
                ConfirmDialog dialog = ConfirmDialog.Build("確認", message, null, "決定");
                DialogManager.Open(dialog);
            }
        }

        public void OnClickReturnButton()
        {
            ScreenManager.Return();
        }
    }
}
