// The screens' machinery: ScreenManager's stack and back key, SceneLoader's stages, the match settings' steps and
// their option values.
using ScreenLib;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void ScreensStackOnceAndTheBackKeyGoesToTheTopOne()
    {
        Rig.Start();
        Rig.Do("click Options", "wait 0.6");
        Assert.Equal("MainMenu > Options", Rig.Screens);
        // Pushing a screen that is already on top must leave the stack unchanged, not add a second
        // Options.
        ScreenManager.Push<Options>();
        Assert.Equal("MainMenu > Options", Rig.Screens);
        Rig.Do("key Escape", "wait 0.6");
        Assert.Equal("MainMenu", Rig.Screens);
        // After the back key pops Options, Get still returns that screen, but its GameObject is
        // inactive.
        Assert.False(ScreenManager.Get<Options>().gameObject.activeSelf);

        ScreenManager.Push<GenericPopUp>().SetPopUp(null, "[PurchaseSuccess]");
        Rig.Do("key Escape", "wait 0.6"); // a pop-up closes only with its buttons
        Assert.Equal("MainMenu > GenericPopUp", Rig.Screens);
        // Once Ok closes the pop-up, Escape on the bare MainMenu pushes Exit instead of popping
        // the last screen.
        Rig.Do("click Ok", "key Escape", "wait 0.6");
        Assert.Equal("MainMenu > Exit", Rig.Screens);
    }

    [Fact]
    public void ALoadWaitsForTheLoadingScreenThenForTheSceneAndItsDelayBeforeUncovering()
    {
        Rig.Start();
        Rig.Do("click Shop");
        LoadingScreen loading = LoadingScreen.Instance;
        Assert.True(loading.gameObject.activeSelf);
        Assert.Equal("-", Rig.Clickable); // the loading screen covers everything
        Assert.False(SceneManager.GetSceneByName("Shop").isLoaded); // not until the loading screen is in
        Rig.WaitFor(() => SceneManager.GetSceneByName("Shop").isLoaded, 3, "the shop scene");
        // The shop scene is loaded here, but the loader holds LOAD_READY for a delay while the
        // loading screen stays up.
        Rig.Do("wait 0.2");
        // This reads the private field m_LoadStage by its name as a string, so renaming that field
        // or its stage values breaks this test.
        Assert.Equal("LOAD_READY", Rig.Get<object>(SceneLoader.Instance, "m_LoadStage").ToString());
        Assert.True(loading.gameObject.activeSelf);
        Rig.WaitFor(() => !loading.gameObject.activeSelf, 3, "the loading screen to go");
        Assert.Equal("LOAD_IDLE", Rig.Get<object>(SceneLoader.Instance, "m_LoadStage").ToString());
        Assert.Equal("Shop", Rig.Screens);
    }

    [Fact]
    public void SinglePlayerSkipsTheOptionsAndTheCpuPicksAnotherKittenOfTheSameKind()
    {
        Rig.Start(seed: 5);
        Rig.Do("click Play", "wait 0.5", "click SinglePlayer");
        Rig.WaitFor(() => Rig.Clickable.Contains("Check"), 5, "the skin grid");
        // Single player goes straight to the skin grid, so no TargetScore option is offered.
        Assert.DoesNotContain("TargetScore", Rig.Clickable);
        Rig.Do("click SkinsHome", "wait 0.5");
        // SkinsHome returns to MainMenu alone, so the Play screen is not left on the stack.
        Assert.Equal("MainMenu", Rig.Screens);
        Rig.Do("click SinglePlayer");
        Rig.WaitFor(() => Rig.Clickable.Contains("Check"), 5, "the skin grid");
        Rig.Do("click PowerTab", "wait 1", "click Blaze", "click Check");
        Assert.DoesNotContain("Tab", Rig.Clickable); // the CPU's pick is locked to the player's kind of kitten
        Rig.WaitFor(() => Rig.Game != null, 10, "the match");
        Assert.Equal("Blaze", ConfigManager.Instance.LeftTeamSkin.Name);
        Assert.NotEqual("Blaze", ConfigManager.Instance.RightTeamSkin.Name);
        // The CPU gets a different skin, but one that still has a power, like the player's Blaze.
        Assert.NotEqual(PowerType.NonPower, ConfigManager.Instance.RightTeamSkin.Power);
        // With the options skipped, the target score stays at the default.
        Assert.Equal(ConfigManager.DefaultTargetScore, ConfigManager.Instance.TargetScore);
    }

    [Fact]
    public void OptionValuesStopAtTheirLimits()
    {
        Rig.Start();
        Rig.Do("click Play", "wait 0.5", "click Multiplayer", "wait 1", "click HotSeat", "wait 0.5");
        // Seven presses up and five down exceed both limits, so the asserts below check that the
        // values stop at 10 and 1.
        for (int i = 0; i < 7; i++) Rig.Do("click TargetScorePlus");
        for (int i = 0; i < 5; i++) Rig.Do("click KittensMinus");
        Assert.Equal(10, GameObject.Find("TargetScore").GetComponent<Setting>().Value);
        Assert.Equal(1, GameObject.Find("Kittens").GetComponent<Setting>().Value);
        // The display shows the capped score as "| 10 |".
        Assert.Contains("| 10 |", Rig.Texts);
    }
}
