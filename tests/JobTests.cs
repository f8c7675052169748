// One test a job of ../shared/DESIGN.md ("Jobs"), each played from the host's start on typed commands.
using FixMath.NET;
using UnityEngine;
using Xunit;

/// <summary>
/// Every fact begins with Rig.Start and steps the game with text commands through Rig.Do. It checks
/// the result through Rig's strings of screens, texts and clickable names, or by reading game state
/// directly. Each one ends by asserting that Rig recorded no exceptions.
/// </summary>
public class JobTests
{
    [Fact]
    public void Job01_StartBootsToTheMainMenuInEnglishAfterItsIntro()
    {
        Rig.Start();
        // Each expected line ends in a newline, so nothing more may follow on that line of the
        // dump. For example, a fifth clickable after Options would fail the check.
        string show = Rig.Host.Show();
        Assert.Contains("scenes: MainMenu\n", show);
        Assert.Contains("screens: MainMenu\n", show);
        Assert.Contains("clickable: Play, Facebook, Shop, Options\n", show);
        Assert.Contains("texts: Play | Facebook | Shop | Options\n", show);
        Assert.False(Rig.Find<MainMenu>().introFade.gameObject.activeSelf); // the intro's fade has ended
        Assert.Empty(Rig.Exceptions);
    }

    [Fact]
    public void Job02_TutorialWalksTheRulesOnTheFirstPlayThenOpensTheMatchSettings()
    {
        // Starts with the tutorial not yet seen, which is the case in which SinglePlayer is
        // expected to show HowToPlay first.
        Rig.Start(tutorialSeen: false);
        Rig.Do("click Play", "wait 0.5", "click SinglePlayer", "wait 1");
        // Screens joins the open screens with " > ", the same form as "MainMenu > Options >
        // Credits" in Job08.
        Assert.Equal("MainMenu > HowToPlay", Rig.Screens);
        // Each rule is matched as a substring of the current texts before NextButton moves on. The
        // four pages must therefore come in this order, and only the opening words of each are
        // checked.
        foreach (string rule in new[] { "Drag a kitten to move", "Drag around a kitten", "Tap the ball", "Win matches" })
        {
            Assert.Contains(rule, Rig.Texts);
            Rig.Do("click NextButton", "wait 0.1");
        }
        // After the last page, the tutorial must hand over to MatchSettings by itself, and the
        // profile must record the tutorial as done.
        Rig.Do("wait 2");
        Assert.Equal("MainMenu > MatchSettings", Rig.Screens);
        Assert.True(UserProfile.Instance.TutorialDone);
        Assert.Empty(Rig.Exceptions);
    }

