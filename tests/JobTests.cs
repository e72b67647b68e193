/*
 * Drives the example's scene with text commands and held presses and checks the objects, texts,
 * prefs and console lines that result, one fact per feature. Launch inside a test resets the
 * purchase manager's static fields but keeps PlayerPrefs. It also keeps the captured console text.
 * So a test can check what survives a restart, and console counts cover every launch in that test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// One test for each thing the game offers a player, through the example's scene and loop.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void FirstLaunchShowsTheRulesMakesTheBubblesAndStartsTheAds()
    {
        // The rules canvas opens on a first launch only; TheRulesTickIsKeptAndTheArrowSweeps
        // checks that a relaunch goes straight to the menu.
        Assert.True(Game.m_CanvasRules.activeSelf);
        Assert.False(Game.m_CanvasMenu.activeSelf);
        // Counting with t => t uses the object's bool conversion, so destroyed entries are
        // skipped: 72 live bubbles in the round set and 96 in the puzzle set.
        Assert.Equal(72, Game.m_TargetObject.Count(t => t));
        Assert.Equal(96, Game.m_TargetObject2.Count(t => t));
        Assert.Equal(1, Count("Ad network started"));
        Assert.True(Game.m_ButtonPay.activeSelf);

        // The music is checked only after a second of frames has run, with its volume expected
        // between 0.2 and 0.3.
        Do("wait 1");
        Assert.True(Game.m_Music.isPlaying);
        Assert.InRange(Game.m_Music.volume, 0.2f, 0.3f);
    }

    [Fact]
    public void TheRulesTickIsKeptAndTheArrowSweeps()
    {
        // Strelka moves left by more than 0.4 in the first second and back right in the next, so
        // it sweeps rather than drifting one way.
        Transform arrow = GameObject.Find("Strelka").transform;
        float start = arrow.position.x;
        Do("wait 1");
        float left = arrow.position.x;
        Do("wait 1");
        Assert.True(left < start - 0.4f);
        Assert.True(arrow.position.x > left);

        Do("SetSeaRules");
        Assert.True(Game.m_GalkaRules.activeSelf);
        Do("OpenMenu");
        Assert.False(Game.m_CanvasRules.activeSelf);
        Assert.True(Game.m_CanvasMenu.activeSelf);

        // A relaunch keeps PlayerPrefs, so rules seen in the first launch are skipped and the menu
        // opens.
        Launch();
        Assert.False(Game.m_CanvasRules.activeSelf);
        Assert.True(Game.m_CanvasMenu.activeSelf);
    }

    [Fact]
    public void MenuTapTogglesTheMenuTheMusicAndTheGear()
    {
        Transform gear = Game.m_Settings.transform;
        Do("OpenMenu", "wait 3");
        float angle = gear.eulerAngles.z;
        Do("wait 1");
        Assert.True(gear.eulerAngles.z > angle);

        // Menu is a toggle: the first click closes the menu and stops the music and the gear,
        // whose angle then holds for a second; the second click brings all three back.
        Do("click Menu", "wait 3");
        Assert.False(Game.m_CanvasMenu.activeSelf);
        Assert.False(Game.m_Music.isPlaying);
        angle = gear.eulerAngles.z;
        Do("wait 1");
        Assert.Equal(angle, gear.eulerAngles.z);

        Do("click Menu", "wait 1");
        Assert.True(Game.m_CanvasMenu.activeSelf);
        Assert.True(Game.m_Music.isPlaying);
        Assert.InRange(Game.m_Music.volume, 0.2f, 0.3f);

        // OnlyOpenMenu closes the pay canvas on the way back to the menu.
        Do("OpenPay", "OnlyOpenMenu");
        Assert.False(Game.m_CanvasPay.activeSelf);
        Assert.True(Game.m_CanvasMenu.activeSelf);
    }

    [Fact]
    public void ModeButtonSetsTheModeAndMovesItsMark()
    {
        Do("OpenMenu", "click ModePlay3");
        Assert.Equal(3, Game.m_ModePlay);
        Assert.Equal(Game.m_PosGolova.transform.position, Game.m_GalkaMode.transform.position);
    }

    [Fact]
    public void WorldShowsItsSoundMarksAndLights()
    {
        // World 3 shows the night world, plays its background sound, moves both marks to the night
        // positions and turns on the light of every live bubble in both sets; world 2 turns the
        // lights off.
        Do("SetModeWorld 3");
        Assert.True(Game.m_WorldNight.activeSelf);
        Assert.False(Game.m_WorldRiver.activeSelf);
        Assert.True(Game.m_FonNight.isPlaying);
        Assert.Equal(Game.m_PosNight.transform.position, Game.m_GalkaWorld.transform.position);
        Assert.Equal(Game.m_PosNight2.transform.position, Game.m_GalkaWorld2.transform.position);
        Assert.All(Game.m_TargetObject.Concat(Game.m_TargetObject2).Where(t => t), t => Assert.True(t.m_Light.enabled));

        Do("SetModeWorld 2");
        Assert.True(Game.m_WorldWood.activeSelf);
        Assert.False(Game.m_FonNight.isPlaying);
        Assert.True(Game.m_FonWood.isPlaying);
        Assert.All(Game.m_TargetObject.Concat(Game.m_TargetObject2).Where(t => t), t => Assert.False(t.m_Light.enabled));
    }

    [Fact]
    public void LanguageSwitchesObjectsAndTextsAndIsKept()
    {
        Do("ResetLanguage");
        // Indexes 12 and 34 of the text list are read after ResetLanguage; the Russian objects
        // replace the English ones, and the choice survives a relaunch.
        Assert.Equal("Играть", m_Scene.m_Language.m_TextObject[12].text);
        Assert.Equal("Головоломка", m_Scene.m_Language.m_TextObject[34].text);
        Assert.True(m_Scene.m_Language.m_ObjectRus[0].activeSelf);
        Assert.False(m_Scene.m_Language.m_ObjectEng[0].activeSelf);

        Launch();
        Assert.Equal("Играть", m_Scene.m_Language.m_TextObject[12].text);
    }

    [Fact]
    public void TimedRoundCountsDownThenShowsAndSavesTheResults()
    {
        Do("OpenMenu", "click Play");
        Assert.Equal(72, Active(Game.m_TargetObject));
        // Row("red", 3) leaves three touching reds and the far blue; popping them scores 15, which
        // is 5 per bubble.
        Place(Game.m_TargetObject, Row("red", 3));
        Pop(-4f, 0f);
        Assert.Equal("15", Game.m_TextCurrentRound.text);

        // The pop takes 1.1 s (a 1 s hold plus 0.1 s after release), so 89 s more reaches 90.1 s,
        // just past the round's end; the interstitial comes one second after the results.
        Do("wait 89");
        Assert.Equal(0, Active(Game.m_TargetObject));
        Assert.True(Game.m_CanvaEndRound.activeSelf);
        Assert.Equal("In this round you score 15 points!", Game.m_TextItogRound1.text);
        Assert.Equal("Congratulations, this is your new record!", Game.m_TextItogRound2.text);
        Assert.Equal("For all the time you've earned 15 points!", Game.m_TextItogRound3.text);
        Assert.Equal(15, PlayerPrefs.GetInt("BestRound"));
        Assert.Equal(15, PlayerPrefs.GetInt("TotalSum"));
        Assert.Equal(0, Count("shows an interstitial"));

        Do("wait 1");
        Assert.Equal(1, Count("shows an interstitial"));
    }

    [Fact]
    public void HoldingOnAChainPopsItAndEmptyingTheBoardAddsTheBonus()
    {
        Do("OpenMenu", "click Play");
        // Three reds 1.3 apart and no other bubble: popping them empties the board, so 15 chain
        // points plus a 1000 bonus give 1015, shown as 1'015.
        Place(Game.m_TargetObject, ("red", 0f, 0f), ("red", 1.3f, 0f), ("red", 1.3f, 1.3f));
        Pop(0f, 0f, 0.5f);
        Assert.Equal(0, Active(Game.m_TargetObject));
        Assert.Equal("1'015", Game.m_TextCurrentRound.text);
        // One Ochky appears per popped bubble and one Ochky1000 for the bonus; the Ochky objects
        // are gone after a second, while the Ochky1000 lasts until some point in the next six.
        Assert.Equal(3, Object.FindObjectsOfType<Ochky>().Length);
        Assert.Single(Object.FindObjectsOfType<Ochky1000>());
        Assert.True(Game.m_Salut.isPlaying);

        Do("wait 1");
        Assert.Empty(Object.FindObjectsOfType<Ochky>());
        Assert.Single(Object.FindObjectsOfType<Ochky1000>());
        Do("wait 6");
        Assert.Empty(Object.FindObjectsOfType<Ochky1000>());
    }

    [Fact]
    public void ResetTapScattersAndRelaunchesTheRoundBubbles()
    {
        Do("OpenMenu", "click Play", "wait 0.1");
        Place(Game.m_TargetObject, Row("red", 3));
        // Reset brings back all 72 at distinct spots; Rigidbody only stores velocity, so reading
        // 4.4 back checks the speed Reset gave each bubble.
        Do("click Reset");
        Assert.Equal(72, Active(Game.m_TargetObject));
        Assert.Equal(72, Game.m_TargetObject.Where(t => t).Select(t => t.transform.position).Distinct().Count());
        Assert.All(Game.m_TargetObject.Where(t => t), t => Assert.Equal(4.4f, t.m_rb3d.velocity.magnitude, 3));
    }

    [Fact]
    public void EndlessAsksForAnAdOrAPurchaseThenShowsAdsWhenDue()
    {
        // Endless mode with ads still on first shows the pay-or-watch canvas and no bubbles; the
        // rewarded video then starts the round with 72.
        Do("wait 1", "OpenMenu", "click ModePlay2", "click Play");
        Assert.True(Game.m_CanvasPayArcada.activeSelf);
        Assert.False(Game.m_CanvasMenu.activeSelf);
        Assert.Equal(0, Active(Game.m_TargetObject));

        Do("SeeReclame");
        Assert.False(Game.m_CanvasPayArcada.activeSelf);
        Assert.Equal(72, Active(Game.m_TargetObject));
        Assert.Equal(1, Count("Ad network shows a rewarded video"));

        // The ads notice is off at 88 s and on by 89 s; a Reset then shows one interstitial within
        // one frame and hides the notice.
        Do("wait 88");
        Assert.False(Game.m_TextAds.activeSelf);
        Do("wait 1");
        Assert.True(Game.m_TextAds.activeSelf);
        Do("click Reset", "wait 0.02");
        Assert.Equal(1, Count("Ad network shows an interstitial"));
        Assert.False(Game.m_TextAds.activeSelf);
    }

    [Fact]
    public void PuzzleFillsTheGridHintsAndReshufflesABoardWithNoGroup()
    {
        // Columns are 1.3 apart from x = -4.5; for x = -1.9, (-1.9 + 4.5) / 1.3 = 2, a whole
        // number. The timer text starts at 4 and the Reset button is hidden.
        Do("OpenMenu", "click ModePlay3", "click Play");
        Assert.Equal(96, Active(Game.m_TargetObject2));
        Assert.Equal(96, Game.m_TargetObject2.Where(t => t).Select(t => t.transform.position).Distinct().Count());
        Assert.All(Game.m_TargetObject2.Where(t => t), t => Assert.Equal(0f, (t.transform.position.x + 4.5f) / 1.3f % 1f, 3));
        Assert.False(Game.m_ResetButton.activeSelf);
        Assert.Equal("4", Game.m_TextTimer.text);

        Place(Game.m_TargetObject2, Row("red", 3));
        // 15.1 s after the board is set, the hint arrow shows at x ≈ -2.2; popping the chain hides
        // it and leaves the counter at 4.
        Do("wait 15.1");
        Assert.True(Game.m_StrelkaSearch.activeSelf);
        Assert.Equal(-2.2f, Game.m_StrelkaSearch.transform.position.x, 1);
        Pop(-4f, 0f);
        Assert.False(Game.m_StrelkaSearch.activeSelf);
        Assert.Equal("4", Game.m_TextTimer.text);

        // With only the far blue left, no group remains; within 2.5 s the board is refilled to 96
        // and the counter drops to 3.
        Do("wait 2.5");
        Assert.Equal("3", Game.m_TextTimer.text);
        Assert.Equal(96, Active(Game.m_TargetObject2));
    }

    [Fact]
    public void PayButtonsBuyThroughTheStore()
    {
        // While the store does not approve, buying the non-consumable changes nothing.
        Do("OpenMenu", "OpenPay");
        Assert.True(Game.m_CanvasPay.activeSelf);
        Do("BuyNonConsumable 0");
        Assert.False(Game.m_NonReclama);
        Assert.True(Game.m_ButtonPay.activeSelf);

        StandInStore.Approves = true;
        // An approved consumable logs its id once but does not remove ads.
        Do("BuyConsumable 0");
        Assert.Equal(1, Count("two_months_out"));
        Assert.False(Game.m_NonReclama);
        // Buying the non-consumable from the endless pay canvas removes ads, hides the pay button,
        // closes that canvas and starts the round with 72.
        Do("wait 1", "OnlyOpenMenu", "click ModePlay2", "click Play", "BuyNonConsumable 0");
        Assert.True(Game.m_NonReclama);
        Assert.False(Game.m_ButtonPay.activeSelf);
        Assert.False(Game.m_CanvasPayArcada.activeSelf);
        Assert.Equal(72, Active(Game.m_TargetObject));

        // After a relaunch, ads stay removed. The start line is still counted once over both
        // launches, so the ad network is not started again.
        Launch();
        Assert.True(Game.m_NonReclama);
        Assert.False(Game.m_ButtonPay.activeSelf);
        Assert.Equal(1, Count("Ad network started"));
    }

    [Fact]
    public void AdsShowThroughTheAdNetwork()
    {
        Do("ShowInter", "ShowVideo");
        Assert.Equal(1, Count("Ad network shows an interstitial"));
        Assert.Equal(1, Count("Interstitial shown"));
        Assert.Equal(1, Count("Ad network shows a rewarded video"));
    }

    [Fact]
    public void ExitGameEndsTheProgram()
    {
        // Quit stops the wait after its first frame, so the clock shows one 0.02 s frame, not 1 s.
        Do("ExitGame", "wait 1");
        Assert.True(Application.hasQuit);
        Assert.Equal(0.02f, Time.time);
    }
}
