using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts keep static instances: tests never run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the host does, in a temp PlayerPrefs folder with a fixed random seed, and
/// gives it the host's commands. Any exception the engine logs fails the test.
/// </summary>
public abstract class HostTest : IDisposable
{
    static readonly string[] suits = { "H", "S", "D", "C" };
    static readonly string[] values = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };

    readonly TextWriter stdout = Console.Out, stderr = Console.Error;
    protected readonly StringWriter output = new StringWriter(), errors = new StringWriter();
    protected static readonly string dataPath = Path.Combine(Path.GetTempPath(), "cardgame-tests");

    protected HostTest(string lang = "en_US.UTF-8", int seed = 1)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("LANG", lang);
        Console.SetOut(output);
        Console.SetError(errors);
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        Launch(seed);
    }

    /// <summary>Starts the program again over the same PlayerPrefs.</summary>
    protected void Launch(int seed = 1)
    {
        EngineLoop.Reset();
        UnityEngine.Random.InitState(seed);
        Host.Start();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Console.SetOut(stdout);
        Console.SetError(stderr);
    }

    protected string Run(params string[] commands)
    {
        foreach (string c in commands)
        {
            Host.Run(c);
            Assert.Equal(string.Empty, errors.ToString());
        }
        return Host.Screen();
    }

    protected void StartSolo(int players = 2)
    {
        Run("click New Game", "click Solo", "click " + players + " Players");
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    protected static GameManager Gm { get { return GameManager.instance; } }

    protected static List<Card> Hand(int seat = 0) { return Gm.playerList[seat].card; }

    protected static string Error { get { return UIManager.instance.errorText.text; } }

    protected static int Id(string card)
    {
        // Even joker ids show the first joker picture, odd ones the second.
        if (card == "Joker") return 54;
        if (card == "Joker2") return 53;
        string value = card.Substring(0, card.Length - 1);
        return Array.IndexOf(suits, card.Substring(card.Length - 1)) * 13 + Array.IndexOf(values, value);
    }

    /// <summary>Makes the first cards of a seat's hand these cards, as if they had been dealt.</summary>
    protected static void Give(int seat, params string[] cards)
    {
        for (int i = 0; i < cards.Length; i++)
        {
            Card c = Hand(seat)[i];
            c.id = Id(cards[i]);
            c.idAlt = c.id < 52 ? c.id % 13 * 4 + c.id / 13 : c.id;
            c.name = "Card " + c.id + " " + c.idAlt;
            typeof(Card).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
        }
        EngineLoop.Frame();
    }

    protected static void Give(params string[] cards) { Give(0, cards); }

    /// <summary>The position of a card in the hand in play, counted from 1 left to right, as tap counts.</summary>
    protected static int Pos(string card) { return Pos(t => t.GetComponent<Image>().sprite.name == card); }

    protected static int Pos(Func<Transform, bool> match)
    {
        List<Transform> cards = new List<Transform>();
        Transform hand = Gm.playerList[Gm.playerID].hand;
        for (int i = 0; i < hand.childCount; i++) cards.Add(hand.GetChild(i));
        return cards.OrderBy(t => t.position.x).ToList().FindIndex(t => match(t)) + 1;
    }

    protected void Tap(params string[] cards)
    {
        foreach (string c in cards) Run("tap " + Pos(c));
    }

    /// <summary>Selects the cards and presses the hint button, which melds them.</summary>
    protected string Meld(params string[] cards)
    {
        Tap(cards);
        return Run("click Hint");
    }

    protected static string[] Names(IEnumerable<Card> cards)
    {
        return cards.Select(c => c.myGraphic.sprite.name).ToArray();
    }
}
