/*
 * Keeps one persistent settings and scoring object across scene loads, holding per-player Result
 * totals and a Round history. AddRound scores every hand in GameManager's player list at the end
 * of a round and applies the rules stored in PlayerPrefs. It then records the lowest scorer as
 * winner and rotates the starting player. Update watches currentLanguage and retranslates all
 * Localize components when it changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Data : MonoBehaviour
{
    public static Data instance;

	public bool playingTheGame;
	public bool debug;

	[Range(0,2)]
	public int currentLanguage;
    public bool hasSave;

	public bool isSolo;
	[Range(1,2)]
	public int numDecks;
	public int numJoker;
	public int numPlayers;
	public int maxScore;
    public string[] playerNames;
    public int playerToStart;
    [HideInInspector]
    public Language lang;

    int lastLang;

    public List<Result> resultList;
    public List<Round> roundList;

	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);

		// The first instance becomes the singleton and builds one result per player, sized by
		// numPlayers. Any later copy is destroyed.
		if (instance == null)
        {
            instance = this;

			Input.multiTouchEnabled = false;

			if(!debug) {
				DetectLanguage();
			}

			lang = GetComponent<Language>();
			lang.ChangeLanguage(currentLanguage);

            roundList = new List<Round>();
            resultList = new List<Result>();

			for ( int i = 0; i < numPlayers; i++ ) {
				Result newResult = new Result();
				newResult.cards = new List<int>();

				resultList.Add(newResult);
			}

			DontDestroyOnLoad(this.gameObject);

        } else if (instance != this)
        {
			Destroy(this.gameObject);
		}
    }

  public void createResultList(int amount)
  {
      resultList = new List<Result>();
      for ( int i = 0; i < amount; i++ )
      {
          Result newResult = new Result();
          newResult.cards = new List<int>();

          resultList.Add(newResult);
      }
  }

  public void AddRound()
  {
	  Round temp = new Round();
	  temp.score = new int[numPlayers];

	  int furthest = 0;
	  int lowest = PlayerPrefs.GetInt("pointsPerGame", 500);

      bool someoneWon = false;
        // A round counts as won if some player has emptied their hand and their
        // turnsUsedToMeldCards entry is 1. This flag only affects the doubling option.
        for (int j = 0; j < numPlayers; j++)
        {
            if (GameManager.instance.playerList[j].card.Count == 0 && GameManager.instance.turnsUsedToMeldCards[j] == 1)
            {
                print("Win for player: "+j);
                someoneWon = true;
            }
        }

        for (int i = 0; i < numPlayers; i++)
	  {
		  Player player = GameManager.instance.playerList[i];
		  int score = 0;

        resultList[i].cards.Clear();
		 for (int j = 0; j < player.card.Count; j++)
		  {
			  if (player.card[j].value == Card.CardValue.Joker)
			  {
				  score += 20;
			  }
			  else
			  {
				  score += player.card[j].score;
			  }
			  // The cap is applied while summing: jokers add 20 and other cards add their score,
			  // so the total never exceeds 100.
			  if (score > 100)
			  {
				  score = 100;
			  }
			  resultList[i].cards.Add(player.card[j].id);
		  }

      // With hundredPoints on (the default), holding at least cardStartAmount cards forces 100
      // before any doubling, so the result can reach 200.
      if(PlayerPrefs.GetInt("hundredPoints", 1) == 1 && GameManager.instance.playerList[i].card.Count >= GameManager.instance.cardStartAmount)
      {
          score = 100;
      }

      if(someoneWon && PlayerPrefs.GetInt("doublePoints", 0) == 1)
      {
          score *= 2;
      }

		  temp.score[i] = score;

		  // The lowest score strictly below pointsPerGame wins, with the earlier index kept on
		  // ties. For scores 30, 0, 45, player 1 wins. If nobody is below the limit, the winner
		  // stays 0.
		  if (score < lowest)
		  {
			  furthest = i;
			  lowest = score;
		  }

          resultList[i].scoreLastRound = temp.score[i];
        resultList[i].scoreTotal += temp.score[i];
    }

	  temp.winner = furthest;
	  roundList.Add(temp);

	  playerToStart++;
	  if (playerToStart >= numPlayers) { playerToStart = 0; }
  }

	void DetectLanguage()
	{
		if(	Application.systemLanguage == SystemLanguage.French )
			currentLanguage = 1;
		else
			currentLanguage = 0;
	}

    void Update()
    {
        // Comparing against the previous frame's language means translation runs once per change.
        if (lastLang != currentLanguage)
        {
            lang.ChangeLanguage( currentLanguage );
            Localize[] lol = FindObjectsOfType<Localize>();

            for (int i = 0; i < lol.Length; i++)
            {
                lol[i].Translate();
            }
        }
        lastLang = currentLanguage;

    }

    public void _resetGame()
    {
      resultList = new List<Result>();
      for ( int i = 0; i < numPlayers; i++ )
      {
          Result newResult = new Result();
          newResult.cards = new List<int>();

          resultList.Add(newResult);
      }
      
      roundList = new List<Round>();
 
    }
}