    [Fact]
    public void Job03_MatchSettingsTakeTheOptionsThenEachSidesKitten()
    {
        Rig.Start();
        // Opens the power tab, picks Rockies and opens its info panel. The panel's joined text
        // names the kitten, its power, its planet and a line of description.
        Rig.Do("click Play", "wait 0.5", "click SinglePlayer", "wait 2", "click PowerTab", "wait 1", "click Rockies", "click Info", "wait 1");
        Assert.Contains("Rockies | Power: Stone Wall | Planet: Petra | A kitten of solid rock", Rig.Texts);
        Rig.Do("click InfoClose", "wait 1");
        // Clickable is a string, so DoesNotContain is a substring test: once the panel has closed,
        // no clickable name may contain InfoClose.
        Assert.DoesNotContain("InfoClose", Rig.Clickable);
        Rig.Do("click Info", "wait 1", "key Escape", "wait 1"); // the back key closes the panel only
        Assert.DoesNotContain("InfoClose", Rig.Clickable);
        // Escape must not also close MatchSettings, so the screen stack is unchanged.
        Assert.Equal("MainMenu > MatchSettings", Rig.Screens);
        // The kitten beside the grid stands up for a while, then sits again.
        Animator preview = GameObject.Find("PreviewLeft").GetComponentInChildren<Animator>();
        // Reads the Animator's private m_Bools table through Rig.Get. A Standing parameter that
        // was never set counts as not standing, because TryGetValue then fails.
        System.Func<bool> standing = () => { bool b; return Rig.Get<System.Collections.Generic.Dictionary<int, bool>>(preview, "m_Bools").TryGetValue(Animator.StringToHash("Standing"), out b) && b; };
        // The preview gets a limit of 30 to stand up, then a limit of 60 to sit again, in the
        // units Rig.WaitFor takes.
        Rig.WaitFor(standing, 30, "the preview standing");
        Rig.WaitFor(() => !standing(), 60, "the preview sitting");

        Rig.Start(); // a power tab chosen in the options step shows its grid
        Rig.Do("click Play", "wait 0.5", "click Multiplayer", "wait 1", "click HotSeat", "wait 0.5", "click PowerTab", "wait 1", "click Next", "wait 2.5");
        // After Next, the power grid's first two clickables must be Blaze, then Rockies.
        Assert.StartsWith("Blaze, Rockies", Rig.Clickable);

        Rig.Start();
        // HotSeat sets up a two-person match with a target of 3, two kittens a side and the named
        // skins, which the asserts then read back from ConfigManager.
        Rig.HotSeat(targetScore: 3, kittens: 2, left: "Pink", right: "Ginger");
        Assert.Equal(3, ConfigManager.Instance.TargetScore);
        Assert.Equal("Pink", ConfigManager.Instance.LeftTeamSkin.Name);
        Assert.Equal("Ginger", ConfigManager.Instance.RightTeamSkin.Name);
        // Two kittens a side gives 4 active kittens in the pool.
        Assert.Equal(4, System.Array.FindAll(Rig.Game.PoolKittens, k => k.gameObject.activeSelf).Length);
        // Before any goal, the score shows as 0/3.
        Assert.Contains("0/3", Rig.Texts);
        Assert.Empty(Rig.Exceptions);
    }

    [Fact]
    public void Job04_SinglePlayerReachesTheMatchAndAGoalChangesTheScore()
    {
        Rig.Start(seed: 2);
        Rig.SinglePlayer();
        Assert.NotEqual(-5f, Rig.Kitten("KittenR1").transform.position.z); // the CPU placed its kittens
        Rig.Do("drag 0 5 0 1.9", "drag -3 10 -3 -6"); // the CPU's half is refused: the kitten stops at its edge
        // Equal with precision 3 compares to three decimal places. KittenL1 must sit at z 1.9,
        // where the first drag released it.
        Assert.Equal(1.9f, Rig.Kitten("KittenL1").transform.position.z, 3);
        Assert.Equal(0f, Rig.Kitten("KittenL2").transform.position.z, 3);
        Rig.KickOffUntilGoal();
        // After the goal the CPU moves on its own, and the test waits up to 10 for the Ready
        // phase.
        Rig.WaitFor(() => Rig.Game.Phase == GamePhase.Ready, 10, "the CPU's move after the goal");
        // Builds the expected line from the actual scores. For example, if the player scored, it
        // is "1/5 | You | 0/5 | CPU".
        Assert.Contains(Rig.Game.scoreLeftTeam + "/5 | You | " + Rig.Game.scoreRightTeam + "/5 | CPU", Rig.Texts);
        // The expected hint depends on who scored. After the player's goal the dump must mention
        // KickOff; otherwise it must mention something that can be tapped.
        Assert.Contains(Rig.Game.scoreLeftTeam == 1 ? "KickOff" : "can be tapped", Rig.Host.Show());
        Assert.Empty(Rig.Exceptions);
    }

