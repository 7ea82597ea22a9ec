/*
 * Drives the in-game HUD of a card game. It shows each player's card text, the discard sprite, the
 * round number and whose turn it is, and it slides a hint button and an error banner in and out
 * with DOTween animations. The hint button's action depends on the id last passed to ShowHint, and
 * it calls into GameManager, falling back to ShowError when a meld is refused. Update hides the
 * error banner once a second has passed since it was last shown. The pause, home and reset actions
 * adjust Time.timeScale before changing scenes.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using EasyMobile;


public class UIManager : MonoBehaviour
{

	/// <summary>
	/// Assigned in Start, so it stays null until this object's Start has run.
	/// </summary>
	public static UIManager instance;

	public GameObject aiBlockScreen;

	public Image discardCard;

	public DOTweenAnimation fade;

	public RectTransform hintButton;

	public Text hintText;

	public RectTransform errorButton;

	public Text errorText;

	public Text []playerCards;

	public Image []playerCardsIcon;

	/// <summary>
	/// Index 0 is the dimmed colour and index 1 the highlighted colour, as SetPlayerAllText picks
	/// them.
	/// </summary>
	public Color []playerTextColor;

	public GameObject turnScreen;

	public Text turnAmountText;

	public Text turnInstructionText;

	public Text turnText;

	public GameObject pausePanel;

	/// <summary>
	/// Selects HintButton's action: 0 draws, 1 discards, 2 tries a meld.
	/// </summary>
	int hintCurrentID;
	/// <summary>
	/// Both ShowHint and ShowError write their show flag here, so it reflects whichever of them ran
	/// last.
	/// </summary>
	public bool hintState;
	public bool showingHint = false;

	const float hintMidPosX = 80f;

	void Start()
	{
		instance = this;

		fade.gameObject.SetActive(true);
		fade.DOPlay();

		// Slots past the player count are hidden; with 2 players, slots 2 and up lose their text
		// and icon.
		for(int i=0; i<playerCards.Length; i++)
		{
			if(i<Data.instance.numPlayers)
				continue;

			playerCards[i].enabled = false;
			playerCardsIcon[i].enabled = false;
		}
	}

	public void SetDiscardCard(Sprite sprite)
	{
		discardCard.sprite = sprite;

		// A null sprite makes the image fully transparent rather than a blank white box.
		if(sprite != null)
			discardCard.color = Color.white;
		else
			discardCard.color = Color.clear;
	}

	public void SetPlayerCardText(int id, string txt)
	{
		playerCards[id].text = txt;
	}

	public void SetPlayerAllText(int id, bool isOn = true)
	{
		if(isOn)
		{
			playerCards[id].gameObject.GetComponent<Shadow>().enabled = true;
			playerCards[id].color = playerTextColor[1];
			playerCardsIcon[id].color = playerTextColor[1];
		}
		else
		{
			playerCards[id].gameObject.GetComponent<Shadow>().enabled = false;
			playerCards[id].color = playerTextColor[0];
			playerCardsIcon[id].color = playerTextColor[0];
		}
	}

	public void SetTurn(int id, bool isOn = true)
	{
		aiBlockScreen.SetActive(false);

		if(id == 0)
		{
			// For seat 0, multiplayer toggles the turn screen, while solo play skips it and
			// resumes play directly when turning on.
			if(!Data.instance.isSolo)
				turnScreen.SetActive(isOn);
			else if(isOn)
				GameManager.instance.resumePlayForPlayer();

			if(isOn)
			{
				if(Data.instance.isSolo)
					turnInstructionText.enabled = (GameManager.instance.playerID == 0);

				string s = Language.turn_to_play;
				s = s.Replace("XX", Data.instance.playerNames[id]);
				turnText.text = s;
			}	
		}
		else
		{
			// In solo play every other seat is an AI, so a blocking screen covers input until the
			// next SetTurn call clears it.
			if(Data.instance.isSolo)
			{
				aiBlockScreen.SetActive(true);
			}
			else
			{
				turnScreen.SetActive(isOn);	

				if(isOn)
				{
					if(Data.instance.isSolo)
						turnInstructionText.enabled = (GameManager.instance.playerID == 0);

					string s = Language.turn_to_play;
					s = s.Replace("XX", Data.instance.playerNames[id]);
					turnText.text = s;
				}
			}	
		}	
	}

	public void SetTurnAmount(int amount)
	{
		turnAmountText.text = Language.round.ToUpper() + " " + amount;
	}

	public void ShowHint(bool show, int id, float x = 80f)
	{
		var anim = hintButton.GetComponent<DOTweenAnimation>();

		if(show)
		{
			hintButton.GetComponent<Button>().interactable = true;

			hintCurrentID = id;

			// Nonzero ids use the given x at height 190, while id 0 sits at a fixed (-190, 130).
			// On iPad both cases use (x, 170).
			if(id != 0)
			{
				hintButton.anchoredPosition = new Vector2(x, 190f);

				if(SystemInfo.deviceModel.Contains("iPad"))
				{
					hintButton.anchoredPosition = new Vector2(x, 170f);
				}
			}
			else
			{
				hintButton.anchoredPosition = new Vector2(-190f, 130f);

				if(SystemInfo.deviceModel.Contains("iPad"))
				{
					hintButton.anchoredPosition = new Vector2(x, 170f);
				}
			}

			// Ids other than 0, 1 and 2 leave the label empty.
			string s = string.Empty;

			if(id == 0)
			{
				s = Language.draw;
			}
			else if(id == 1)
			{
				s = Language.discard;
			}
			else if(id == 2)
			{
				s = Language.meld;
			}

			s = s.ToUpper();

			hintText.text = s;

			// Restarting first replays the slide-in from its start even when the button is already
			// shown.
			anim.DORestart();
			anim.DOPlay();
		}
		else
		{
			hintButton.GetComponent<Button>().interactable = false;

			anim.DOPlayBackwards();
		}

		hintState = show;
	}

	void Update()
	{
		// Once more than a second has passed since timeToHideError, this hides the banner on every
		// frame until ShowError shows it again.
		if(Time.time > timeToHideError + 1f)
		{
			ShowError(false, string.Empty, hintMidPosX);
		}	
	}

	/// <summary>
	/// Starts at 0, so the auto-hide is active from one second after launch.
	/// </summary>
	float timeToHideError;

	public void ShowError(bool show, string message, float x = 80f)
	{
		var anim = errorButton.GetComponent<DOTweenAnimation>();

		if(show)
		{
			
			showingHint = true;

			GameManager.instance.blockInput = false;

			errorButton.anchoredPosition = new Vector2(x, errorButton.anchoredPosition.y);

			string s = string.Empty;

			// Keys are matched exactly. An unknown key leaves s empty, so no banner appears and
			// the timer is not reset.
			if(message.Equals("invalid"))
			{
				s = Language.invalid_combo;
			}

			if(message.Equals("sequence"))
			{
				s = Language.sequence;
			}

			if(message.Equals("draw"))
			{
				s = Language.already_drew_card;
			}

			if(message.Equals("turnsToWait"))
			{
				string f = Language.waitTurns;
				// Remaining turns are turnsToMeld + 1 − turnAmount. With turnsToMeld 3 and
				// turnAmount 2 this gives 2, matching HintButton's rule that melding needs
				// turnAmount > turnsToMeld.
				f = f.Replace("(xy)", string.Empty + (PlayerPrefs.GetInt("turnsToMeld", 0) + 1 - GameManager.instance.turnAmount));
				s = f;
			}

			if(message.Equals("meldAmount"))
			{
				// In solo play only player 0 gets this message; for other players s stays empty.
				if(Data.instance.isSolo && GameManager.instance.playerID == 0 || !Data.instance.isSolo)
				{
					string f = Language.meldAmount;
					f = f.Replace("(xy)", string.Empty + PlayerPrefs.GetInt("pointsToMeld", 51));
					s = f;
				}	
			}

			if(message.Equals("oneJoker"))
			{
				s = Language.oneJoker;
			}	

			if(message.Equals("noJoker"))
			{
				s = Language.noJoker;
			}

			if(message.Equals("meldFromDiscard"))
			{
				s = Language.play_card_discard_first;
			}

			if(!s.Equals(string.Empty))
			{
				errorText.text = s;

				anim.DORestart();
				anim.DOPlay();
				// Restarts the one-second window that Update checks.
				timeToHideError = Time.time;
			}
		}
		else
		{
			showingHint = false;

			anim.DOPlayBackwards();
		}

		hintState = show;
	}

	public void ErrorButton()
	{
		ShowError(false, "invalid", hintMidPosX);
	}

	public void HintButton()
	{
		if(hintCurrentID == 0)
		{
			GameManager.instance.DrawCard(true);
		}
		else if(hintCurrentID == 1)
		{
			GameManager.instance.DoDiscard(false, false);

			// The hint stays visible while a meld is being built.
			if(!GameManager.instance.isBuildingMeld)
				ShowHint(false, 0, hintMidPosX);
		}
		else if(hintCurrentID == 2)
		{
			if(GameManager.instance.turnAmount > PlayerPrefs.GetInt("turnsToMeld", 0))
			{
				if(GameManager.instance.TestMeld(false))
				{
					GameManager.instance.DoMeld(false);
				}
				else
				{
					// If the banner is already up, an empty key only re-unblocks input without
					// replaying the animation or resetting the timer.
					if(instance.showingHint == false)
						instance.ShowError(true, "invalid", hintMidPosX);
					else
						ShowError(true, string.Empty, hintMidPosX);
				}		
			}
			else
			{
				ShowError(true, "turnsToWait", hintMidPosX);
			}
		}
	}

	public void Home()
	{
		StartCoroutine("HomeAction");
	}

	IEnumerator HomeAction()
	{
		// Time scale is restored first, because pausing sets it to 0 and WaitForSeconds uses
		// scaled time, so the wait would never end.
		Time.timeScale = 1f;
		pausePanel.SetActive(false);

		GameManager.instance.blockInput = true;

		fade.DOPlayBackwards();
		// Turning the fade image into a raycast target swallows taps during the transition.
		fade.GetComponent<Image>().raycastTarget = true;

		yield return new WaitForSeconds(1f);

		Data.instance.playingTheGame = false;

        Advertisment.instance._hideAdmobBanner();

        PlayerPrefs.SetInt("IsFromGame", 1);

        SceneManager.LoadScene("Menu");
	}

	public void Reset()
	{
		pausePanel.SetActive(false);
		// Time scale is restored first so the reloaded scene does not start frozen.
		Time.timeScale = 1f;
		Application.LoadLevel("Game");
	}

	public void _share(){
		ShareScreenshot();
	}

	public void ShareScreenshot()
	{
		// Sharing needs a screenshot path from ScoreManager; without one the call only logs.
		if (!string.IsNullOrEmpty(ScoreManager.instance.TwoStepScreenshotPath))
		{
            MobileNativeShare.ShareImage(ScoreManager.instance.TwoStepScreenshotPath, Language.rateMessage, string.Empty);
		}
		else
			Debug.Log("Please save a screenshot first.");
	}

	public void _showPauseMenu()
	{
		pausePanel.SetActive(true);
		// A time scale of 0 stops scaled time until _hidePauseMenu, Home or Reset sets it back to
		// 1.
		Time.timeScale = 0;
	}

	public void _hidePauseMenu()
	{
		pausePanel.SetActive(false);
		Time.timeScale = 1;
	}

}
