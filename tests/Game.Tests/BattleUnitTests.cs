using System.Collections.Generic;
using System.Linq;
using Jalriren.Battle;
using Jalriren.Battle.BattleInfo;
using Jalriren.Battle.UI;
using Jalriren.Battle.Unit;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using BuffKinds = Jalriren.VO.ActiveAbilityEffectMasterVO.BuffKinds;

namespace Game.Tests
{
	/// The battle units' rules: buffs, damage, death and the win (BattleUnitBase through a
	/// PlayerBattleUnit set up with its chip), the ATB gauge that orders the turns, and the battle
	/// UI parts that show them: the skill name, the buff window and the faces.
	[Collection("client")]
	public class BattleUnitTests
	{
		/// <summary>
		/// The shared client, used to sign in and to run frames until a condition holds.
		/// </summary>
		readonly ClientFixture client;
		public BattleUnitTests(ClientFixture client) { this.client = client; }

		/// Runs test with another player's unit in a solo battle's scene: the battle's chip asset
		/// is loaded and the unit built by its own Initialize, off the field (inactive).
		void WithUnit(System.Action<PlayerBattleUnit, SoloBattle> test)
		{
			client.EnsureSignedIn();
			// The current battle is saved here and put back in the finally block, so no other test
			// sees this one's battle.
			var battleVO = App.core.currentBattleVO;
			App.core.currentBattleVO = new BattleVO { battleType = BattleVO.BattleType.SOLO };
			App.core.currentRaidBattle = null;
			var battle = new SoloBattle();
			App.core.currentSoloBattle = battle;
			var scene = BattleRuleTests.BattleScene(battle);
			// player_id 2 makes this unit belong to a player other than the one signed in.
			var unitVO = App.proxy.unitProxy.BuildOrUpdateUnitVO(JsonMapper.ToObject(
				"{\"id\": 901, \"player_id\": 2, \"name\": \"Swordswoman\", \"unit_code\": \"101\", \"job_level\": 1, \"grade\": 1, \"enhancement_code\": 0, \"active_abilities\": []}"));
			var party = new BattlePartyVO { player_id = 2, party_index = 2, unitVOs = { unitVO } };
			App.core.currentBattleVO.battle_partyVOs.Add(party);
			// An empty object is registered under the unit's chip_path, so Initialize finds its
			// chip without downloading anything.
			var chip = new GameObject("chip");
			BattleAssets.Instance.SetAsset(unitVO.chip_path, chip);
			var unitGO = new GameObject("PlayerBattleUnit");
			// The object is made inactive before the unit is added, so the unit stays off the
			// field.
			unitGO.SetActive(false);
			unitGO.transform.SetParent(scene.unitManager.transform, false);
			var unit = unitGO.AddComponent<PlayerBattleUnit>();
			unit.Initialize(unitGO, unitVO, party);
			try
			{
				test(unit, battle);
			}
			finally
			{
				// The finally block undoes the setup in reverse: the scene, the chip, the asset
				// table, then the battle on App.core.
				Object.Destroy(scene.gameObject);
				Object.Destroy(chip);
				BattleAssets.Instance.Clear();
				App.core.currentSoloBattle = null;
				App.core.currentBattleVO = battleVO;
			}
		}

		/// <summary>
		/// start true begins a buff and false ends it; attr holds the buff's attribute.
		/// </summary>
		static Buff Buff(BuffKinds kind, int attr, bool start)
		{
			return new Buff { kind = (int)kind, attr = attr, start = start };
		}