    [Fact]
    public void Job05_HotSeatLetsBothPeopleMoveAndEndsOnTheTargetScore()
    {
        Rig.Start(seed: 3);
        Rig.HotSeat(targetScore: 1);
        // In hot seat, both sides must be able to kick off at the start.
        Assert.True(Rig.Game.LeftPlayer.CanKickOff && Rig.Game.RightPlayer.CanKickOff);
        Rig.Do("drag 0 -5 4 -6"); // the second person moves a right-side kitten
        // KittenR1 must end at x 4, the x where the drag ended, which shows that a right-side
        // kitten took the drag.
        Assert.Equal(4f, Rig.Kitten("KittenR1").transform.position.x, 3);
        Rig.KickOffUntilGoal();
        // With a target score of 1, the win screen must appear within 2 of the goal.
        Rig.WaitFor(() => Rig.Screens == "MatchWon", 2, "the winner");
        Assert.Contains("Player 1 wins!", Rig.Texts); // seed 3: the left side scores
        Rig.Do("key Escape"); // the back key closes the win screen early; the debriefing still follows
        Rig.WaitFor(() => Rig.Screens == "Debriefing", 10, "the debriefing");
        Rig.Do("wait 1.5");
        // This is exact equality, so the debriefing is just these four parts, with no gem line
        // like Job09's "+ 10 = 10".
        Assert.Equal("Match over | 1 - 0 | Replay | Home", Rig.Texts); // no gems between two people
        // Replay starts the match over, and this time the goal must go to the right side.
        Rig.Do("click Replay", "wait 3");
        Rig.KickOffUntilGoal();
        Rig.WaitFor(() => Rig.Screens == "MatchWon", 2, "the winner");
        Assert.Contains("Player 2 wins!", Rig.Texts); // this time the right side scores
        Assert.Empty(Rig.Exceptions);
    }

    [Fact]
    public void Job06_EnergyFillsWhileKittensHoldTheBallAndAFullBarBurnsAnEnemy()
    {
        Rig.Start(seed: 2);
        // Plays single player with Blaze chosen for the left side.
        Rig.SinglePlayer("Blaze");
        Team team = Rig.Game.LeftPlayer.Team;
        Rig.Do("tap 0 0");
        // PlayUntil keeps the match running, for up to 90, until the left team's bar is full.
        Rig.PlayUntil(() => team.CanUsePower(), 90, "a full energy bar");
        Rig.Do("click LeftEnergy", "wait 1");
        Assert.Equal(GamePhase.SelectingForPower, Rig.Game.Phase);
        // Choosing the power spends the whole bar: energy must read 0 as soon as the selection
        // phase starts.
        Assert.Equal(0f, (float)team.Energy);
        Kitten enemy = Rig.Kitten("KittenR4");
        Rig.TapOn(enemy);
        Rig.Do("wait 1");
        // The dump must have a line for KittenR4 on the Right side that ends in "burned".
        Assert.Matches("KittenR4 Right .* burned\n", Rig.Host.Show());
        // Once the target is chosen, the simulation must be running again.
        Assert.True(Rig.Game.isPlayingSimulation);
        Assert.Empty(Rig.Exceptions);
    }

    [Fact]
    public void Job07_PauseResumesReplaysLeavesAndOpensOptions()
    {
        Rig.Start(seed: 2);
        Rig.SinglePlayer();
        Rig.Do("tap 0 0", "wait 0.5", "click Pause", "wait 0.6");
        Assert.Equal("PauseScreen", Rig.Screens);
        // gameTime is a private Fix64 read through Rig.Get. Equal values before and after "wait 1"
        // show that the pause stops the clock.
        Fix64 time = Rig.Get<Fix64>(Rig.Game, "gameTime");
        Rig.Do("wait 1");
        Assert.Equal(time, Rig.Get<Fix64>(Rig.Game, "gameTime"));
        // Home inside Options opened from the pause screen must return to the pause screen, not to
        // the main menu.
        Rig.Do("click PauseScreen/Content/Options", "wait 0.6", "click Options/Content/Home", "wait 0.6");
        Assert.Equal("PauseScreen", Rig.Screens);
        Rig.Do("click Resume", "wait 0.6");
        Assert.True(Rig.Game.isPlayingSimulation);
        Rig.Do("click Pause", "wait 0.6", "click PlayAgain", "wait 0.6");
        // PlayAgain must go back to Setup, and the new match must reach Move within 5.
        Assert.Equal(GamePhase.Setup, Rig.Game.Phase);
        Rig.WaitFor(() => Rig.Game.Phase == GamePhase.Move, 5, "the new match");
        Rig.Do("click Pause", "wait 0.6", "click Leave", "wait 0.6");
        // Leaving the match must show it as lost before the debriefing.
        Assert.Equal("MatchLost", Rig.Screens);
        Rig.WaitFor(() => Rig.Screens == "Debriefing", 6, "the debriefing");
        Rig.Do("wait 1.5", "click Home", "wait 0.1");
        Rig.WaitFor(() => Rig.Screens == "MainMenu", 10, "the main menu");
        Assert.Empty(Rig.Exceptions);
    }

