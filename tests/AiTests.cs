/*
 * Checks the computer player's choices: each case rigs the hands, plays the human's turn through
 * scripted commands, then reads the melds, hands and discard pile the game left behind. The
 * constructor writes pointsToMeld to PlayerPrefs before Launch and StartSolo, so every case starts
 * from a fresh solo game with that setting already stored. The cases expect seat 1's turn to be
 * over by the time the discarding command returns. A playerID back at 0 is how they tell that the
 * computer finished its turn.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The computer player's turn, played by the real AI and GameManager after the human's discard,
/// with no points needed for the first meld.
/// </summary>
public class AiTests : HostTest
{
    public AiTests()
    {
        PlayerPrefs.SetInt("pointsToMeld", 0);
        Launch();
        StartSolo();
    }

    /// <summary>Gives the computer (seat 1) only these cards.</summary>
    static void GiveComputer(params string[] cards)
    {
        Give(1, cards);
        // Trims seat 1's hand to its first cards.Length cards, so the given cards must sit at the
        // front of the hand. For example, giving 5 cards to a 14-card hand removes the other 9.
        Hand(1).RemoveRange(cards.Length, Hand(1).Count - cards.Length);
    }

    /// <summary>The human draws and discards a joker; the computer then plays its turn.</summary>
    void DiscardAJoker()
    {
        Give("Joker");
        Run("click Deck Pile");
        Run("drag " + Pos("Joker") + " Discard Pile");
    }

    [Fact]
    public void AJokerLaidOnASetWithoutAHeartBecomesTheHeart()
    {
        Give("9S", "9D", "9C");
        GiveComputer("Joker", "2H", "7S", "QD", "5C");
        // Sets seat 1's first-meld entry before the human's set goes down; the case expects the
        // computer to then add its joker to that set.
        Gm.playerWhoSucceededTheFistMeld[1] = 1;
        Run("click Deck Pile");
        Meld("9S", "9D", "9C");
        Run("drag 1 Discard Pile");
        // The joker goes in front of the three nines. It takes hearts, the one suit the set lacks,
        // and keeps the value 9.
        Assert.Equal(new[] { Card.Suit.Heart, Card.Suit.Spade, Card.Suit.Diamond, Card.Suit.Club }, Gm.meld[0].cardList.Select(c => c.suit));
        Assert.All(Gm.meld[0].cardList, c => Assert.Equal(Card.CardValue.C9, c.value));
        Assert.Equal(0, Gm.playerID);
    }

    [Fact]
    public void AJokerExtendsTwoRunningCardsIntoARun()
    {
        GiveComputer("3H", "4H", "Joker", "9S", "QD", "7C");
        Give("KC");
        Run("click Deck Pile", "drag " + Pos("KC") + " Discard Pile");
        // The joker is laid after 3H and 4H and counts as 5, the next value up.
        Assert.Equal(new[] { Card.CardValue.C3, Card.CardValue.C4, Card.CardValue.C5 }, Gm.meld[0].cardList.Select(c => c.value));
        Assert.Equal(0, Gm.playerID);
    }

    [Fact]
    public void AHandOfOnlyJokersDiscardsAJoker()
    {
        GiveComputer("Joker2");
        DiscardAJoker();
        Assert.Single(Hand(1));
        Assert.Equal(Card.CardValue.Joker, Hand(1)[0].valueJoker);
        Assert.True(Gm.discardPile.Last() >= 52);
        Assert.Equal(0, Gm.playerID);
    }

    [Fact]
    public void AJokerTakenFromThePileIsNotMistakenForTheCardItReplaces()
    {
        GiveComputer("Joker2", "2H", "4H", "7S", "JD", "5C");
        DiscardAJoker();
        // The names still show Joker2 in the middle while the values read 2, 3, 4. The joker holds
        // the 3 without becoming that card.
        Assert.Equal(new[] { "2H", "Joker2", "4H" }, Names(Gm.meld[0].cardList));
        Assert.Equal(new[] { Card.CardValue.C2, Card.CardValue.C3, Card.CardValue.C4 }, Gm.meld[0].cardList.Select(c => c.value));
    }

    [Fact]
    public void SortStillWorksAfterASecondJokerIsRefused()
    {
        Give("5S", "Joker", "7S", "Joker2");
        Run("click Deck Pile");
        Meld("5S", "Joker", "7S");
        Run("drag " + Pos("Joker2") + " Melding Area 0");
        Assert.Equal("Only one joker is allowed per combination.", Error);
        Assert.Equal(3, Gm.meld[0].cardList.Count);

        Run("click Sort");
        // Jokers are left out of the order check. The real cards must come out in ascending id
        // even though the refused joker stayed in the hand.
        var ids = Hand().Where(c => c.valueJoker != Card.CardValue.Joker).Select(c => c.id);
        Assert.Equal(ids.OrderBy(i => i), ids);
    }
}