		[Fact]
		public void BuffsKeepOneEntryAKindButOneResistAnAttributeAndEndOnlyOnTheirOwnAttribute()
		{
			WithUnit((unit, battle) => {
				// The second Silence (attribute 2) adds no entry of its own. It goes into the
				// first entry's exAttrList, while each Resist attribute gets its own entry.
				unit.BuffNotify(Buff(BuffKinds.Silence, 1, true));
				unit.BuffNotify(Buff(BuffKinds.Silence, 2, true));
				unit.BuffNotify(Buff(BuffKinds.Resist, 10, true));
				unit.BuffNotify(Buff(BuffKinds.Resist, 11, true));
				Assert.Equal(new[] { (BuffKinds.Silence, 1), (BuffKinds.Resist, 10), (BuffKinds.Resist, 11) },
					unit.buffList.ConvertAll(b => ((BuffKinds)b.kind, b.attr)));
				Assert.Equal(new[] { 2 }, unit.buffList[0].exAttrList);
				Assert.True(unit.unitVO.hasSilence);

				// the attribute held only as an extra one ends nothing
				unit.BuffNotify(Buff(BuffKinds.Silence, 2, false));
				Assert.True(unit.HasBuff(BuffKinds.Silence));
				unit.BuffNotify(Buff(BuffKinds.Silence, 1, false));
				Assert.False(unit.HasBuff(BuffKinds.Silence));
				Assert.False(unit.unitVO.hasSilence);

				// a sync carries its buffs
				unit.unitVO.battle_real_hp = 100;
				// The HP is set to match the sync, so the sync changes only the buffs. The Bind
				// start in its list then sets hasBind.
				unit.SyncUnit(new Jalriren.Battle.BattleInfo.Unit { real_hp = 100, max_hp = 100, unixTime = 1, buffs = new List<Buff> { Buff(BuffKinds.Bind, 0, true) } });
				Assert.True(unit.unitVO.hasBind);
			});
		}

		[Fact]
		public void ResistBuffsOfTwoMagicAttributesShareOneRowOfTheBuffWindowThatNamesBoth()
		{
			WithUnit((unit, battle) => {
				// Makes a child object that holds a single component of type T.
				T Part<T>(GameObject parent) where T : Component
				{
					var go = new GameObject(typeof(T).Name);
					go.transform.SetParent(parent.transform, false);
					return go.AddComponent<T>();
				}
				var icons = new GameObject("BuffIconAsset");
				// A BuffIconAsset is put in the scene for the rows to use. The finally block
				// clears its _instance as well as destroying it.
				icons.AddComponent<Scenes.ExpeditionMenu.Battle.BuffIconAsset>();
				var row = new GameObject("BuffEffectItem");
				var item = row.AddComponent<BuffEffectItem>();
				SceneParts.SetField(item, "_buffIcon", Part<RawImage>(row));
				SceneParts.SetField(item, "_buffNameText", Part<Text>(row));
				var description = Part<Text>(row);
				description.name = "Description";
				SceneParts.SetField(item, "_descriptionText", description);
				var manager = battle.uiManager.buffEffectManager;
				var window = manager.gameObject;
				SceneParts.SetField(manager, "_buffWindow", Part<RectTransform>(window).gameObject);
				SceneParts.SetField(manager, "_hidePanelGO", Part<RectTransform>(window).gameObject);
				SceneParts.SetField(manager, "_noBuffText", Part<RectTransform>(window).gameObject);
				SceneParts.SetField(manager, "_animator", Part<Animator>(window));
				SceneParts.SetField(manager, "_nameText", Part<Text>(window));
				var rows = Part<RectTransform>(window);
				SceneParts.SetField(manager, "_buffItemParent", rows);
				// The row built above is the prefab the manager copies for each buff row.
				SceneParts.SetField(manager, "_buffItemPrefab", row);
				try
				{
					// The window is opened before the buffs arrive, so the rows come from the
					// notifications.
					manager.OpenBuffWindow(unit);
					unit.BuffNotify(Buff(BuffKinds.Resist, 10, true));
					unit.BuffNotify(Buff(BuffKinds.Resist, 11, true));
					// Resist on attributes 10 and 11 gives one row, whose description names both
					// attributes in one sentence.
					var shown = Assert.Single(rows.GetComponentsInChildren<BuffEffectItem>());
					Assert.Equal("水、炎耐性が一定時間下降する。", shown.transform.Find("Description").GetComponent<Text>().text);
				}
				finally
				{
					Object.Destroy(icons);
					Object.Destroy(row);
					Scenes.ExpeditionMenu.Battle.BuffIconAsset._instance = null;
				}
			});
		}