    [Fact]
    public void Job08_OptionsKeepTheSoundTogglesAndShowCreditsAndHowToPlay()
    {
        Rig.Start();
        // One click on each of the Music and Effects toggles must leave both off in the profile.
        Rig.Do("click Options", "wait 0.6", "click Music", "click Effects");
        Assert.False(UserProfile.Instance.MusicEnabled);
        Assert.False(UserProfile.Instance.SFXEnabled);
        Rig.Do("click Credits", "wait 0.6");
        Assert.Equal("MainMenu > Options > Credits", Rig.Screens);
        Rig.Do("click Credits/Back", "wait 1", "click HowToPlay", "wait 1");
        Assert.Equal("MainMenu > Options > HowToPlay", Rig.Screens);
        for (int i = 0; i < 5; i++) Rig.Do("click NextButton");
        Rig.Do("wait 2", "click Options/Content/Home", "wait 1");
        Assert.Equal("MainMenu", Rig.Screens);
        // Credits opened while the options slide out: once they close, the back key still leaves the options.
        Rig.Do("click Options", "wait 0.6", "click Options/Content/Home", "wait 0.1", "click Credits", "wait 1", "click Credits/Back", "wait 1", "key Escape", "wait 1");
        Assert.Equal("MainMenu", Rig.Screens);
        // Checks that the music choice is still off after Rig.Reload.
        Rig.Reload();
        Assert.False(UserProfile.Instance.MusicEnabled);
        Assert.Empty(Rig.Exceptions);
    }

    [Fact]
    public void Job09_DebriefingOfAWinOffersTheVideoAndTheNextOpponent()
    {
        Rig.Start(seed: 2);
        Rig.SinglePlayer();
        // Sets the game's maxScore directly, so the first goal ends the match.
        Rig.Game.maxScore = 1; // a one-goal match
        Rig.Do("drag 0 5 0 1.9"); // seed 2: so placed, the player scores first
        Rig.KickOffUntilGoal();
        Rig.WaitFor(() => Rig.Screens == "Debriefing", 10, "the debriefing");
        Rig.Do("wait 1.5");
        Assert.Contains("1 - 0 | + 10 = 10", Rig.Texts);
        Rig.Do("click Facebook");
        // Clicking Facebook must not mark the profile as having shared something.
        Assert.False(UserProfile.Instance.SharedSomething);
        Rig.Do("click Next", "click Yes", "wait 0.1");
        // Asking for the video with Yes must report that none is available.
        Assert.Contains("No video available", Rig.Texts);
        Rig.Do("click Ok", "click Next", "click No", "key Escape", "wait 2"); // the back key is ignored once leaving
        // Screens must read just "-" once the player has moved on, and the left score must be back
        // to 0.
        Assert.Equal("-", Rig.Screens);
        Assert.Equal(0, Rig.Game.scoreLeftTeam);
        // The 10 gems won must stay in the profile after moving on.
        Assert.Equal(10, UserProfile.Instance.GetGemsWon());
        Assert.Empty(Rig.Exceptions);
    }

