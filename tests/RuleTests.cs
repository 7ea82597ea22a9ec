/*
 * Checks the meld rules, draw and discard limits and round scoring of a solo game. Each test
 * starts a two-player solo game and rewrites the first dealt cards with Give, so hands are fixed.
 * Some checks call GameManager, Data or ScoreManager directly, while others send taps, clicks and
 * drags through the host and then read the error text, the hand size or the melds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : HostTest
{
    /// <summary>
    /// Puts the named cards into the selection and asks TestMeld whether they form a meld, without
    /// playing them.
    /// </summary>
    bool Test(params string[] cards)
    {
        // The first card of each name in hand order, so "7H" twice picks both copies.
        var picked = new List<Card>();
        foreach (string name in cards)
            picked.Add(Hand().First(c => c.myGraphic.sprite.name == name && !picked.Contains(c)));
        // The selection is replaced with the picked cards, so earlier calls leave nothing behind.
        Gm.selectedCard = picked;
        return Gm.TestMeld(false);
    }

    [Fact]
    public void TestMeldTakesSetsAndRunsOnly()
    {
        StartSolo();
        // 7H appears twice, at hand positions 0 and 6, so a set can be built from two hearts
        // sevens.
        Give("7H", "7S", "7D", "8H", "9H", "10H", "7H", "QH", "5C");
        Assert.True(Test("7H", "7S", "7D"));
        Assert.True(Test("8H", "9H", "10H"));
        Assert.True(Test("7H", "8H", "9H", "10H"));
        Assert.False(Test("7H", "9H", "10H"));
        Assert.False(Test("7S", "8H", "9H"));
        Assert.False(Test("7H", "7S", "8H"));
        // Two sevens of hearts with a seven of spades are refused even though all three values
        // match.
        Assert.False(Test("7H", "7S", "7H"));

        Hand().RemoveRange(3, Hand().Count - 3);
        // The same three cards that passed above are refused once they are the whole hand, so this
        // meld would leave the hand empty.
        Assert.False(Test("7H", "7S", "7D"));
    }

    [Fact]
    public void AJokerStandsForTheMissingCardOfARunOrASet()
    {
        StartSolo();
        Give("7H", "Joker", "9H", "7S", "7D", "Joker2");
        // A card is drawn first so the player may meld.
        Run("click Deck Pile");
        Meld("7H", "Joker", "9H");
        // The joker between 7H and 9H takes the value 8 and the suit hearts.
        Assert.Equal(new[] { Card.CardValue.C7, Card.CardValue.C8, Card.CardValue.C9 }, Gm.meld[0].cardList.Select(c => c.value));
        Assert.All(Gm.meld[0].cardList, c => Assert.Equal(Card.Suit.Heart, c.suit));

        Meld("7S", "7D", "Joker2");
        Assert.Equal(3, Gm.meld[1].cardList.Count);
        Assert.All(Gm.meld[1].cardList, c => Assert.Equal(Card.CardValue.C7, c.value));
    }

    [Fact]
    public void BeforeOpeningNoDiscardOrLayOffBelowThePointsToMeld()
    {
        StartSolo();
        Give("7H", "8H", "9H", "10H");
        Run("click Deck Pile");
        Meld("7H", "8H", "9H");
        Run("drag " + Pos("10H") + " Discard Pile");
        // 7, 8 and 9 of hearts are short of the first-meld minimum, so the discard is refused.
        Assert.Equal("You need to meld at least 51 points for the first meld.", Error);
        // 14 dealt plus one drawn, minus the three melded cards, leaves 12: the refused discard
        // stays in hand.
        Assert.Equal(12, Hand().Count);

        Run("wait 2", "drag " + Pos("10H") + " Melding Area 0");
        Assert.Equal("You need to meld at least 51 points for the first meld.", Error);
        // Laying 10H off onto that meld is refused with the same message, and the meld keeps its
        // three cards.
        Assert.Equal(3, Gm.meld[0].cardList.Count);
    }

    [Fact]
    public void TheMeldSettingsRefuseTheirMelds()
    {
        var cases = new[]
        {
            ("sequenceRequired", new[] { "7H", "7S", "7D" }, "Sequence required for the first meld."),
            ("oneJoker", new[] { "7H", "Joker", "Joker2" }, "Only one joker is allowed per combination."),
            ("noJokersInTheFirstMeld", new[] { "7H", "Joker", "9H" }, "No jokers are allowed in the first meld."),
            ("turnsToMeld", new[] { "7H", "8H", "9H" }, "You have to wait 1 turn(s) before you can meld."),
        };
        foreach (var (setting, cards, error) in cases)
        {
            // Each case starts from cleared PlayerPrefs with only its own setting on, then
            // relaunches so the game reads it.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt(setting, 1);
            Launch();
            StartSolo();
            Give(cards);
            Run("click Deck Pile");
            Meld(cards);
            Assert.Equal(error, Error);
            // The refused meld leaves the first melding area empty.
            Assert.Empty(Gm.meld[0].cardList);
        }
    }

    [Fact]
    public void ACardFromTheDiscardPileMustBePlayedBeforeAnotherIsDiscarded()
    {
        PlayerPrefs.SetInt("meldFromDiscard", 1);
        Launch();
        StartSolo();
        // Discarding another card right after taking from the discard pile is refused, so the hand
        // keeps all 15 cards.
        Run("click Discard Pile", "drag 2 Discard Pile");
        Assert.Equal("You have to play the card drawn from the discard pile first.", Error);
        Assert.Equal(15, Hand().Count);

        GameObject drawn = Gm.cardDrawnFromTheDiscardPile;
        Run("drag " + Pos(t => t.gameObject == drawn) + " Discard Pile");
        // Unity's == reports a destroyed object as null, so this checks that the drawn card object
        // was destroyed once discarded.
        Assert.True(drawn == null);
        Assert.Equal(14, Hand().Count);
    }

    [Fact]
    public void NoDiscardBeforeDrawingAndNoDrawFromAnEmptyPile()
    {
        StartSolo();
        Run("drag 1 Discard Pile");
        Assert.Equal(14, Hand().Count);
        // Discarding before drawing is refused: the hand stays at 14 and the pile keeps its one
        // card.
        Assert.Single(Gm.discardPile);

        // With the discard pile emptied, drawing from it does nothing, while the deck still gives
        // a card.
        Gm.discardPile.Clear();
        Run("click Discard Pile");
        Assert.Equal(14, Hand().Count);
        Run("click Deck Pile");
        Assert.Equal(15, Hand().Count);
    }

    [Fact]
    public void AddRoundScoresTheCardsLeftInHand()
    {
        StartSolo();
        Give(0, "Joker", "KH", "AH");
        // Dropping 11 of the 14 cards leaves seat 0 with only the joker, KH and AH, which score
        // 41.
        Hand(0).RemoveRange(3, 11);
        Data.instance.AddRound();
        Assert.Equal(41, Data.instance.resultList[0].scoreLastRound);
        // Seat 1 still holds 14 cards and scores 100, so seat 0 wins the round and seat 1 starts
        // the next.
        Assert.Equal(100, Data.instance.resultList[1].scoreLastRound);
        Assert.Equal(0, Data.instance.roundList[0].winner);
        Assert.Equal(1, Data.instance.playerToStart);

        PlayerPrefs.SetInt("hundredPoints", 0);
        Give(1, "KH", "KS", "KD", "KC", "QH", "QS", "QD", "QC", "JH", "JS", "JD", "JC", "AH", "AS");
        Data.instance.AddRound();
        Assert.Equal(100, Data.instance.resultList[1].scoreLastRound);
        // With hundredPoints off, seat 1 still scores 100 for this round, for a total of 200, and
        // the start passes back to seat 0.
        Assert.Equal(200, Data.instance.resultList[1].scoreTotal);
        Assert.Equal(0, Data.instance.playerToStart);

        PlayerPrefs.SetInt("doublePoints", 1);
        Hand(1).Clear();
        Gm.turnsUsedToMeldCards[1] = 1;
        Data.instance.AddRound();
        // With doublePoints on and seat 1 out in one turn, seat 0's 41 is doubled to 82 and seat 1
        // wins the third round.
        Assert.Equal(82, Data.instance.resultList[0].scoreLastRound);
        Assert.Equal(0, Data.instance.resultList[1].scoreLastRound);
        Assert.Equal(1, Data.instance.roundList[2].winner);
    }

    [Fact]
    public void AWinOfSeatZeroIsCountedOnceAndClearsTheResults()
    {
        StartSolo();
        for (int i = 0; i < 2; i++)
        {
            Data.instance.resultList[0].scoreTotal = 50;
            Data.instance.resultList[1].scoreTotal = 600;
            // Seat 0 has the lower total, so RoundFinish ends the game as its win. It is called
            // twice to show the win counter rises only once and the totals are reset to 0.
            ScoreManager.instance.RoundFinish();
        }
        Assert.Equal("South has won!", ScoreManager.instance.winnerText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("noOfGamesWon2Solo", 0));
        Assert.All(Data.instance.resultList, r => Assert.Equal(0, r.scoreTotal));
    }
}