		[Fact]
		public void DamageShowsOnTheNextFrameHealingAtOnceOlderSnapshotsAreDroppedAndDeathWaitsForPendingHits()
		{
			WithUnit((unit, battle) => {
				var vo = unit.unitVO;
				// Both HP values start at 300.
				vo.battle_real_hp = vo.real_hp = 300;
				// A hit to 120 at unixTime 10 changes battle_real_hp at once. The shown real_hp
				// and statusVO.hp stay at 300 until the next frame.
				unit.SyncUnit(new Jalriren.Battle.BattleInfo.Unit { real_hp = 120, max_hp = 300, unixTime = 10 });
				Assert.Equal((120, 300, 300, true), (vo.battle_real_hp, vo.real_hp, vo.statusVO.hp, vo.alive));
				unit.onEnterFrame();
				Assert.Equal(120, vo.real_hp);
				// Healing to 200 at unixTime 11 shows in real_hp without waiting for a frame.
				unit.SyncUnit(new Jalriren.Battle.BattleInfo.Unit { real_hp = 200, max_hp = 300, unixTime = 11 });
				Assert.Equal(200, vo.real_hp);
				// This snapshot is at unixTime 5, older than 11, so it is dropped and
				// battle_real_hp stays at 200.
				unit.SyncUnit(new Jalriren.Battle.BattleInfo.Unit { real_hp = 50, max_hp = 300, unixTime = 5 });
				Assert.Equal(200, vo.battle_real_hp);

				// into the battle (NONE, BATTLE_IN, BATTLE_IN_WAIT, BATTLE_START), then a pending hit
				for (var i = 0; i < 3; i++) unit.onEnterFrame();
				// Marks a hit as pending. Death at 0 HP clears alive, but the unit waits in
				// BATTLE_DEAD_SUBSCRIPTION until the pending hit is released.
				unit.SetAttackWaitCount(true);
				unit.SyncUnit(new Jalriren.Battle.BattleInfo.Unit { real_hp = 0, max_hp = 300, unixTime = 12 });
				Assert.False(vo.alive);
				unit.onEnterFrame();
				unit.onEnterFrame();
				Assert.Equal("BATTLE_DEAD_SUBSCRIPTION", unit.modeName);
				unit.SetAttackWaitCount(false);
				unit.onEnterFrame();
				Assert.Equal("BATTLE_DEAD", unit.modeName);
			});
		}

		[Fact]
		public void AUnitWhoseWinMotionEndsAtOnceFinishesItsWin()
		{
			WithUnit((unit, battle) => {
				// Any enemy code from the master table will do; the chip is an empty object
				// registered under a made-up path.
				var enemyVO = new EnemyUnitVO { code = App.core.enemyUnitMasterDic.Keys.First(), chip_path = "enemy_chip", pos = 1 };
				var chip = new GameObject("enemy chip");
				BattleAssets.Instance.SetAsset(enemyVO.chip_path, chip);
				var enemyGO = new GameObject("EnemyBattleUnit");
				enemyGO.SetActive(false);
				enemyGO.transform.SetParent(battle.unitManager.transform, false);
				var enemy = enemyGO.AddComponent<EnemyBattleUnit>();
				enemy.shaked = new GameObject("shaked");
				enemy.shaked.transform.SetParent(enemyGO.transform, false);
				enemy.Initialize(enemyVO);
				try
				{
					// With an empty chip the win motion has nothing to play, so one frame after
					// Won the unit is expected to be finished.
					enemy.onEnterFrame();
					enemy.Won();
					enemy.onEnterFrame();
					Assert.True(enemy.IsFinish());
				}
				finally
				{
					Object.Destroy(chip);
				}
			});
		}

		[Fact]
		public void UnitStaysOnTheFieldOnlyWhileItIsAnActiveUnitOfTheBattle()
		{
			WithUnit((unit, battle) => {
				var others = App.proxy.unitProxy.BuildOrUpdateUnitVO(JsonMapper.ToObject(
					"{\"id\": 902, \"player_id\": 2, \"unit_code\": \"102\", \"job_level\": 1, \"grade\": 1, \"enhancement_code\": 0, \"active_abilities\": []}"));
				// While only another unit is active, SetObjectActivation keeps this unit inactive.
				// Once its own VO is in active_unitVOs, it becomes active.
				App.core.currentBattleVO.active_unitVOs.Add(others);
				unit.SetObjectActivation();
				Assert.False(unit.gameObject.activeSelf);
				App.core.currentBattleVO.active_unitVOs.Add(unit.unitVO);
				unit.SetObjectActivation();
				Assert.True(unit.gameObject.activeSelf);
			});
		}

