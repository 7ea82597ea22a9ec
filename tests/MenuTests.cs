/*
 * Drives the menu scenes through the host's text commands and checks the screen text, the captured
 * console output and the values written to PlayerPrefs. Each test starts from the base
 * constructor, which has already launched the program over emptied PlayerPrefs. Launch restarts it
 * over the same PlayerPrefs, so a test can show that an answer or setting outlives a restart.
 * RunProgram goes further and runs the program as a separate process. The French class repeats
 * some checks with LANG set to French.
 */
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests : HostTest
{
    [Fact]
    public void LaunchShowsTheMenuAndTheConsentPanelOnlyUntilAnswered()
    {
        // No command is needed first: the constructor has already launched the program.
        string screen = Host.Screen();
        Assert.Contains("== Menu ==", screen);
        Assert.Contains("New Game: New Game  [button]", screen);
        Assert.Contains("Notice: This game is free thanks to ads.", screen);
        // Console output was redirected into output by the base constructor, so ad and browser
        // lines written by the program can be searched here.
        Assert.Contains("[ads] interstitial loaded", output.ToString());

        Run("click Accept");
        // Relaunching over the same PlayerPrefs shows that the answer was stored: the consent
        // panel is not shown again.
        Launch();
        Assert.DoesNotContain("Notice:", Host.Screen());
    }

    [Fact]
    public void ConsentAcceptRefuseAndPolicyLink()
    {
        Run("click Privacy Policy");
        Assert.Contains("[browser] http://studio.example/legal/new/GameEn.pdf", output.ToString());
        Run("click Refuse");
        // The default of -1 tells an unwritten key apart from the 0 that refusing writes.
        Assert.Equal(0, PlayerPrefs.GetInt("ShowPersonalizedAds", -1));
        Assert.DoesNotContain("Refuse:", Host.Screen());

        // Clearing PlayerPrefs removes the stored refusal, so the next launch asks again and
        // Accept can be checked on its own.
        PlayerPrefs.DeleteAll();
        Launch();
        Assert.DoesNotContain("Notice:", Run("click Accept"));
        Assert.Equal(1, PlayerPrefs.GetInt("ShowPersonalizedAds", -1));
    }

    [Fact]
    public void PassAndPlayTakesTheTypedNames()
    {
        Run("click New Game", "click Pass&Play", "click 3 Players");
        string screen = Run("set Player 1 Alice", "set Player 2 Bob", "set Player 3 Carol", "click Let's Go");
        Assert.Contains("== Game ==", screen);
        // The label "Player 1" carries the second typed name, so the on-screen seat labels count
        // from zero while the name fields count from one; each hand starts with 14 cards.
        Assert.Contains("Player 1 Cards: Bob ( 14", screen);
        Assert.Contains("Turn Text: It's Alice's turn to play", screen);
        Assert.False(Data.instance.isSolo);
        // The played-games counter is kept per player count and mode, here three players in pass
        // and play.
        Assert.Equal(1, PlayerPrefs.GetInt("noOfGamesPlayed3Multi", 0));
    }

    [Fact]
    public void StatisticsShowSoloTwoPlayerCounters()
    {
        PlayerPrefs.SetInt("noOfGamesPlayed2Solo", 4);
        PlayerPrefs.SetInt("noOfGamesWon2Solo", 1);
        PlayerPrefs.SetInt("NumberOfRounds", 7);
        PlayerPrefs.SetInt("totalAmountOfTimeInGame2Solo", 3725);
        string screen = Run("click Statistics");
        Assert.Contains("Games Played: Number of games played: 4", screen);
        Assert.Contains("Games Won: Number of games won: 1", screen);
        // One win out of four games gives 25%.
        Assert.Contains("Percentage Of Wins: Percentage of wins: 25%", screen);
        Assert.Contains("Rounds Played: Number of rounds played: 7", screen);
        // 3725 seconds is 1 hour, 2 minutes and 5 seconds, shown as 1:02:05.
        Assert.Contains("Time In Game: Total amount of time in game: 1:02:05", screen);
    }

    [Fact]
    public void OptionsWriteEachSettingAndWarnOfSavedGames()
    {
        // A stored saved game makes the settings screen warn first; confirming clears the flag, as
        // checked below.
        PlayerPrefs.SetInt("Saved", 1);
        Assert.Contains("Warning: Changing some of the options", Run("click Settings"));
        Assert.DoesNotContain("Warning:", Run("click Warning Yes"));

        Run("set Points Per Game 30", "set Cards Per Player 10", "set Jokers 2", "set Turns Before Melding 1", "set Points To Meld 40",
            "click Sequence Required", "click One Joker", "click Meld From Discard");
        Assert.Equal(0, PlayerPrefs.GetInt("Saved", 1));
        // The slider value of 30 is stored as 300 points per game.
        Assert.Equal(300, PlayerPrefs.GetInt("pointsPerGame", 0));
        Assert.Equal(10, PlayerPrefs.GetInt("cardsPerPlayer", 0));
        Assert.Equal(2, PlayerPrefs.GetInt("jokers", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("turnsToMeld", 0));
        Assert.Equal(40, PlayerPrefs.GetInt("pointsToMeld", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("sequenceRequired", 0));
        // Each default is the opposite of the expected value, so a key the click never wrote fails
        // the check.
        Assert.Equal(0, PlayerPrefs.GetInt("oneJoker", 1));
        Assert.Equal(1, PlayerPrefs.GetInt("meldFromDiscard", 0));

        Run("click Scoring Tab", "click Double Points", "click Hundred Points", "click Joker Is Zero", "click No Jokers In First Meld");
        Assert.Equal(0, PlayerPrefs.GetInt("doublePoints", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("hundredPoints", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("jokerIsZero", 1));
        Assert.Equal(1, PlayerPrefs.GetInt("noJokersInTheFirstMeld", 0));

        Assert.Contains("South Name = \"South\"", Run("click Names Tab"));
        // A name of only spaces is not stored: the East seat keeps its default name under
        // playerName3.
        Run("set South Name Zed", "set East Name   ");
        Assert.Equal("Zed", PlayerPrefs.GetString("playerName0", ""));
        Assert.Equal("East", PlayerPrefs.GetString("playerName3", ""));
    }

    [Fact]
    public void ASettingIsStillThereAfterTheProgramRestarts()
    {
        // Both processes share dataPath, so a value saved by the first run can be read by the
        // second.
        string first = RunProgram("click Settings", "set Points Per Game 30", "quit");
        Assert.Contains("Points Per Game Value: 300", first);
        string second = RunProgram("click Settings");
        Assert.Contains("Points Per Game Value: 300", second);
    }

    /// <summary>The real program, in its own process, reading commands from standard input.</summary>
    static string RunProgram(params string[] commands)
    {
        // Runs host.dll from the test output folder under dotnet, with all three standard streams
        // redirected.
        var start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.Environment["PERSISTENT_DATA_PATH"] = dataPath;
        start.Environment["LANG"] = "en_US.UTF-8";
        using (Process p = Process.Start(start))
        {
            p.StandardInput.Write(string.Join("\n", commands) + "\n");
            // Closing input tells the program that no more commands follow, which is why the
            // second run works without "quit".
            p.StandardInput.Close();
            string text = p.StandardOutput.ReadToEnd();
            string err = p.StandardError.ReadToEnd();
            p.WaitForExit();
            // Anything written to standard error fails the test, as the in-process Run helper
            // does.
            Assert.Equal(string.Empty, err);
            return text;
        }
    }

    [Fact]
    public void RulesAndScoringTexts()
    {
        Assert.Contains("On your turn:", Run("click Rules"));
        Assert.Contains("Joker 20", Run("click Score Tab"));
        Assert.Contains("Rules Text: Rummy is played", Run("click Rules Tab"));
    }

    [Fact]
    public void RatingPromptReviewLaterAndNever()
    {
        PlayerPrefs.SetInt("NotFirstGame", 1);
        // Finds the first seed whose first System.Random draw from 0 to 4 is 2. Passing that same
        // seed to each Launch below makes every launch start from the same random state.
        int seed = 0;
        while (new System.Random(seed).Next(0, 5) != 2) seed++;

        Launch(seed);
        Assert.Contains("Review: Leave a review  [button]", Host.Screen());
        // Pressing Review hides the prompt, stores Rated as 1 and opens the store page in the
        // browser.
        Assert.DoesNotContain("Review:", Run("click Review"));
        Assert.Equal(1, PlayerPrefs.GetInt("Rated", 0));
        Assert.Contains("[browser] http://www.studio.example/rumi-android", output.ToString());

        Launch(seed);
        // Once Rated is stored, the same seed no longer brings the prompt back.
        Assert.DoesNotContain("Review:", Host.Screen());

        PlayerPrefs.SetInt("Rated", 0);
        Launch(seed);
        Run("click Later");
        // Later leaves Rated at 0, so the next launch with the seed asks again.
        Assert.Equal(0, PlayerPrefs.GetInt("Rated", 1));
        Launch(seed);
        Assert.DoesNotContain("Never:", Run("click Never"));
        Assert.Equal(1, PlayerPrefs.GetInt("Rated", 0));
    }

    [Fact]
    public void DisableAdsForOneHourRunsTheRewardedVideoAndCountsDown()
    {
        string screen = Run("click Disable Ads 1 Hour");
        Assert.Contains("[ads] rewarded video shown", output.ToString());
        Assert.NotEqual(string.Empty, PlayerPrefs.GetString("initialTime", ""));
        // The countdown must show zero or one hour left, so the ad-free hour has started.
        Assert.Matches(new Regex("Disable Ads Countdown: 0[01] h : [0-5][0-9] m : [0-5][0-9] s"), screen);

        StartSolo();
        // A game started during the ad-free hour shows no interstitial.
        Assert.DoesNotContain("[ads] interstitial shown", output.ToString());
    }

    [Fact]
    public void TheAdFreeHourSurvivesAChangeOfTheDevicesLocale()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // The start time is stored under one culture and read after a relaunch under another,
            // whose date format differs.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Run("click Disable Ads 1 Hour");
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            Launch();
            Assert.Matches(new Regex("Disable Ads Countdown: 0[01] h : [0-5][0-9] m"), Host.Screen());
            StartSolo();
            Assert.DoesNotContain("[ads] interstitial shown", output.ToString());
        }
        finally
        {
            // The culture is process-wide, so it is restored even when an assertion throws.
            CultureInfo.CurrentCulture = culture;
        }
    }
}

public class FrenchMenuTests : HostTest
{
    /// <summary>
    /// A French LANG makes the program choose its French texts.
    /// </summary>
    public FrenchMenuTests() : base("fr_FR.UTF-8") { }

    [Fact]
    public void MenuRulesAndConsentInFrench()
    {
        Assert.Contains("New Game: Nouveau Jeu", Host.Screen());
        Assert.Contains("Notice: Ce jeu est gratuit", Host.Screen());
        Assert.Contains("Accept: OUI", Host.Screen());
        Assert.Contains("Rules Text: Le Rami", Run("click Rules"));
        // This line of the scoring table reads the same in both languages.
        Assert.Contains("Joker 20", Run("click Score Tab"));
        Run("click Privacy Policy");
        // Under French, the privacy policy link switches to the French file.
        Assert.Contains("GameFr.pdf", output.ToString());
    }
}
