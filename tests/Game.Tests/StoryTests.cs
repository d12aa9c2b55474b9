/*
 * Tests the story and tutorial proxies against the test server. It covers loading a story's
 * scenes, playing a login story to its end by tapping, and loading the game start and function
 * stories. It also covers showing a tutorial with rewards, without rewards, and when the server
 * refuses it. The expected messages hold the signed-in player's name, so the proxy builds scene
 * text with that name in it. Login story marks on the device and answer overrides are put back in
 * finally blocks.
 */
using System.Linq;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// Stories and tutorials from the server, marked as seen or unlocked.
	[Collection("client")]
	public class StoryTests
	{
		readonly ClientFixture client;
		public StoryTests(ClientFixture client) { this.client = client; }

		/// <summary>
		/// Asks for a story's scenes and waits until the callback hands back the built story.
		/// </summary>
		StoryVO LoadScenes(int code)
		{
			StoryVO story = null;
			App.proxy.storyProxy.StoryScenes(code, s => story = s);
			Assert.True(client.RunUntil(() => story != null));
			return story;
		}

		[Fact]
		public void AStoryLoadedForPlayingIsBuiltFromTheAnswerAndMarkedAsSeen()
		{
			client.EnsureSignedIn();
			var story = LoadScenes(300101);

			// Loading a story for play adds its code to the player's seen list.
			Assert.Contains(300101, App.core.playerVO.seen_story_codes);
			Assert.Equal("The gate", story.title);
			Assert.Equal(5, story.reward_power);
			Assert.True(story.is_achieve_reward);
			Assert.True(story.skip_dialog_flg);
			var scenes = story.sceneVOs;
			Assert.Equal(3, scenes.Count);
			// The player's name appears both in scene text and as a speaker's name.
			Assert.Equal(App.core.playerVO.name + ", the gate is open.", scenes[0].message);
			Assert.Equal(App.core.playerVO.name, scenes[1].name);
			Assert.Equal("sleep", scenes[1].command);
			// command_option is a list of strings, here the single "2" for the sleep command.
			Assert.Equal(new[] { "2" }, scenes[1].command_option);
			Assert.Equal("I see.", scenes[1].message);
			Assert.Equal("poem_01", scenes[2].poem_name);
			// The third scene carries a poem and no background.
			Assert.Null(scenes[2].background_name);

			// The bundles the story manager loads before playing it, each once.
			var bundles = StoryManager.Instance.GetStoryAssetBundleList(story);
			// The list is compared in order, so the order the manager collects bundles in is part
			// of what is checked.
			Assert.Equal(new[] {
				AssetBundlePaths.bg_path + "00042",
				AssetBundlePaths.se_path + "se_door",
				AssetBundlePaths.poem_path + "poem_01",
				AssetBundlePaths.story_face_path + "0012_03",
				AssetBundlePaths.story_face_path + "0012_02",
			}, bundles);
		}

		[Fact]
		public void ALoginStoryPlaysToItsEndAndIsThenRememberedAsShown()
		{
			client.EnsureSignedIn();
			// Single fails unless the test data holds exactly one login story master.
			var loginStory = MasterVO.Instance.login_story_masters.Single();
			var shown = SavableSingleton<ShownData>.Instance.login_story_codes;
			// Removed first so PlayLoginStory does not skip the story as already shown on this
			// device.
			shown.Remove(loginStory.code);
			var ended = false;
			try
			{
				App.proxy.storyProxy.PlayLoginStory(loginStory, () => ended = true);
				// The StoryPlayer is looked up only once the story is playing.
				Assert.True(client.RunUntil(() => StoryManager.Instance.IsStoryPlaying()), "the story did not start");
				// The player moves the story on with a tap on each line.
				var player = StoryManager.Instance.FindDeep("StoryPlayer", true).GetComponent<StoryPlayer>();
				// Each pass of the wait taps once and then checks for the end, so the test keeps
				// tapping until the story finishes or the wait gives up.
				Assert.True(client.RunUntil(() => { player.OnPointerClick(null); return ended; }), "the story did not end");
				Assert.Contains(loginStory.code, shown);
				// The log holds the narration, the spoken line and the closing line, each with its speaker.
				var log = player.FindDeep("LogList", true).GetComponentsInChildren<LogItem>(true)
					.Select(item => string.Join("|", item.GetComponentsInChildren<Text>(true).Select(t => t.text)));
				// Narration has an empty speaker, hence the leading bar.
				Assert.Equal(new[] { "|Morning light falls on the town.", "Mira|The market opens its gates.", "Mira|See you there." }, log);
			}
			finally
			{
				// Removed again so a later play of this story on the shared device data is not
				// skipped.
				shown.Remove(loginStory.code);
			}
		}

		[Fact]
		public void TheGameStartAndFunctionStoriesAreReplacedOnlyByAnAnswerThatCarriesThem()
		{
			client.EnsureSignedIn();
			// Both loads run at once, and the wait needs both callbacks.
			bool started = false, functions = false;
			App.proxy.storyProxy.LoadGameStartStory(() => started = true);
			App.proxy.storyProxy.LoadFunctionStories(() => functions = true);
			Assert.True(client.RunUntil(() => started && functions));
			var gameStart = App.core.gameStartStoryVO;
			Assert.Equal(100001, gameStart.code);
			Assert.Equal("It began on a quiet night.", gameStart.sceneVOs.Single().message);
			Assert.Equal(new[] { 400101, 400102 }, App.core.functionStoryVOs.Select(a => a.code));
			Assert.Equal("Welcome to the workshop, " + App.core.playerVO.name + ".", App.core.functionStoryVOs[0].sceneVOs.Single().message);

			// Empty answers show that the proxy keeps the stories it already holds when an answer
			// lacks them.
			client.Server.SetAnswer("/api/stories/game_start_story.json", "{}");
			client.Server.SetAnswer("/api/stories/function_stories.json", "{}");
			try
			{
				// The list is held so it can be compared by reference after the second load.
				var functionStories = App.core.functionStoryVOs;
				started = functions = false;
				App.proxy.storyProxy.LoadGameStartStory(() => started = true);
				App.proxy.storyProxy.LoadFunctionStories(() => functions = true);
				Assert.True(client.RunUntil(() => started && functions));
				// Assert.Same: the very objects from the first load stay in place.
				Assert.Same(gameStart, App.core.gameStartStoryVO);
				Assert.Same(functionStories, App.core.functionStoryVOs);
			}
			finally
			{
				client.Server.SetAnswer("/api/stories/game_start_story.json", null);
				client.Server.SetAnswer("/api/stories/function_stories.json", null);
			}
		}

		[Fact]
		public void ALoginStoryAlreadyShownOnThisDeviceIsNotLoadedAgain()
		{
			client.EnsureSignedIn();
			// Marked as shown on this device, so PlayLoginStory should neither call back nor ask
			// for its scenes.
			var loginStory = MasterVO.Instance.login_story_masters.Single(a => a.code == "ls1");
			var shown = SavableSingleton<ShownData>.Instance.login_story_codes;
			if (!shown.Contains("ls1")) shown.Add("ls1");
			try
			{
				var played = false;
				App.proxy.storyProxy.PlayLoginStory(loginStory, () => played = true);
				// With the short limit, RunUntil returns false if nothing happened, and false is
				// the expected result here.
				Assert.False(client.RunUntil(() => played || client.Server.Requests.Any(r => r.Path == "/api/stories/300201.json"), 0.5));
			}
			finally
			{
				shown.Remove("ls1");
			}
		}

		[Fact]
		public void AShownTutorialIsUnlockedWithItsStepsAndGivesItsRewards()
		{
			client.EnsureSignedIn();
			var player = App.core.playerVO;
			// Locked again so Show has a tutorial to unlock and rewards to grant.
			player.unlocked_tutorials.Remove(PlayerVO.TUTORIAL_WORKSHOP);
			int power = player.power, money = player.money;
			// Gold coins (3101) are an inventory entry, read by item code.
			var coins = App.core.items.Single(a => a.item_code == "3101").num;

			TutorialVO tutorial = null;
			// Show takes a success callback that gets the tutorial and an error callback, which is
			// not used here.
			App.proxy.tutorialProxy.Show(PlayerVO.TUTORIAL_WORKSHOP, t => tutorial = t, () => { });
			Assert.True(client.RunUntil(() => tutorial != null));
			Assert.True(player.IsUnlockTutorial(PlayerVO.TUTORIAL_WORKSHOP));
			Assert.Equal(power + 10, player.power);
			Assert.Equal(money + 100, player.money);
			Assert.Equal(coins + 3, App.core.items.Single(a => a.item_code == "3101").num);
			// Steps keep the answer's order: a story step, then a modal step.
			Assert.Equal(new[] { (int)StepVO.STEP_KIND.STORY, (int)StepVO.STEP_KIND.MODAL }, tutorial.stepVOs.Select(a => a.step_kind));
			Assert.Equal(player.name + ", this is the workshop.", tutorial.stepVOs[0].storyVO.sceneVOs.Single().message);
			// The modal step has no story and names its target control instead.
			Assert.Null(tutorial.stepVOs[1].storyVO);
			Assert.Equal("ComposeButton", tutorial.stepVOs[1].target_name);
		}

		[Fact]
		public void ATutorialAnswerWithoutRewardsIsShownAndLeavesThePlayersHoldingsAsTheyWere()
		{
			client.EnsureSignedIn();
			var player = App.core.playerVO;
			int power = player.power, money = player.money;
			client.Server.SetAnswer("/api/tutorials/103.json", "{\"tutorial_masters\": [{\"step_kind\": 2, \"modal_name\": \"WorkshopModal\", \"target_name\": \"ComposeButton\", \"story_master\": null}]}");
			try
			{
				TutorialVO tutorial = null;
				App.proxy.tutorialProxy.Show(PlayerVO.TUTORIAL_WORKSHOP, t => tutorial = t, () => { });
				Assert.True(client.RunUntil(() => tutorial != null));
				Assert.Equal("ComposeButton", tutorial.stepVOs.Single().target_name);
				// The answer gives no rewards, so power and money are unchanged.
				Assert.Equal((power, money), (player.power, player.money));
			}
			finally
			{
				client.Server.SetAnswer("/api/tutorials/103.json", null);
			}
		}

		[Fact]
		public void ATutorialTheServerRefusesStaysLockedAndGoesToTheErrorCallback()
		{
			client.EnsureSignedIn();
			var player = App.core.playerVO;
			player.unlocked_tutorials.Remove(PlayerVO.TUTORIAL_WORKSHOP);
			// Status 1 makes the server refuse the tutorial.
			client.Server.SetAnswer("/api/tutorials/103.json", "{}", 1, "Not available yet.");
			try
			{
				bool shown = false, refused = false;
				// The refusal reaches only the second callback, and the tutorial stays locked.
				App.proxy.tutorialProxy.Show(PlayerVO.TUTORIAL_WORKSHOP, t => shown = true, () => refused = true);
				Assert.True(client.RunUntil(() => refused));
				Assert.False(shown);
				Assert.False(player.IsUnlockTutorial(PlayerVO.TUTORIAL_WORKSHOP));
			}
			finally
			{
				client.Server.SetAnswer("/api/tutorials/103.json", null);
			}
		}
	}
}