		[Fact]
		public void AFaceInitializedWithNoUnitIsClearedAndShowsNoUnit()
		{
			var go = new GameObject("Face");
			var face = go.AddComponent<Face>();
			// One Image serves as both gauges. fillAmount starts at 0.5, so clearing it to 0 can
			// be seen.
			var hpGauge = go.AddComponent<Image>();
			hpGauge.fillAmount = 0.5f;
			SceneParts.SetField(face, "hpGauge", hpGauge);
			SceneParts.SetField(face, "mpGauge", hpGauge);
			SceneParts.SetField(face, "hpText", go.AddComponent<Scenes.Shared.ImageNum>());
			SceneParts.SetField(face, "mpText", go.AddComponent<Scenes.Shared.ImageNum>());
			try
			{
				face.Initialize(null);
				Assert.Null(face.unitInfo);
				Assert.Equal(0f, hpGauge.fillAmount);
			}
			finally
			{
				Object.Destroy(go);
			}
		}

		[Fact]
		public void AStanceNameShownSoonAfterASkillNameStaysOnScreenUntilHidden()
		{
			// timeScale is saved and restored, because Time is shared by every test.
			var timeScale = Time.timeScale;
			var go = new GameObject("BattleSkillWord");
			var word = go.AddComponent<BattleSkillWord>();
			SceneParts.SetField(word, "_skillNameText", go.AddComponent<Text>());
			try
			{
				// Game time advances by ten times the real time between frames, so 3 game seconds
				// take about 0.3 real seconds.
				Time.timeScale = 10f;
				word.Show("Slash");
				// The stance name is shown straight after the skill name, with the second argument
				// true. More than 3 game seconds later it is still on screen.
				word.Show("Iron Stance", true);
				var shownAt = Time.time;
				client.RunUntil(() => Time.time > shownAt + 3f);
				Assert.True(go.activeSelf);
			}
			finally
			{
				Time.timeScale = timeScale;
				Object.Destroy(go);
			}
		}

		[Fact]
		public void AtbGaugeFollowsTheServersTurnTimeIsFullWhenDueEmptyWhenStunnedAndNoneWithoutTurns()
		{
			client.EnsureSignedIn();
			var battleVO = App.core.currentBattleVO;
			App.core.currentBattleVO = new BattleVO { battleType = BattleVO.BattleType.SOLO };
			App.core.currentSoloBattle = new SoloBattle();
			try
			{
				// With 4000 ms per turn and 1000 ms left, the gauge is 3000/4000 = 0.75 full at 3
				// seconds. The ranges allow for the time that passes between lines.
				var vo = new UnitVO { atb_total_msec = 4000, until_next_turn = 1000, unixTime = Utils.UnixTime() };
				var atb = new BattleATB(vo);
				atb.SyncATBTimer();
				atb.UpdateATBTimer();
				Assert.InRange(atb.nowPer, 0.7f, 0.9f);
				Assert.InRange(atb.nowSec, 2.8f, 3.6f);

				// While stopped, the gauge keeps its value even though the turn is now due. Once
				// resumed, it is full at 1.
				atb.stop = true;
				vo.until_next_turn = 0;
				var stopped = atb.nowPer;
				atb.UpdateATBTimer();
				Assert.Equal(stopped, atb.nowPer);
				atb.stop = false;
				atb.UpdateATBTimer();
				Assert.Equal(1f, atb.nowPer);

				// A stunned unit's gauge is empty, and so is the gauge of a unit with no turns
				// (until_next_turn -1).
				vo.hasStun = true;
				atb.UpdateATBTimer();
				Assert.Equal(0f, atb.nowPer);
				vo.hasStun = false;
				vo.until_next_turn = -1;
				atb.UpdateATBTimer();
				Assert.Equal(0f, atb.nowPer);
			}
			finally
			{
				// The battle set up above is taken off App.core, whatever the test's outcome.
				App.core.currentSoloBattle = null;
				App.core.currentBattleVO = battleVO;
			}
		}
	}
}
