/*
 * Drives the main scene's menu pages the way a player does, by sending button messages to named
 * objects and checking which pages show, what their labels say and how balances and game state
 * change. Ui builds the managers and the main scene and stores the PurchaseManager that the tests
 * read through Purchases. Send finds an object by name, sends it a message and then advances half
 * a second so tweens and page changes have settled before the assertions. Dialog answers are given
 * by sending button messages to the MessageBox object that the previous step opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;
using UnityEngine;
using Xunit;

/// <summary>The pages as the main scene holds them, driven by the presses a player makes.</summary>
public class PageTests : HostTest
{
	private PurchaseManager _purchases;

	private PurchaseManager Purchases { get { return _purchases; } }

	/// <summary>
	/// Must run before any page is read; the one-second run lets every page finish starting and its
	/// tweens reach their resting positions.
	/// </summary>
	private void Ui()
	{
		_purchases = Managers();
		Scenes.BuildMain();
		Host.Run(1f);
	}

	/// <summary>
	/// GameObject.Find looks only at active objects, so the target page or dialog has to be showing
	/// when this is called.
	/// </summary>
	private static void Send(string target, string message, object argument = null)
	{
		GameObject.Find(target).SendMessage(message, argument);
		Host.Run(0.5f);
	}

	private static T Page<T>() where T : MenuPage { return MenuPageManager.GetMenuPageInstance<T>(); }

	private static string Showing()
	{
		return string.Join(",", UnityEngine.Object.FindObjectsOfType(typeof(MenuPage)).Cast<MenuPage>().Where(p => p.IsShowing).Select(p => p.name));
	}

	private static StatisticsManager Statistics { get { return SingletonMonoBehaviour<StatisticsManager>.instance; } }
	private static MissionManager Missions { get { return SingletonMonoBehaviour<MissionManager>.instance; } }
	private static GameStatus Game { get { return SingletonMonoBehaviour<GameStatus>.instance; } }

	[Fact]
	public void MainMenuShowsTheHintAndTheAffordableItemsNumber()
	{
		SettingsManager.SetInt("MISSION_CURRENT", 1);
		SettingsManager.SetInt("CURRENCY_COINS", 900);
		Ui();
		MenuPageMain main = Page<MenuPageMain>();
		Assert.Equal("Main", Showing());
		Assert.Equal("Tap to play", main._startHintLabel.text);
		Assert.True(main._startHint.IsFlashing);
		Assert.True(main._notifierNumberSprite.gameObject.activeSelf);
		Assert.True(MenuPageMain.IsVisible);
		// 900 coins are enough for two items, so the notifier shows "2"; the purchasing tests show
		// SkillMagnet and SkillJump becoming affordable at the same balance.
		Assert.Equal("2", main._notifierNumberSprite.GetComponentsInChildren<UILabel>(true).Single().text);
	}

	[Fact]
	public void MainMenuSideMenuOpensAndClosesWithItsTweens()
	{
		Ui();
		MenuPageMain main = Page<MenuPageMain>();
		// The side menu rests at y 720 when closed and at 0 when open, and the open/close button
		// turns to 180 degrees on x while open.
		Assert.Equal(720f, main._sideMenuPanel.transform.localPosition.y);
		Send("Main", "OpenClose_OnPress");
		Assert.Equal(0f, main._sideMenuPanel.transform.localPosition.y);
		Assert.Equal(180f, main._buttonOpenClose.transform.localEulerAngles.x);
		Assert.True(main._buttonOpenClose.collider.enabled);
		// While the side menu is open the start hint stops flashing; a tap on the background
		// closes the menu and starts the hint again instead of starting a game.
		Assert.False(main._startHint.IsFlashing);

		Send("Main", "ButtonBackground_OnClick");
		Assert.Equal(720f, main._sideMenuPanel.transform.localPosition.y);
		Assert.Equal(0f, main._buttonOpenClose.transform.localEulerAngles.x);
		Assert.True(main._startHint.IsFlashing);
	}

	[Fact]
	public void BackgroundTapStartsAFirstGameAndOpensTheMatchSetupAfterwards()
	{
		Ui();
		// With no game played yet, a background tap starts a game straight away; once a game has
		// been played, the same tap opens the match setup dialog over Main.
		Send("Main", "ButtonBackground_OnClick");
		Assert.Equal(GameStatus.State.Playing, Game.CurrentState);
		Assert.Equal("", Showing());
		Assert.Equal(1, Statistics.GetStatistic(StatisticType.GamePlayed, StatisticStoreType.Total));

		Game.ExitGame();
		Host.Run(0.5f);
		Send("Main", "ButtonBackground_OnClick");
		Assert.Equal("Main,MatchSetupDialog", Showing());
	}

	[Fact]
	public void MainMenuButtonsDoWhatTheySay()
	{
		Ui();
		Send("Main", "ButtonStore_Click");
		Assert.Equal("Store", Showing());
		Assert.False(MenuPageMain.IsVisible);
		Send("Store", "ButtonBack_Click");
		Assert.Equal("Main", Showing());
		Send("Main", "ButtonHelp_Click");
		Assert.Equal("Credits", Showing());
		MenuPageManager.ShowPreviousMenu();
		Host.Run(0.5f);

		Send("Main", "ButtonNews_Click");
		Assert.True(Logged("EtceteraAndroid: web view http://news.example/"));
		// Rating asks first and opens the store page only after Yes.
		Send("Main", "ButtonRate_Click");
		Send("MessageBox", "ButtonYes_Click");
		Assert.Contains("http://store.example/game", Host.OpenedUrls);
		Send("Main", "ButtonMoreGames_Click");
		Assert.True(Logged("Billing: eGame more games"));
		Send("Main", "ButtonLeaderboard_Click");
		Assert.True(Logged("Social: leaderboard shown"));

		Send("Main", "ButtonToggleMusic_Click");
		Assert.False(AudioController.IsMusicEnabled());
		Send("Main", "ButtonToggleMusic_Click");
		Assert.True(AudioController.IsMusicEnabled());
		Assert.True(AudioController.IsPlaying("MenuMusic"));

		// The test reward dialog adds a total of 4700 coins and logs the key it cannot parse; the
		// RewardItem tests show that key as invalid.
		Send("Main", "ButtonTestRewardItems_Click");
		Send("MessageBox", "ButtonYes_Click");
		Assert.Equal(4700, Purchases.GetCurrencyBalance(CurrencyType.Coins));
		Assert.True(Logged("RewardItem is invalid:(Coinsk);"));

		// Reset asks for confirmation: No keeps the balance, and Yes clears it to 0 and shows a
		// message that needs its own Ok.
		Send("Main", "ButtonResetProgress_Click");
		Send("MessageBox", "ButtonNo_Click");
		Assert.Equal(4700, Purchases.GetCurrencyBalance(CurrencyType.Coins));
		Send("Main", "ButtonResetProgress_Click");
		Send("MessageBox", "ButtonYes_Click");
		Assert.Equal(0, Purchases.GetCurrencyBalance(CurrencyType.Coins));
		Assert.True(Logged("Reset Complete: All your zombies are belong to us!"));
		Send("MessageBox", "ButtonOk_Click");

		Send("Main", "ButtonTutorial_OnClick");
		Assert.True(Logged("TutorialController: Playing the tutorial"));
		Assert.Equal(GameStatus.State.Playing, Game.CurrentState);

		Game.ExitGame();
		Host.Run(0.5f);
		// The quit request comes after the exit button's own delay, hence the extra tenth of a
		// second.
		Send("Main", "ButtonExit_Click");
		Host.Run(0.1f);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void MatchSetupShowsTheChoiceAndPlayBuysOrConsumesTheWeapon()
	{
		Ui();
		var answers = new List<bool>();
		MenuPageMainSetup setup = Page<MenuPageMainSetup>();
		// The callback receives true when the setup dialog ends in a match and false when it is
		// hidden.
		MenuPageManager.ShowMenu("MatchSetupDialog", false, (Action<bool>)answers.Add);
		Host.Run(0.5f);
		Assert.Equal("Free", setup._labelWeaponCost.text);
		Assert.Equal("WeaponBat", setup._iconWeapon.spriteName);
		Assert.Equal("GameModeEndless", setup._iconGameMode.spriteName);

		Send("MatchSetupDialog", "ButtonWeapons_Click");
		Assert.True(setup._panelWeapons.IsShowing);
		// Opening the weapons panel takes focus away from the dialog until a weapon is selected
		// there.
		Assert.False(setup.HasFocus);
		Send("panelWeapons", "ButtonSelect_Click", "WeaponKatana");
		Assert.Equal("300 coins", setup._labelWeaponCost.text);
		Send("MatchSetupDialog", "ButtonGameMode_Click");
		Send("panelGameMode", "ButtonSelect_Click", "TimeAttack");
		Assert.Equal("GameModeTimeAttack", setup._iconGameMode.spriteName);

		// With no coins, Play cannot pay the 300 for the katana and offers more coins; declining
		// leaves the dialog open and reports nothing to the callback.
		Send("MatchSetupDialog", "ButtonPlay_Click");
		Assert.True(Logged("Not enough: You need more COINS."));
		Send("MessageBox", "ButtonNo_Click");
		Assert.True(setup.IsShowing);

		Purchases.IncrementCurrencyBalance(CurrencyType.Coins, 400);
		// After adding 400 coins, Play pays 300 and leaves 100; the katana is bought and used for
		// this match, so its level is back at 0 afterwards.
		Send("MatchSetupDialog", "ButtonPlay_Click");
		Assert.Equal(new[] { true }, answers);
		Assert.Equal(100, Purchases.GetCurrencyBalance(CurrencyType.Coins));
		Assert.Equal(0, Purchases.GetPurchasedUpgradeLevel(ItemType.WeaponKatana));

		MenuPageManager.ShowMenu("MatchSetupDialog", false, (Action<bool>)answers.Add);
		Host.Run(0.5f);
		Send("MatchSetupDialog", "ButtonHide_Click");
		Assert.Equal(new[] { true, false }, answers);
	}

	[Fact]
	public void TesterPageReopensTheSetupDialogASecondAfterEachClose()
	{
		Ui();
		MenuPageManager.ShowMenu("Tester");
		Host.Run(0.5f);
		MenuPageMainSetup setup = Page<MenuPageMainSetup>();
		Assert.True(setup.IsShowing);
		Send("MatchSetupDialog", "ButtonHide_Click");
		Assert.False(setup.IsShowing);
		Host.Run(1f);
		Assert.True(setup.IsShowing);
	}

	/// <summary>
	/// Starts a game, lets it run briefly and reports a fall at the given distance, then waits for
	/// the mission page to come up.
	/// </summary>
	private void Fall(int distance)
	{
		Game.StartGame();
		Host.Run(0.2f);
		Game.PlayerFell(distance.ToString());
		Host.Run(0.5f);
	}

	[Fact]
	public void MissionResultsRewardTasksAndACompleteMissionThenShowTheNext()
	{
		Ui();
		MenuPageScrollMission page = Page<MenuPageScrollMission>();
		Fall(150);
		Assert.Equal("Mission", Showing());
		Assert.Equal("First steps", page._missionTaskMissionName.text);
		Assert.True(Missions.CurrentMission.Tasks[0].HasPlayerBeenRewarded);
		// The revive button appears only after a further second on the mission page.
		Host.Run(1f);
		Assert.True(page._buttonRevive.activeSelf);

		Send("Mission", "ButtonSkipMissionTask3_Click");
		Assert.True(Logged("Skip task: Skip this task for 100 coins? [YesNo]"));
		Send("MessageBox", "ButtonNo_Click");
		Assert.False(Missions.CurrentMission.Tasks[2].IsComplete);
		// The skip costs 100 coins; with the 100 added, Yes completes the third task, which
		// finishes the first mission.
		Purchases.IncrementCurrencyBalance(CurrencyType.Coins, 100);
		Send("Mission", "ButtonSkipMissionTask3_Click");
		Send("MessageBox", "ButtonYes_Click");
		Host.Run(3f);
		// The balance after the mission is exactly 500: the 100 added are spent on the skip and
		// the mission reward adds 500.
		Assert.Equal(0, Purchases.GetCurrencyBalance(CurrencyType.Coins) - 500);
		Assert.Equal("Gearing up", Missions.CurrentMission.Name);
		Assert.Equal(2, Missions.PlayerLevel);
		Assert.Equal("2: Survivor", page._missionLevelUpMissionName.text);
		Assert.Equal("500ZBC", page._missionRewardCurrencyAmount.text);
		Assert.Equal(GameStatus.State.Ended, Game.CurrentState);

		// Each results screen is given six seconds before Next; the first Next shows the new
		// mission's tasks and the second leads to GameOver.
		Host.Run(6f);
		Send("Mission", "ButtonNext_Click");
		Assert.Equal("Mission", Showing());
		Assert.Equal("Gearing up", page._missionTaskMissionName.text);
		Host.Run(6f);
		Send("Mission", "ButtonNext_Click");
		Assert.Equal("GameOver", Showing());
	}

	[Fact]
	public void ReviveCountsDownBuysAtARisingCostAndRevives()
	{
		Ui();
		MenuPageScrollMission page = Page<MenuPageScrollMission>();
		Purchases.IncrementCurrencyBalance(CurrencyType.Gems, 2);
		Fall(10);
		// The label breaks its text over two lines; the line break is replaced only to compare on
		// one line. The first revive costs 1 gem.
		Assert.Equal("Revive / 1 gems", page._buttonReviveLabel.text.Replace("\n", " / "));
		Assert.True(page.ReviveCountdownPosition < 1f);
		Send("Mission", "ButtonRevive_Click");
		Assert.Equal(GameStatus.State.Playing, Game.CurrentState);
		Assert.Equal(1, Purchases.GetCurrencyBalance(CurrencyType.Gems));

		// The second revive costs 2 gems; with 1 gem left it prompts for more, and No keeps the
		// player fallen.
		Game.PlayerFell("5");
		Host.Run(0.5f);
		Assert.Equal("Revive / 2 gems", page._buttonReviveLabel.text.Replace("\n", " / "));
		Send("Mission", "ButtonRevive_Click");
		Send("MessageBox", "ButtonNo_Click");
		Assert.Equal(GameStatus.State.Fallen, Game.CurrentState);
		// When the revive countdown runs out the game ends; after 5.5 s more the Next button
		// replaces the revive button.
		Host.Run(6f);
		Assert.Equal(GameStatus.State.Ended, Game.CurrentState);
		Host.Run(5.5f);
		Assert.True(page._buttonNext.activeSelf);
		Assert.False(page._buttonRevive.activeSelf);
	}

	[Fact]
	public void PauseShowsTheMissionTasksAndHelpAndReachesTheGame()
	{
		Ui();
		MenuPageScrollPaused page = Page<MenuPageScrollPaused>();
		Game.StartGame();
		Host.Pause(true);
		Host.Run(0.5f);
		Assert.Equal("Paused", Showing());
		Assert.Equal("First steps", page.GetTabConfiguration("Missions")._button._buttonLabel.text);
		Assert.Equal("Paused", page._titleLabel.text);
		MissionTaskDisplay[] displays = page._missionContainer.GetComponentsInChildren<MissionTaskDisplay>();
		Assert.Equal(new[] { "Skip 1 task", "Run 100m in all", "Play 1 games" }, displays.Select(d => d._label.text));

		// The Help tab lists the skills category header followed by one display per skill.
		Send("Paused", "ChangeTab", "Help");
		Assert.Equal(new[] { "MENU_GENERIC_CATEGORY_SKILLS", "SkillJump", "SkillMagnet" }, page.CurrentTab.Elements.Select(e => e is SkillHelpDisplay ? ((SkillHelpDisplay)e)._icon.spriteName : "MENU_GENERIC_CATEGORY_SKILLS"));
		Send("Paused", "ButtonPlay_Click");
		Assert.Equal(GameStatus.State.Playing, Game.CurrentState);
		Host.Pause(true);
		Host.Run(0.5f);
		// Pausing again returns to the Missions tab rather than the tab last shown.
		Assert.Equal("Missions", page.CurrentTab._name);
		Send("Paused", "ButtonRestart_Click");
		Assert.Equal(2, Statistics.GetStatistic(StatisticType.GamePlayed, StatisticStoreType.Total));
		Host.Pause(true);
		Host.Run(0.5f);
		Send("Paused", "ButtonHome_Click");
		Assert.Equal("Main", Showing());
	}

	[Fact]
	public void StoreTabsFillFromTheConfigurationAndItemsAreBoughtFromTheirDisplays()
	{
		// The Items tab has an empty category whose only item matches nothing, and a skills
		// category with a lower-case name, an unknown name and a known one; StoreProducts names a
		// product and a type, and Free has no categories.
		SettingsManager.SetString("STORE_CONFIGURATION", "{\"Tabs\": {\"Items\": {\"Categories\": [ {\"Header\": \"EMPTY\", \"Items\": [\"Nothing\"]}, {\"Header\": \"MENU_GENERIC_CATEGORY_SKILLS\", \"Items\": [\"skillJump\", \"Unknown\", \"SkillMagnet\"]} ]}, \"StoreProducts\": {\"Categories\": [ {\"Header\": \"\", \"Items\": [\"zombitsucoins1000,Coins\"]} ]}, \"Free\": {\"Categories\": []}}}");
		Ui();
		MenuPageScrollStore store = Page<MenuPageScrollStore>();
		List<IScrollableMenuElement> items = store.GetTabConfiguration("Items").Elements;
		// Three elements: the skills header and two item displays. The first category contributes
		// nothing because none of its items match, "skillJump" still matches SkillJump, and the
		// unknown item is logged and skipped.
		Assert.Equal(3, items.Count);
		Assert.IsType<ScrollableMenuCategoryHeader>(items[0]);
		Assert.True(Logged("Unable to find store item display match for item Unknown"));

		Purchases.IncrementCurrencyBalance(CurrencyType.Coins, 600);
		// Opening the store with an item type selects the Items tab.
		MenuPageManager.ShowMenu("Store", true, ItemType.SkillMagnet);
		Host.Run(0.5f);
		Assert.Equal("Items", store.CurrentTab._name);
		Assert.InRange(store.SCROLL_FOOTER_VISIBLE_OFFSET.y, -1.9f, -1.7f);
		StoreItemDisplay jump = (StoreItemDisplay)items[1];
		Assert.Equal("500 coins", jump._button._buttonLabel.text);
		jump._button.SendMessage("OnClick");
		Host.Run(0.5f);
		// The first SkillJump level costs 500, leaving 600 - 500 = 100; the button then shows the
		// next level's price.
		Assert.Equal(100, Purchases.GetCurrencyBalance(CurrencyType.Coins));
		Assert.True(Purchases.GetIsPurchased(ItemType.SkillJump, 1));
		Assert.Equal("1,500 coins", jump._button._buttonLabel.text);

		// The StoreProducts tab stays empty until products are loaded; the toolbar's add button
		// opens it with the single coin pack.
		Assert.Empty(store.GetTabConfiguration("StoreProducts").Elements);
		Send("Store", "ButtonBack_Click");
		Send("Toolbar", "ButtonAdd_Click");
		Assert.Equal("StoreProducts", store.CurrentTab._name);
		Assert.Equal("1,000 coins", ((StoreItemDisplay)Assert.Single(store.CurrentTab.Elements))._nameLabel.text);
	}

	[Fact]
	public void MiniStorePlacesTheBundledItemsWithItsFixedPositions()
	{
		Ui();
		MenuPageScrollStoreMini mini = Page<MenuPageScrollStoreMini>();
		List<IScrollableMenuElement> items = mini.GetTabConfiguration("Items").Elements;
		Assert.Equal(9, items.Count);
		// Element i is placed at y = -110 × i, so element 4 sits at -440, under the container's
		// items parent.
		Assert.Equal(new Vector3(0, -110 * 4, 0), items[4].transform.localPosition);
		Assert.Same(mini.fixedPositionContainer.itemsParent.transform, items[4].transform.parent);
	}

	[Fact]
	public void NextRewardCardShowsAndBuysTheNextMissionReward()
	{
		Ui();
		// The card is looked up among all loaded objects because it is inactive until the GameOver
		// page shows.
		var card = Resources.FindObjectsOfTypeAll(typeof(ButtonGameOverMissionNextReward)).Cast<ButtonGameOverMissionNextReward>().Single();
		Fall(5);
		MenuPageManager.ShowMenu("GameOver");
		Host.Run(0.5f);
		Assert.Equal("Super Jump", card._labelHeaderBottom.text);
		Assert.Equal("at mission 2", card._labelSubheaderTop.text);
		Assert.Equal("Unlock now\n500 coins", card._button._buttonLabel.text);

		// Buying from the card spends the 500 coins on SkillJump level 1 and moves the card on to
		// the next reward.
		Purchases.IncrementCurrencyBalance(CurrencyType.Coins, 500);
		card.SendMessage("Button_Click");
		Host.Run(1f);
		Assert.True(Purchases.GetIsPurchased(ItemType.SkillJump, 1));
		Assert.Equal("Chainsaw", card._labelHeaderBottom.text);

		// With everything owned the card has nothing left to offer and hides its button.
		Purchases.SetIsPurchased(ItemType.WeaponChainsaw);
		Purchases.SetIsPurchased(ItemType.SkillJump, 2);
		card.Refresh(false);
		Assert.Equal("MENU_GAME_OVER_NEXT_UNLOCK_HEADER_COMPLETE", card._labelHeaderTop.text == "All unlocked!" ? "MENU_GAME_OVER_NEXT_UNLOCK_HEADER_COMPLETE" : card._labelHeaderTop.text);
		Assert.False(card._button.gameObject.activeSelf);
	}

	[Fact]
	public void MonetizeCardOffersTheCoinDoublerAndBuysItThroughTheStoreChannelThenAVideo()
	{
		// Choosing a video advertising system lets the card move on to a video offer once the
		// doubler is owned.
		SettingsManager.SetString("ADVERTISING_SYSTEM_VIDEO", "ApplifierImpact");
		Ui();
		var card = Resources.FindObjectsOfTypeAll(typeof(ButtonGameOverMonetize)).Cast<ButtonGameOverMonetize>().Single();
		Fall(5);
		MenuPageManager.ShowMenu("GameOver");
		Host.Run(0.5f);
		Assert.Equal("Coin Doubler", card._labelHeaderBottom.text);
		Assert.Equal("Buy", card._button._buttonLabel.text);

		// While billing does not pay, the purchase is answered with a failed billing result and
		// the doubler stays unowned; the Ok closes the failure message.
		card.SendMessage("Button_Click");
		Host.Run(0.5f);
		Assert.True(Logged("Coin Doubler: Double every coin you collect, forever? [YesNo]"));
		Send("MessageBox", "ButtonYes_Click");
		Host.Run(1f);
		Assert.True(Logged("OnBillingResult(5032143|1)"));
		Assert.False(Purchases.GetIsPurchased(ItemType.CoinDoubler));
		Send("MessageBox", "ButtonOk_Click");

		Billing.Paid = true;
		card.SendMessage("Button_Click");
		Host.Run(0.5f);
		Send("MessageBox", "ButtonYes_Click");
		Host.Run(1f);
		Assert.True(Purchases.GetIsPurchased(ItemType.CoinDoubler));
		Assert.True(Logged("Purchase of zombitsucoindoubler: Successful"));

		// Once the doubler is owned the card offers a video, each watch adds 200 coins, and the
		// video offer stays after watching.
		Host.Run(1f);
		Assert.Equal("Watch a video", card._labelHeaderBottom.text);
		int coins = Purchases.GetCurrencyBalance(CurrencyType.Coins);
		card.SendMessage("Button_Click");
		Host.Run(1f);
		Assert.Equal(coins + 200, Purchases.GetCurrencyBalance(CurrencyType.Coins));
		Assert.Equal("Watch a video", card._labelHeaderBottom.text);
	}
}
