using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Score panel shown at the end of each round: names, points of the round and totals from
/// Data.resultList. A total reaching Data.maxScore ends the game and names the lowest total.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    public static ScoreManager instance;

    public GameObject scorePanel;

    public Text[] playerNames;

    public Text[] roundPoints;

    public Text[] totalPoints;

    public Text winnerText;

    public bool addedTheStats;

    public string TwoStepScreenshotPath;

    const string screenshotName = "score.png";

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Hiding the panel leaves the score screen: play resumes with the next deal.
    /// </summary>
    public void ShowScreen(bool show)
    {
        scorePanel.SetActive(show);

        if (!show)
        {
            Data.instance.playingTheGame = true;
            SceneManager.LoadScene("Game");
        }
    }

    public void RoundFinish()
    {
        int winner = 0;
        bool gameOver = false;

        for (int i = 0; i < playerNames.Length; i++)
        {
            bool seated = i < Data.instance.numPlayers;
            playerNames[i].gameObject.SetActive(seated);
            roundPoints[i].gameObject.SetActive(seated);
            totalPoints[i].gameObject.SetActive(seated);

            if (!seated)
                continue;

            Result result = Data.instance.resultList[i];
            playerNames[i].text = Data.instance.playerNames[i];
            roundPoints[i].text = result.scoreLastRound.ToString();
            totalPoints[i].text = result.scoreTotal.ToString();

            if (result.scoreTotal >= Data.instance.maxScore)
                gameOver = true;

            // Strict less-than keeps the earlier seat on a tie.
            if (result.scoreTotal < Data.instance.resultList[winner].scoreTotal)
                winner = i;
        }

        winnerText.text = string.Empty;

        if (gameOver)
        {
            winnerText.text = ("XX" + Language.hasWon).Replace("XX", Data.instance.playerNames[winner]);

            if (!addedTheStats)
            {
                addedTheStats = true;

                if (Data.instance.isSolo && winner == 0)
                {
                    string key = "noOfGamesWon" + Data.instance.numPlayers + "Solo";
                    PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + 1);
                }
            }

            Data.instance._resetGame();
        }

        ScreenCapture.CaptureScreenshot(screenshotName);
        TwoStepScreenshotPath = Path.Combine(Application.persistentDataPath, screenshotName);
    }
}
