/*
 * Plays the game end to end through the host's scripted commands (click, tap, drag, set, wait). It
 * then checks GameManager and Data state, PlayerPrefs counters, the host's screen dump and the
 * output log, where ads, share and sound lines are written. Every case except Pass&Play begins
 * with StartSolo; Pass&Play starts from the menu instead, and some cases call Launch again for a
 * fresh start. PlayerPrefs values that a case needs are written before StartSolo or Launch.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests : HostTest
{
    /// <summary>The human draws and discards each turn until a computer player ends the round.</summary>
    void PlayUntilRoundEnds()
    {
        // The 100-turn cap stops the loop if no computer player closes the round, so the assertion
        // below fails instead of the case running on.
        for (int turn = 0; turn < 100 && !ScoreManager.instance.scorePanel.activeSelf; turn++)
            Run("click Deck Pile", "drag 1 Discard Pile");
        Assert.True(ScoreManager.instance.scorePanel.activeSelf);
    }

    [Fact]
    public void NewSoloGameDealsToComputerPlayers()
    {
        StartSolo(3);
        Assert.True(Data.instance.isSolo);
        Assert.Equal(3, Gm.playerList.Length);
        Assert.All(Gm.playerList, p => Assert.Equal(14, p.card.Count));
        Assert.Equal(1, PlayerPrefs.GetInt("noOfGamesPlayed3Solo", 0));
    }

    [Fact]
    public void TheDealStartsThePileAndTheFirstTurn()
    {
        StartSolo();
        string screen = Host.Screen();
        Assert.Single(Gm.discardPile);
        // 2 * 52 + 4 = 108 cards. Taking away two hands of 14 and the one card turned onto the
        // discard pile leaves 108 - 28 - 1 = 79 in the deck.
        Assert.Equal(2 * 52 + 4 - 2 * 14 - 1, Gm.deckOrder.Count);
        Assert.Contains("hand 0 (in play)", screen);
        Assert.Contains("Hint Text: DRAW", screen);
        Assert.Contains("Round: ROUND 1", screen);
        Assert.Contains("[ads] interstitial shown", output.ToString());
        Assert.Contains("[ads] interstitial destroyed", output.ToString());
    }

    [Fact]
    public void DrawFromTheDiscardPileAndASecondDrawIsRefused()
    {
        StartSolo();
        int top = Gm.discardPile.Last();
        Run("click Discard Pile");
        Assert.Equal(15, Hand().Count);
        // Taking the discard pile puts its top card first in the hand. Since the pile holds one
        // card after the deal, the pile is left empty.
        Assert.Equal(top, Hand()[0].id);
        Assert.Empty(Gm.discardPile);

        Run("click Deck Pile");
        Assert.Equal(15, Hand().Count);
        Assert.Equal("You already drew a card.", Error);
    }

    [Fact]
    public void SelectedCardsAreMeldedWithTheHintButton()
    {
        StartSolo();
        Give("QH", "KH", "AH");
        Run("click Deck Pile");
        Tap("QH", "KH", "AH");
        Assert.Contains("Hint Text: MELD", Host.Screen());
        string screen = Run("click Hint");
        Assert.Contains("meld 0: QH KH AH", screen);
        Assert.Equal(12, Hand().Count);
        Assert.Equal(31, Gm.totalValueOfTheMeld);
    }

    /// <summary>Opens with 61 points: a run and a set.</summary>
    void Open(params string[] more)
    {
        Give(new[] { "QH", "KH", "AH", "10S", "10D", "10C" }.Concat(more).ToArray());
        Run("click Deck Pile");
        Meld("QH", "KH", "AH");
        Meld("10S", "10D", "10C");
    }

    [Fact]
    public void ACardIsLaidOffByDraggingAndWinsTheJokerBack()
    {
        StartSolo();
        Open("JH", "5S", "Joker", "7S", "6S");
        Run("drag " + Pos("JH") + " Melding Area 0");
        // JH goes in front of QH, extending the run downward.
        Assert.Equal(new[] { "JH", "QH", "KH", "AH" }, Names(Gm.meld[0].cardList));

        Meld("5S", "Joker", "7S");
        Assert.Equal(3, Gm.meld[2].cardList.Count);
        Assert.Contains(Gm.meld[2].cardList, c => c.valueJoker == Card.CardValue.Joker);

        // Laying the real 6S takes the joker out of the meld and back into the hand.
        Run("drag " + Pos("6S") + " Melding Area 2");
        Assert.DoesNotContain(Gm.meld[2].cardList, c => c.valueJoker == Card.CardValue.Joker);
        Assert.Contains(Hand(), c => c.valueJoker == Card.CardValue.Joker);
    }

    [Fact]
    public void ADiscardByTapAndHintHandsTheTurnOver()
    {
        StartSolo();
        Run("click Deck Pile");
        Card card = Hand()[3];
        Run("tap 4");
        Assert.Contains("Hint Text: DISCARD", Host.Screen());
        string screen = Run("click Hint");
        // The discarded card's object is expected to be destroyed, which a Unity object's ==
        // treats as null.
        Assert.True(card == null);
        Assert.Equal(14, Hand().Count);
        Assert.Equal(0, Gm.playerID);
        // The round counter reads 2 once play has passed through the computer and come back to
        // seat 0.
        Assert.Contains("Round: ROUND 2", screen);
    }

    [Fact]
    public void UndoTakesBackAMeldAndADiscardPileDraw()
    {
        StartSolo();
        Give("7H", "8H", "9H");
        Run("click Deck Pile");
        Meld("7H", "8H", "9H");
        Run("click Undo");
        Assert.Empty(Gm.meld[0].cardList);
        Assert.Equal(15, Hand().Count);
        Assert.Equal(0, Gm.totalValueOfTheMeld);

        // Launch and StartSolo again give a fresh game, so the second half checks a discard-pile
        // draw with no earlier moves to undo.
        Launch();
        StartSolo();
        int top = Gm.discardPile.Last();
        Run("click Discard Pile", "click Undo");
        Assert.Equal(14, Hand().Count);
        Assert.Equal(top, Gm.discardPile.Last());
        // A deck draw is allowed after the undo, which shows that undoing also cleared the record
        // of having drawn.
        Run("click Deck Pile");
        Assert.Equal(15, Hand().Count);
    }

    [Fact]
    public void SortGroupsBySuitThenByRankAndDraggingReorders()
    {
        StartSolo();
        Run("click Sort");
        Assert.Equal(Hand().Select(c => c.id).OrderBy(i => i), Hand().Select(c => c.id));
        // A second Sort switches to the other order, checked by idAlt rather than id.
        Run("click Sort");
        Assert.Equal(Hand().Select(c => c.idAlt).OrderBy(i => i), Hand().Select(c => c.idAlt));

        Run("click Deck Pile");
        Card first = Hand()[0];
        Run("drag 1 4");
        // Dragging the first card to place 4 moves it out of first place. The cards' x positions
        // then follow the new hand order from left to right.
        Assert.NotSame(first, Hand()[0]);
        Assert.Equal(Hand().Select(c => c.trans.anchoredPosition.x).OrderBy(x => x), Hand().Select(c => c.trans.anchoredPosition.x));
    }

    [Fact]
    public void TheComputerPlaysItsTurnAndPlayComesBack()
    {
        StartSolo();
        Run("click Deck Pile", "drag 1 Discard Pile");
        // The human made no meld, so every card in the melds is the computer's. Drawing one card
        // and discarding one keeps its total at 14.
        int aiCards = Hand(1).Count + Gm.meld.Sum(m => m.cardList.Count);
        Assert.Equal(14, aiCards);
        // The pile had 1 card after the deal and 2 after the human's discard. A deck draw followed
        // by a discard makes 3, while taking the top card and then discarding makes 2.
        Assert.Equal(AI.ai.drawFromDiscard ? 2 : 3, Gm.discardPile.Count);
        Assert.Equal(0, Gm.playerID);
        Assert.False(UIManager.instance.aiBlockScreen.activeSelf);
        Assert.Contains("Hint Text: DRAW", Host.Screen());
    }

    [Fact]
    public void PassAndPlayHandsOverBehindTheTurnScreen()
    {
        string names = Run("click New Game", "click Pass&Play", "click 2 Players", "set Player 1 Ann", "set Player 2 Bob");
        // The host lists each cloned name field, with its value, before that field's label. The \r
        // characters are removed so the match holds with either kind of line ending.
        Assert.Contains("Name Field(Clone) = \"Ann\"\n  Name Label: Player 1\n  Name Field(Clone) = \"Bob\"\n  Name Label: Player 2", names.Replace("\r", ""));
        Run("click Let's Go");
        Assert.Contains("Click To Continue: Click to continue", Run("tap", "click Deck Pile", "drag 1 Discard Pile"));
        Assert.Equal(1, Gm.playerID);
        Assert.Contains("Turn Text: It's Bob's turn to play", Host.Screen());
        // The turn screen holds the game in wait until the next tap.
        Assert.True(Gm.wait);
        string screen = Run("tap");
        Assert.False(Gm.wait);
        Assert.Contains("Hint Text: DRAW", screen);
    }

    [Fact]
    public void ARoundEndsWithScoresAndTheNextDealKeepsTheTotals()
    {
        StartSolo();
        PlayUntilRoundEnds();
        string screen = Host.Screen();
        Assert.Contains("Score Round 0: 100", screen);
        Assert.Contains("Score Total 0: 100", screen);
        Assert.Contains("Score Name 1: North", screen);
        Assert.Equal(1, PlayerPrefs.GetInt("NumberOfRounds", 0));

        Run("click Next Round");
        Assert.True(Data.instance.playingTheGame);
        Assert.Equal(100, Data.instance.resultList[0].scoreTotal);
        // Seat 1 starts the next round, yet seat 0 holds the turn with an undrawn hand of 14. So
        // the computer's opening turn has already run.
        Assert.Equal(1, Data.instance.playerToStart);
        Assert.Equal(0, Gm.playerID);
        Assert.Equal(14, Hand().Count);
    }

    [Fact]
    public void AGamePastThePointsPerGameNamesItsWinnerAndStartsAfresh()
    {
        // A limit of 100 lets the single round's 100 points for seat 0 end the game. The winner
        // named is North, seat 1, and the human's win counter stays at 0.
        PlayerPrefs.SetInt("pointsPerGame", 100);
        StartSolo();
        PlayUntilRoundEnds();
        Assert.Contains("Winner: North has won!", Host.Screen());
        Assert.True(ScoreManager.instance.addedTheStats);
        Assert.Equal(0, PlayerPrefs.GetInt("noOfGamesWon2Solo", 0));
        // Every total is back to 0, ready for the next game.
        Assert.All(Data.instance.resultList, r => Assert.Equal(0, r.scoreTotal));

        Run("click Share");
        // Share is expected to write score.png under persistentDataPath, log that path, and leave
        // the TwoStepScreenshotPath file on disk.
        Assert.Contains("[share] " + Path.Combine(Application.persistentDataPath, "score.png"), output.ToString());
        Assert.True(File.Exists(ScoreManager.instance.TwoStepScreenshotPath));
    }

    [Fact]
    public void PauseResumeRestartAndHome()
    {
        StartSolo();
        Run("click Pause");
        // Pause sets the time scale to 0. Resume, Restart and Home each leave it at 1.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("Resume: Resume  [button]", Host.Screen());
        Run("click Resume");
        Assert.Equal(1f, Time.timeScale);

        GameManager before = Gm;
        Run("click Pause", "click Restart");
        Assert.Equal(1f, Time.timeScale);
        // Restart reloads the Game scene, so a new GameManager replaces the old one.
        Assert.NotSame(before, Gm);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);

        Run("click Pause", "click Home");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Data.instance.playingTheGame);
        // The != goes through Unity's operator, so a destroyed box also counts as gone.
        Assert.False(GameObject.Find("Subscription Box") != null);
    }

    [Fact]
    public void NoInterstitialOnceAdsAreRemoved()
    {
        PlayerPrefs.SetInt("RemoveAds", 1);
        // The log is cleared and the flag set before Launch, so only lines from this launch and
        // game are checked.
        output.GetStringBuilder().Clear();
        Launch();
        Assert.DoesNotContain("Disable Ads 1 Hour", Host.Screen());
        StartSolo();
        Assert.DoesNotContain("[ads] interstitial", output.ToString());
    }

    [Fact]
    public void TimeInGameIsCountedWhileSoloPlayRuns()
    {
        StartSolo();
        int before = PlayerPrefs.GetInt("totalAmountOfTimeInGame2Solo", 0);
        Run("wait 10");
        int counted = PlayerPrefs.GetInt("totalAmountOfTimeInGame2Solo", 0);
        // Ten seconds of waiting must add between 9 and 11 to the counter, allowing one second
        // either way.
        Assert.InRange(counted - before, 9, 11);
        // While the game is paused no time is counted, so the counter stays where it was.
        Run("click Pause", "wait 10");
        Assert.Equal(counted, PlayerPrefs.GetInt("totalAmountOfTimeInGame2Solo", 0));
    }

    [Fact]
    public void SoundsArePlayedByName()
    {
        StartSolo();
        Run("click Discard Pile", "click Sort", "drag 1 Discard Pile");
        // Each sound name need only appear somewhere in the log. Neither the order nor which of
        // the three commands played it is checked.
        string sounds = output.ToString();
        Assert.Contains("[sound] deal2", sounds);
        Assert.Contains("[sound] shuffle", sounds);
        Assert.Contains("[sound] cardSlide", sounds);
        Assert.Contains("[sound] deal1", sounds);
    }
}
