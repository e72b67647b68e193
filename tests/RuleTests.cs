/*
 * Sets up exact boards with Place and Row, holds on them with Pop, and reads the score, the timer
 * text, the prefs and the interstitial count. Several tests cross a round's end or a mode switch
 * to check that a half-made chain is not carried over.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on: chains, points, the timer, digit grouping, the endless results
/// and the puzzle's reshuffle counter.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void AChainUnderThreeOrOfAnotherColourPopsNothing()
    {
        Do("OpenMenu", "click Play");
        // Two reds sit next to a blue 1.0 away; a chain of two, or one across colours, pops
        // nothing, scores 0 and leaves the round running.
        Place(Game.m_TargetObject, ("red", 0f, 0f), ("red", 1f, 0f), ("blue", 2f, 0f), ("blue", 4f, 6f));
        Pop(0f, 0f);
        Assert.Equal(4, Active(Game.m_TargetObject));
        Assert.Equal(0, Game.m_CurrentRound);
        Assert.False(Game.m_IsOver);
    }

    [Fact]
    public void APuzzleBubbleHeldInAnotherModeIsNotPoppedWithAChainBackInThePuzzle()
    {
        Do("OpenMenu", "click ModePlay3", "click Play");
        Place(Game.m_TargetObject2, Row("red", 3));
        Do("click Menu", "click ModePlay1", "click Menu");
        // The puzzle's blue at (4, 6) is held while mode 1 is set; back in the puzzle, only the
        // three reds pop, for 15, and the blue stays.
        Pop(4f, 6f);
        Do("click Menu", "click ModePlay3", "click Menu");
        Pop(-4f, 0f);
        Assert.Equal(15, Game.m_CurrentRound);
        Assert.Equal(1, Active(Game.m_TargetObject2));
    }

    [Fact]
    public void AChainCutShortByTheEndOfTheRoundPopsNothingInTheNextRound()
    {
        Do("OpenMenu", "click Play");
        Place(Game.m_TargetObject, Row("red", 8));
        // The hold starts at 89.5 s and the round ends during it; in the next round, three reds
        // score only their own 15.
        Do("wait 89.5");
        Pop(-4f, 0f);
        Do("StartPlay");
        Place(Game.m_TargetObject, Row("red", 3));
        Pop(-4f, 0f);
        Assert.Equal(15, Game.m_CurrentRound);
    }

    [Theory]
    [InlineData(3, 15)]
    [InlineData(4, 28)]
    [InlineData(5, 50)]
    [InlineData(6, 78)]
    [InlineData(8, 120)]
    public void EachBubbleOfAChainScoresByTheChainsSize(int size, int points)
    {
        // Points per bubble rise with chain size: 3×5 = 15, 4×7 = 28, 5×10 = 50, 6×13 = 78, 8×15 =
        // 120. The far blue is left. Combo plays at 4 only, BigCombo above 4.
        Do("OpenMenu", "click Play");
        Place(Game.m_TargetObject, Row("red", size));
        Pop(-4f, 0f, 1.5f);
        Assert.Equal(1, Active(Game.m_TargetObject));
        Assert.Equal(points, Game.m_CurrentRound);
        Assert.Equal(size == 4, Game.m_Combo.isPlaying);
        Assert.Equal(size > 4, Game.m_BigCombo.isPlaying);
    }

    [Fact]
    public void TheTimerShowsMinutesAndSecondsLeft()
    {
        // Seconds are cut, not rounded: 89.98 s left shows 1:29, 65.08 s shows 1:05, 9.08 s shows
        // 0:09, and after the end the text stays 0:00.
        Do("OpenMenu", "click Play", "wait 0.02");
        Assert.Equal("1:29", Game.m_TextTimer.text);
        Do("wait 24.9");
        Assert.Equal("1:05", Game.m_TextTimer.text);
        Do("wait 56");
        Assert.Equal("0:09", Game.m_TextTimer.text);
        Do("wait 10");
        Assert.Equal("0:00", Game.m_TextTimer.text);
    }

    [Fact]
    public void ScoresAreGroupedByThreeDigitsAndABestNotBeatenIsShown()
    {
        // A 0-point round does not beat 1234567, so the results show that best as 1'234'567, and
        // the total 9876 as 9'876.
        PlayerPrefs.SetInt("BestRound", 1234567);
        PlayerPrefs.SetInt("TotalSum", 9876);
        Do("OpenMenu", "click Play");
        Assert.Equal("1'234'567", Game.m_TextBestRound.text);

        Do("wait 90.1");
        Assert.Equal("Your best score 1'234'567 points", Game.m_TextItogRound2.text);
        Assert.Equal("For all the time you've earned 9'876 points!", Game.m_TextItogRound3.text);
    }

    [Fact]
    public void TheEndlessResultsToggleCountsTheTotalOnce()
    {
        Do("OpenMenu", "click ModePlay2", "SeeReclame");
        Place(Game.m_TargetObject, Row("red", 3));
        Pop(-4f, 0f);
        Assert.Equal("15", Game.m_TextCurrentArcada.text);
        // In endless mode, Menu toggles the results. The first click saves 15 as best and total,
        // and the next hides them; after another 15-point chain the total is 30, so each 15 is
        // counted once.
        Do("click Menu");
        Assert.True(Game.m_CanvasEndArcada.activeSelf);
        Assert.Equal("This time you score 15 points!", Game.m_ItogArcada1.text);
        Assert.Equal(15, PlayerPrefs.GetInt("BestArcada"));
        Assert.Equal(15, PlayerPrefs.GetInt("TotalSum"));

        Do("click Menu");
        Assert.False(Game.m_CanvasEndArcada.activeSelf);
        Place(Game.m_TargetObject, Row("red", 3));
        Pop(-4f, 0f);
        Do("click Menu");
        Assert.Equal(30, PlayerPrefs.GetInt("TotalSum"));
        Assert.Equal("For all the time you've earned 30 points!", Game.m_ItogArcada3.text);

        Do("OpenMenuInArcada");
        Assert.False(Game.m_CanvasEndArcada.activeSelf);
        Assert.True(Game.m_CanvasMenu.activeSelf);
    }

    [Fact]
    public void EmptyingThePuzzleBoardShowsTheBonusInTheVisibleScore()
    {
        Do("OpenMenu", "click ModePlay3", "click Play");
        // Three reds on puzzle grid spots are the whole board; popping them shows 15 plus the 1000
        // bonus as 1'015.
        Place(Game.m_TargetObject2, ("red", -4.5f, -8.5f), ("red", -3.2f, -8.5f), ("red", -1.9f, -8.5f));
        Pop(-4.5f, -8.5f);
        Assert.True(Game.m_TextCurrentRound.gameObject.activeSelf);
        Assert.Equal("1'015", Game.m_TextCurrentRound.text);
    }

    [Fact]
    public void ThePuzzleEndsAtTheReshuffleAfterTheLastRound()
    {
        Do("OpenMenu", "click ModePlay3", "click Play");
        Place(Game.m_TargetObject2, Row("red", 3));
        Pop(-4f, 0f);
        // The counter goes from 4 to 3 on its own with no interstitial. Each direct Moving2_Reset
        // lowers it: 2 brings one interstitial, 1 shows RoundOne, and the next ends the puzzle,
        // saving the score and showing a second interstitial.
        Do("wait 2.5");
        Assert.Equal("3", Game.m_TextTimer.text);

        Game.Moving2_Reset();
        Do("wait 0.1");
        Assert.Equal("2", Game.m_TextTimer.text);
        Assert.Equal(1, Count("shows an interstitial"));
        Game.Moving2_Reset();
        Do("wait 0.1");
        Assert.Equal("1", Game.m_TextTimer.text);
        Assert.True(Game.m_RoundOne.activeSelf);

        Game.Moving2_Reset();
        Do("wait 0.1");
        Assert.Equal(0, Active(Game.m_TargetObject2));
        Assert.False(Game.m_TextTimer.gameObject.activeSelf);
        Assert.True(Game.m_CanvaEndRound.activeSelf);
        Assert.Equal("In this round you score 15 points!", Game.m_TextItogRound1.text);
        Assert.Equal(15, PlayerPrefs.GetInt("BestPuzzle"));
        Assert.Equal(15, PlayerPrefs.GetInt("TotalSum"));
        Assert.Equal(2, Count("shows an interstitial"));
    }
}
