/*
 * Drives the main menu: a row of popups that the player steps through to set up a game, a side
 * menu that switches between four centre panels, a rating prompt, and a label counting down the
 * ad-free hour. Popups and side-menu clicks start the Tween coroutine, which sets blockInput for a
 * timed window; every public handler that checks blockInput ignores clicks during that window.
 * Popup navigation shares the current index with the rate handlers, which close whichever popup it
 * points to. Start reads purchase and session flags from PlayerPrefs, and Update refreshes the
 * countdown label every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Collections;

public class Menu : MonoBehaviour {

	public Text times;

	public GameObject[] arrows;

	public static Menu instance;

	public GameObject warningPanel;

    public GameObject[] centerGamePanels;

	public GameObject buttonContinue;

	public RectTransform buttonNew;

	public GameObject darkBackground;

	public float duration;

	public DOTweenAnimation fade;

	public DOTweenAnimation[] holder;

	public DOTweenAnimation menuHolder;

	public RectTransform nameHolder;

	public GameObject nameObj;

	public GameObject[] popup;

	/// <summary>
	/// Index into popup and holder of the popup on screen; -1 means none. ChangePopup adds to it,
	/// so NewGame resets it to -1 before stepping to 0.
	/// </summary>
	private int current = -1;

	/// <summary>
	/// Set while a Tween or SceneLoad coroutine runs; handlers that check it return early.
	/// </summary>
	private bool blockInput;

	/// <summary>
	/// True while the side menu is open; MenuButtonInGame flips it after choosing whether to play
	/// the menu forward or backward.
	/// </summary>
	private bool optionActive;

	private string scene;

	public RectTransform statsRect;

	public RectTransform optionsRect;

	public RectTransform rulesRect;

	public GameObject removeAdsBtn;
	public GameObject remove1HourBtn;

	public GameObject subscriptionBox;

	public GameObject rulesBox;

    /// <summary>
    /// Only 1 shows the rules box; any other value hides it.
    /// </summary>
    public void showRulesBox(int i)
    {
        if (i == 1)
            rulesBox.SetActive(true);
        else
            rulesBox.SetActive(false);
        
    }


    void OnApplicationQuit()
    {
        // Cleared on quit so the next launch's Start does not take the IsFromGame branch.
        PlayerPrefs.SetInt("IsFromGame", 0);

        Debug.Log("Application ending after " + Time.time + " seconds");
    }

    void Start () {

        // IsFromGame is a one-shot flag: it is reset at once, and the subscription box is hidden
        // for this visit only.
        if (PlayerPrefs.GetInt("IsFromGame",0) == 1)
        {
            PlayerPrefs.SetInt("IsFromGame", 0);
            subscriptionBox.SetActive(false);
        }

        // Buying ad removal or a subscription greys out both ad buttons and hides the subscription
        // box.
        if (PlayerPrefs.GetInt("RemoveAds",0) == 1 || PlayerPrefs.GetInt("Subscription", 0) == 1)
        {
            removeAdsBtn.GetComponent<Button>().interactable = false;
            removeAdsBtn.GetComponentInChildren<Text>().color = Color.gray;

            remove1HourBtn.GetComponent<Button>().interactable = false;
            remove1HourBtn.GetComponentInChildren<Text>().color = Color.gray;

            subscriptionBox.SetActive(false);
        }

        if (SystemInfo.deviceModel.Contains("iPad"))
        {
            optionsRect.anchoredPosition = new Vector2(-210f, 100f);
            optionsRect.localScale = new Vector3(0.8f, 0.8f, 0f);

            rulesRect.anchoredPosition = new Vector2(-210f, 100f);
            rulesRect.localScale = new Vector3(0.8f, 0.8f, 0f);

            print("Is aci bro.");
        }


		// The static instance is set here, after the PlayerPrefs checks, so other objects can
		// reach the menu once Start has run.
		instance = this;
		fade.gameObject.SetActive(true);
		fade.DOPlay();
		// The Continue button is shown only when Data reports a save.
		buttonContinue.SetActive(Data.instance.hasSave);
		// Random.Range with ints excludes the upper bound, so this draws 0 to 4 and hits 2 one
		// time in five. The prompt can only appear once NotFirstGame is 1; any launch that misses
		// sets NotFirstGame to 1. The first launch therefore never prompts.
		if (Random.Range(0, 5) == 2 && PlayerPrefs.GetInt("NotFirstGame" , 0) == 1)
        {
            
			if (PlayerPrefs.GetInt("Rated", 0) == 0)
            {
                // With current at -1, a step of 4 lands on index 3, so popup[3] and holder[3] form
                // the rating prompt.
                ChangePopup(4);
			}
		}
        else
        {
            PlayerPrefs.SetInt("NotFirstGame", 1);
        }

        if (SystemInfo.deviceModel.Contains("iPad"))
        {
                statsRect.anchoredPosition = new Vector2(-120, 100);
        }



    }
	/// <summary>
	/// Each rate handler plays the current holder tween backwards, hides the popup and stores
	/// Rated. Only "later" stores 0, so the one-in-five prompt can come back.
	/// </summary>
	public void _rateYes(){
		PlayerPrefs.SetInt("Rated" , 1);
		holder[current].DORestart(false);
		holder[current].DOPlayBackwards();
		popup[current].SetActive(false);
		Application.OpenURL("http://www.studio.example/rumi-android");
	}
	public void _rateNever(){
		holder[current].DORestart(false);
		holder[current].DOPlayBackwards();
		popup[current].SetActive(false);
		PlayerPrefs.SetInt("Rated", 1);
	}
	public void _rateLater(){
		holder[current].DORestart(false);
		holder[current].DOPlayBackwards();
		popup[current].SetActive(false);
		PlayerPrefs.SetInt("Rated" , 0);
	}
	/// <summary>
	/// Steps relative to current; for example, from 0 a step of 1 hides popup 0 and shows popup 1.
	/// The tween then blocks input for duration seconds.
	/// </summary>
	private void ChangePopup(int dir)
	{
		if(current >= 0)
			popup[current].SetActive(false);
		current += dir;
		if(current < popup.Length)
			popup[current].SetActive(true);
		StartCoroutine("Tween", 1);
	}
	/// <summary>
	/// Same as ChangePopup, but jumps to the given index instead of adding to current.
	/// </summary>
	private void ChangePopupToWhateverYouWant(int dir)
	{
		if(current >= 0)
			popup[current].SetActive(false);
		current = dir;
		if(current < popup.Length)
			popup[current].SetActive(true);
		StartCoroutine("Tween", 1);
	}
    public void NewGame()
    {
        if (blockInput)
            return;
        current = -1;
        ChangePopup(1);
    }
    public void ContinueGame()
    {
        if (blockInput)
            return;
	}

    /// <summary>
    /// Opens or closes the side menu. Passing 1.1 means Tween only blocks input for duration × 1.1
    /// and does not replay any popup holder.
    /// </summary>
    public void MenuButtonInGame()
    {
        if (blockInput)
            return;
        if (!optionActive)
        {
            darkBackground.SetActive(true);
            menuHolder.DORestart(false);
            menuHolder.DOPlay();
        }
        else
        {
            darkBackground.SetActive(false);
            menuHolder.DOPlayBackwards();
        }

        optionActive = !optionActive;

		StartCoroutine("Tween", 1.1f);
	}

    /// <summary>
    /// The four side-menu entries share one layout: arrow i and panel i on, the rest off. The
    /// panels use CanvasGroup alpha with blocksRaycasts, so hidden panels stay active but cannot
    /// catch clicks. Each entry also calls MenuButtonInGame, so picking one closes an open menu.
    /// </summary>
    public void MenuButton()
    {
        if (blockInput)
            return;
        arrows[0].gameObject.SetActive(true);
        arrows[1].gameObject.SetActive(false);
        arrows[2].gameObject.SetActive(false);
        arrows[3].gameObject.SetActive(false);
        MenuButtonInGame();

        centerGamePanels[0].GetComponent<CanvasGroup>().alpha = 1f;
        centerGamePanels[0].GetComponent<CanvasGroup>().blocksRaycasts = true;

        centerGamePanels[1].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[1].GetComponent<CanvasGroup>().blocksRaycasts = false;

        centerGamePanels[2].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[2].GetComponent<CanvasGroup>().blocksRaycasts = false;

        centerGamePanels[3].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[3].GetComponent<CanvasGroup>().blocksRaycasts = false;

    }

    public void MenuStatistics()
    {
        if (blockInput)
            return;
        arrows[0].gameObject.SetActive(false);
        arrows[1].gameObject.SetActive(true);
        arrows[2].gameObject.SetActive(false);
        arrows[3].gameObject.SetActive(false);

        Statistics.instance.showSolo2Players();
        
        MenuButtonInGame();

        centerGamePanels[0].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[0].GetComponent<CanvasGroup>().blocksRaycasts = false;

        centerGamePanels[1].GetComponent<CanvasGroup>().alpha = 1f;
        centerGamePanels[1].GetComponent<CanvasGroup>().blocksRaycasts = true;

        centerGamePanels[2].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[2].GetComponent<CanvasGroup>().blocksRaycasts = false;

        centerGamePanels[3].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[3].GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void MenuOptions()
    {
        if (blockInput)
            return;

        
        Options.instance.showGeneral();


        // A stored Saved flag shows a warning panel over the options. _optionPanelYes dismisses
        // it, and _optionPanelNo sends the player back to panel 0.
        if (PlayerPrefs.GetInt("Saved", 0) == 1)
            warningPanel.SetActive(true); 
        
        arrows[0].gameObject.SetActive(false);
        arrows[1].gameObject.SetActive(false);
        arrows[2].gameObject.SetActive(true);
        arrows[3].gameObject.SetActive(false);
        MenuButtonInGame();

        centerGamePanels[0].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[0].GetComponent<CanvasGroup>().blocksRaycasts = false;

        centerGamePanels[1].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[1].GetComponent<CanvasGroup>().blocksRaycasts = false;

        centerGamePanels[2].GetComponent<CanvasGroup>().alpha = 1f;
        centerGamePanels[2].GetComponent<CanvasGroup>().blocksRaycasts = true;

        centerGamePanels[3].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[3].GetComponent<CanvasGroup>().blocksRaycasts = false;

    }

    public void RulesButton()
    {
        if (blockInput)
            return;
        arrows[0].gameObject.SetActive(false);
        arrows[1].gameObject.SetActive(false);
        arrows[2].gameObject.SetActive(false);
        arrows[3].gameObject.SetActive(true);

        Rules.instance.showRules();


        MenuButtonInGame();

        centerGamePanels[0].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[0].GetComponent<CanvasGroup>().blocksRaycasts = false;

        centerGamePanels[1].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[1].GetComponent<CanvasGroup>().blocksRaycasts = false;

        centerGamePanels[2].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[2].GetComponent<CanvasGroup>().blocksRaycasts = false;

        centerGamePanels[3].GetComponent<CanvasGroup>().alpha = 1f;
        centerGamePanels[3].GetComponent<CanvasGroup>().blocksRaycasts = true;



    }

	public void _optionPanelYes(){
		warningPanel.SetActive(false);
	}

	/// <summary>
	/// Restores the layout MenuButton shows without changing the arrows.
	/// </summary>
	public void _optionPanelNo(){
        centerGamePanels[0].GetComponent<CanvasGroup>().alpha = 1f;
        centerGamePanels[0].GetComponent<CanvasGroup>().blocksRaycasts = true;

        centerGamePanels[1].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[1].GetComponent<CanvasGroup>().blocksRaycasts = false;

        centerGamePanels[2].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[2].GetComponent<CanvasGroup>().blocksRaycasts = false;

        centerGamePanels[3].GetComponent<CanvasGroup>().alpha = 0f;
        centerGamePanels[3].GetComponent<CanvasGroup>().blocksRaycasts = false;
	}

    /// <summary>
    /// Records the mode and steps to the next setup popup.
    /// </summary>
    public void SoloButton(bool isSolo)
    {
        if (blockInput)
            return;
        Data.instance.isSolo = isSolo;
        ChangePopup(1);
    }

    public void SetPlayerAmount(int amount)
    {

        if (blockInput)
            return;
        // The results list is built before numPlayers is set.
        Data.instance.createResultList(amount);
        Data.instance.numPlayers = amount;

        string type = string.Empty;

        if (Data.instance.isSolo)
        {
            type = "Solo";
        }
        else
        {
            type = "Multi";
        }

        // Counts games per player count and mode in a key such as "noOfGamesPlayed3Multi",
        // incremented from 0 when absent.
        PlayerPrefs.SetInt("noOfGamesPlayed" + Data.instance.numPlayers + type, PlayerPrefs.GetInt("noOfGamesPlayed" + Data.instance.numPlayers + type, 0)+1);


        if (ScoreManager.instance != null)
        {
            ScoreManager.instance.addedTheStats = false;
        }


        // Solo games skip name entry and load the game scene at once.
        if (Data.instance.isSolo)
        {
            StartGame();
            return;
        }
        // Every child after the first is destroyed, and the first is kept as a placeholder.
        // Destroy takes effect at the end of the frame, so GetChild indices stay valid inside the
        // loop.
        Image[] imgs = nameHolder.GetComponentsInChildren<Image>();
        InputField prefab = null;
        for (int i = imgs.Length - 1; i >= 0; i--)
        {

            if (i > 0)
                Destroy(nameHolder.GetChild(i).gameObject);
            else
                prefab = nameHolder.GetChild(i).GetComponent<InputField>();
        }

        // New fields are appended after the placeholder, numbered from 1 in their labels and
        // filled with the stored names.
        for (int i = 0; i < amount; i++)
        {
            GameObject o = Instantiate(nameObj);
            o.transform.SetParent(nameHolder);
            o.transform.localScale = Vector3.one;
            Localize txt = o.transform.GetChild(0).GetComponent<Localize>();
            txt.suffix = " " + (i + 1);
            InputField inp = o.GetComponent<InputField>();
            inp.text = Data.instance.playerNames[i];
        }
        // Child 0 is still the old placeholder here, because the destroyed children are not
        // removed until the frame ends.
        Destroy(nameHolder.GetChild(0).gameObject);
        // Each field gets 150 units of height, so four players make the holder 600 tall.
        nameHolder.sizeDelta = new Vector2(nameHolder.sizeDelta.x, 150 * amount);
        ChangePopup(1);
    }

    /// <summary>
    /// Copies the text of the first numPlayers fields back into playerNames by child order, which
    /// matches the order SetPlayerAmount created them in. If the reference is unset, it finds the
    /// holder by name.
    /// </summary>
    public void ChangePlayerName()
    {
        if (blockInput)
            return;

        if (nameHolder == null)
            nameHolder = GameObject.Find("Name Holder").GetComponent<RectTransform>();

		for (int i=0;i<Data.instance.numPlayers;i++)
        {
            string n = nameHolder.GetChild(i).GetComponent<InputField>().text;
			Data.instance.playerNames [i] = n;
		}
	}
		
    /// <summary>
    /// Hands off to SceneLoad with the "Game" scene name.
    /// </summary>
    public void StartGame()
    {
        if (blockInput)
            return;
        scene = "Game";
		Data.instance.playingTheGame= true;
		StartCoroutine("SceneLoad");
	}

    public void Close()
    {
    	popup[current].SetActive(false);
	}

    public void ShowOptionPopup(int id)
    {
    }

    /// <summary>
    /// Only a value of exactly 1 replays holder[current]; other values just lengthen the input
    /// block.
    /// </summary>
    IEnumerator Tween(float value = 1f)
    {
		blockInput = true;
		if(value == 1f)
		{
			holder[current].DORestart(false);
			holder[current].DOPlay();
		}
		yield return new WaitForSeconds(duration * value);
		blockInput = false;
	}

    /// <summary>
    /// Reverses the fade, waits one second for it to play, then loads the scene. blockInput is
    /// never cleared, because the scene is replaced.
    /// </summary>
    IEnumerator SceneLoad()
    {
		blockInput = true;
		fade.DOPlayBackwards();
		yield return new WaitForSeconds(1f);
		SceneManager.LoadScene(scene);
	}


    /// <summary>
    /// Asks the Advertisment component to show a rewarded video, passing 1.
    /// </summary>
    public void _removeAds1Hour()
    {
        Advertisment.instance._showAdmobRewardedVideo(1);
    }

    /// <summary>
    /// Builds the ad-button label. It is the plain text unless initialTime holds a start time less
    /// than an hour old, in which case it shows the remaining time.
    /// </summary>
    public void updateTime()
    {
        // DISABLE ADS FOR 1 HOUR
        // ENLEVER LES PUBS POUR 1 HEURE

        string _times = "DISABLE ADS FOR 1 HOUR";

        if (Application.systemLanguage == SystemLanguage.French)
            _times = "ENLEVER LES PUBS POUR 1 HEURE";

        if (!PlayerPrefs.GetString("initialTime", string.Empty).Equals(string.Empty))
        {
            // Parsed in the invariant culture that Advertisment writes it in.
            System.DateTime oldDate = System.Convert.ToDateTime(PlayerPrefs.GetString("initialTime", string.Empty), System.Globalization.CultureInfo.InvariantCulture);
            System.DateTime currentDate = System.DateTime.Now;

            System.TimeSpan difference = currentDate - oldDate;

            int remainingTime = (int)difference.TotalSeconds;

            // Elapsed seconds are shifted down by 3600, giving a negative remainder. Integer
            // division truncates toward zero, and the signs are dropped afterwards. For example,
            // 600 s elapsed gives -3000, so h is 0 and m is 50, and the label reads "00 h : 50 m :
            // 00 s".
            if (3600 - remainingTime > 0)
            {
                remainingTime -= 3600;
                int h = remainingTime / 3600;
                print(h + " " + remainingTime);
                remainingTime -= h * 3600;
                int m = remainingTime / 60;
                remainingTime -= m * 60;
                int s = remainingTime;
                if (h < 0)
                    h = h * -1;
                if (m < 0)
                    m = m * -1;
                if (s < 0)
                    s = s * -1;

                string hText = string.Empty;

                string mText = string.Empty;

                string sText = string.Empty;

                // A leading "0" pads single-digit parts to two characters.
                if (h < 10)
                    hText = "0";
                if (m < 10)
                    mText = "0";
                if (s < 10)
                    sText = "0";

                _times = hText + h + " h : " + mText + m + " m : " + sText + s + " s";
            }
            else
            {
                // Once the hour has passed, the stored start is cleared, so later frames skip the
                // parse and show the plain label.
                PlayerPrefs.SetString("initialTime", string.Empty);
            }
        }



        times.text = _times;

    }

	/// <summary>
	/// Refreshes the countdown label every frame.
	/// </summary>
	void Update () {
        updateTime();
	}
}