    [Fact]
    public void Job10_ALockedKittenIsBoughtWithGemsOrSendsToTheShop()
    {
        // Starts with 60 gems. Tabby at 50 leaves 10, which is then not enough for Siamese.
        Rig.Start(gems: 60);
        Rig.Do("click Play", "wait 0.5", "click SinglePlayer", "wait 2", "click Tabby", "click BuyLeft", "wait 0.1");
        Assert.Contains("buy this kitten for 50 gems", Rig.Texts);
        Rig.Do("click Yes", "wait 0.1");
        Assert.Contains("Purchase completed", Rig.Texts);
        Rig.Do("click Ok");
        Assert.Equal(10, UserProfile.Instance.GetGemsWon());
        Assert.True(UserProfile.Instance.IsSkinUnlocked(UserProfile.Instance.GetSkinInfo("Tabby")));
        // After the purchase, a control named Check must be clickable.
        Assert.Contains("Check", Rig.Clickable);
        Rig.Do("click Siamese", "click BuyLeft", "click Yes", "wait 0.1");
        Assert.Contains("enough gems", Rig.Texts);
        // Answering Yes to the not-enough-gems message must lead to the shop.
        Rig.Do("click Yes");
        Rig.WaitFor(() => Rig.Screens == "Shop", 10, "the shop");
        Assert.Empty(Rig.Exceptions);
    }

    [Fact]
    public void Job11_ShopShowsTheStorePricesAndAPurchaseFailsUnpaid()
    {
        Rig.Start();
        Rig.Do("click Shop");
        Rig.WaitFor(() => Rig.Screens == "Shop", 10, "the shop");
        Rig.Do("wait 2");
        // A price text containing "0 XXX" must be shown.
        Assert.Contains("0 XXX", Rig.Texts);
        Rig.Do("click GemsTier1", "click BuyNow", "wait 0.1");
        // The first gem tier bought with no payment must end in the failure message.
        Assert.Contains("could not be completed", Rig.Texts);
        Rig.Do("click Ok", "click Initialize", "click Buy 500 gems", "wait 0.1");
        // Initialize followed by "Buy 500 gems" must leave the shown gem count at 0.
        Assert.Contains("User Gems: 0", Rig.Texts);
        Rig.Do("click Shop/Home");
        Rig.WaitFor(() => Rig.Screens == "MainMenu", 10, "the main menu");
        Assert.Empty(Rig.Exceptions);
    }

    [Fact]
    public void Job12_NetworkModesSearchForAnOpponentAndGoBack()
    {
        Rig.Start();
        // Three ways in: LAN as host, LAN as joiner, and Online. Each must reach the search screen
        // and return to the main menu.
        foreach (string[] way in new[] { new[] { "click LAN", "wait 1", "click Host" }, new[] { "click LAN", "wait 1", "click Join" }, new[] { "click Online" } })
        {
            Rig.Do("click Play", "wait 0.5", "click Multiplayer", "wait 1");
            Rig.Do(way);
            // Waits up to 10 for the searching text. On failure, the message names the last
            // command of that way.
            Rig.WaitFor(() => Rig.Texts.Contains("Searching for an opponent"), 10, "the search after " + way[way.Length - 1]);
            Assert.Equal("SearchingOpponent", Rig.Screens);
            Rig.Do("click SearchingOpponent/Back");
            Rig.WaitFor(() => Rig.Screens == "MainMenu", 10, "the main menu");
            // Lets the main menu settle before the next way starts from Play again.
            Rig.Do("wait 2");
        }
        Assert.Empty(Rig.Exceptions);
    }

    [Fact]
    public void Job13_EscapeOnTheMainMenuAsksBeforeQuitting()
    {
        Rig.Start();
        Rig.Do("key Escape", "wait 0.6");
        Assert.Equal("MainMenu > Exit", Rig.Screens);
        Rig.Do("click No", "wait 0.6");
        Assert.Equal("MainMenu", Rig.Screens);
        Rig.Do("key Escape", "wait 0.6", "click Yes");
        // Yes on the exit dialog must set the host's Quit flag.
        Assert.True(Rig.Host.Quit);
        Assert.Empty(Rig.Exceptions);
    }
}
