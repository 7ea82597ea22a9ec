/*
 * Reads the game's PlayerPrefs counters and writes them, with the Language labels, into the
 * panel's Text fields. showSolo2Players fills the panel with the solo two-player figures.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Statistics panel of the menu, filled from the PlayerPrefs counters that the game writes.
/// </summary>
public class Statistics : MonoBehaviour
{
    public static Statistics instance;

    public Text gamesPlayed;

    public Text gamesWon;

    public Text percentageWin;

    public Text roundsPlayed;

    public Text timeInGame;

    void Awake()
    {
        instance = this;
    }

    public void showSolo2Players()
    {
        int played = PlayerPrefs.GetInt("noOfGamesPlayed2Solo", 0);
        int won = PlayerPrefs.GetInt("noOfGamesWon2Solo", 0);
        int seconds = PlayerPrefs.GetInt("totalAmountOfTimeInGame2Solo", 0);

        gamesPlayed.text = Language.games_played + ": " + played;
        gamesWon.text = Language.games_won + ": " + won;
        // Integer division truncates: 2 won of 3 played shows 66%. No games played shows 0%
        // instead of dividing by zero.
        percentageWin.text = Language.percentage_win + ": " + (played > 0 ? won * 100 / played : 0) + "%";
        // The key has no player count or solo suffix, unlike the other three keys.
        roundsPlayed.text = Language.rounds_played + ": " + PlayerPrefs.GetInt("NumberOfRounds", 0);
        // Splits the seconds into h:mm:ss, so 3725 shows 1:02:05. Hours are not padded.
        timeInGame.text = Language.total_time_played + ": " + seconds / 3600 + ":" + (seconds / 60 % 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }
}
