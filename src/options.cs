/*
 * Runs the options screen of a card game: three tabs (general, game, points) whose controls are
 * loaded from and written straight into PlayerPrefs. Start registers every listener first and then
 * fills the general tab; the other tabs are refilled each time they are opened. Each slider change
 * stores its value and sets the Saved key to 0. On/off rules are sliders that a pointer-up flips
 * between 0 and 1, and names typed for the four seats are saved per seat and copied into
 * Data.instance.playerNames.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class Options : MonoBehaviour
{
    /// <summary>
    /// Moved to a fixed anchored position on iPad models in Awake.
    /// </summary>
    public GameObject restorePurchasesButton;
    /// <summary>
    /// Single live instance; a second Options object destroys itself in Awake.
    /// </summary>
    public static Options instance;
    /// <summary>
    /// Tab buttons whose x position records the state: 100 for an inactive tab and 75 for the
    /// active one, which the show methods test before switching.
    /// </summary>
    public RectTransform buttonGeneral, buttonGame, buttonPoints;
    /// <summary>
    /// Tab panels; after any show call exactly one has alpha 1 and blocks raycasts, so the hidden
    /// panels take no clicks.
    /// </summary>
    public CanvasGroup groupGeneral, groupGame, groupPoints;

    /// <summary>
    /// Works in tens: the stored points are the slider value times 10.
    /// </summary>
    public Slider slider_numberOfPointsPerGame;
    public Text text_numberOfPointsPerGame;
    /// <summary>
    /// This slider, slider_oneJoker and slider_meldFromDiscard act as on/off switches holding 0 or
    /// 1, flipped by a pointer-up handler rather than by dragging.
    /// </summary>
    public Slider slider_sequenceRequiredForTheFirstMeld;
    public Slider slider_numberOfCardsPerPlayer;
    public Text text_numberOfCardsPerPlayer;
    public Slider slider_numberOfJokers;
    public Text text_numberOfJokers;
    public Slider slider_numberOfTurnsBeforeMelding;
    public Text text_numberOfTurnsBeforeMelding;
    public Slider slider_numberOfPointsToMeld;
    public Text text_numberOfPointsToMeld;
    public Slider slider_oneJoker;
    public Slider slider_meldFromDiscard;

    /// <summary>
    /// Name fields for the seats, saved under playerName0 (south), playerName1 (north), playerName2
    /// (north-east) and playerName3 (east).
    /// </summary>
    public InputField northName, southName, northEastName, eastName;
    
    /// <summary>
    /// These four points-tab sliders also hold 0 or 1 as on/off switches.
    /// </summary>
    public Slider slider_doublePoints;
    public Slider slider_hundredPoints;
    public Slider slider_jokerIsZero;
    public Slider slider_noJokersInTheFirstMeld;

    void Awake()
    {
        // iPad screens get the restore-purchases button at 45, 135.
        if (SystemInfo.deviceModel.Contains("iPad"))
        {
            restorePurchasesButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(45, 135);
        }

        if (instance == null)
        {
            instance = this;
            // Multi-touch is turned off only by the instance that survives.
            Input.multiTouchEnabled = false;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Listeners are registered before setDataGeneral, so loading passes through them: a Slider
        // fires onValueChanged only when the loaded value differs from its current one, and then
        // the listener stores it again and sets Saved to 0.
        setDelegatesGeneral();
        setDelegatesGame();
        setDelegatesPoints();

        setDataGeneral();
    }
    
    /// <summary>
    /// Saves only text with non-whitespace content, so clearing the field keeps the name stored
    /// before; the untrimmed text is what gets stored.
    /// </summary>
    void setNorthName()
    {
        if (!northName.text.Trim().Equals(string.Empty))
            PlayerPrefs.SetString("playerName" + 1, northName.text);
    }
    
    /// <summary>
    /// Same rule as setNorthName, for seat index 0.
    /// </summary>
    void setSouthName()
    {
        if (!southName.text.Trim().Equals(string.Empty))
            PlayerPrefs.SetString("playerName" + 0, southName.text);
    }

    void setNorthEastName()
    {
        if (!northEastName.text.Trim().Equals(string.Empty))
            PlayerPrefs.SetString("playerName" + 2, northEastName.text);
    }

    void setEastName()
    {
        if (!eastName.text.Trim().Equals(string.Empty))
            PlayerPrefs.SetString("playerName" + 3, eastName.text);
    }

    public void showGeneral()
    {
        // An x of 100 means this tab is inactive; pressing the already active tab (x 75) does
        // nothing, so its data is not reloaded.
        if (Mathf.Approximately(buttonGeneral.anchoredPosition.x, 100))
        {
            // Reloads the tab's values from PlayerPrefs on every switch to it.
            setDataGeneral();

            groupGeneral.alpha = 1;
            groupGeneral.blocksRaycasts = true;

            groupGame.alpha = 0;
            groupGame.blocksRaycasts = false;

            groupPoints.alpha = 0;
            groupPoints.blocksRaycasts = false;

            // Zero duration, so the active button jumps to x 75 and the others to 100 at once;
            // that x is what the next show call checks.
            buttonGeneral.DOAnchorPos3D(new Vector3(75, 56, 0f), 0);
            buttonGame.DOAnchorPos3D(new Vector3(100, -30, 0f), 0);
            buttonPoints.DOAnchorPos3D(new Vector3(100, -116, 0f), 0);
        }
    }

    public void showGame()
    {
        if (Mathf.Approximately(buttonGame.anchoredPosition.x, 100))
        {
            setDataGame();
            groupGeneral.alpha = 0;
            groupGeneral.blocksRaycasts = false;

            groupGame.alpha = 1;
            groupGame.blocksRaycasts = true;

            groupPoints.alpha = 0;
            groupPoints.blocksRaycasts = false;

            buttonGeneral.DOAnchorPos3D(new Vector3(100, 56, 0f), 0);
            buttonGame.DOAnchorPos3D(new Vector3(75, -30, 0f), 0);
            buttonPoints.DOAnchorPos3D(new Vector3(100, -116, 0f), 0);
        }
    }

    public void showPoints()
    {
        if (Mathf.Approximately(buttonPoints.anchoredPosition.x, 100))
        {
            setDataPoints();
            groupGeneral.alpha = 0;
            groupGeneral.blocksRaycasts = false;

            groupGame.alpha = 0;
            groupGame.blocksRaycasts = false;

            groupPoints.alpha = 1;
            groupPoints.blocksRaycasts = true;

            buttonGeneral.DOAnchorPos3D(new Vector3(100, 56, 0f), 0);
            buttonGame.DOAnchorPos3D(new Vector3(100, -30, 0f), 0);
            buttonPoints.DOAnchorPos3D(new Vector3(75, -116, 0f), 0);
        }
    }
    
    void setDelegatesGeneral()
    {
        // The EventTrigger is looked up from the slider's own object upwards, so it may sit on a
        // parent; a pointer-up anywhere it covers flips the value.
        EventTrigger eventTrigger = slider_sequenceRequiredForTheFirstMeld.gameObject.GetComponentInParent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        
        entry.eventID = EventTriggerType.PointerUp;
        entry.callback.AddListener((eventData) => {
            // A value whose integer part is 1 becomes 0 and anything else becomes 1; the change
            // then runs the onValueChanged listener below, which stores it.
            if ((int)slider_sequenceRequiredForTheFirstMeld.value == 1)
                slider_sequenceRequiredForTheFirstMeld.value = 0;
            else
                slider_sequenceRequiredForTheFirstMeld.value = 1;
        });
        eventTrigger.triggers.Add(entry);

        EventTrigger eventTrigger1 = slider_oneJoker.gameObject.GetComponentInParent<EventTrigger>();
        EventTrigger.Entry entry1 = new EventTrigger.Entry();

        entry1.eventID = EventTriggerType.PointerUp;
        entry1.callback.AddListener((eventData) => {
            if ((int)slider_oneJoker.value == 1)
                slider_oneJoker.value = 0;
            else
                slider_oneJoker.value = 1;
        });
        eventTrigger1.triggers.Add(entry1);

        EventTrigger eventTrigger2 = slider_meldFromDiscard.gameObject.GetComponentInParent<EventTrigger>();
        EventTrigger.Entry entry2 = new EventTrigger.Entry();

        entry2.eventID = EventTriggerType.PointerUp;
        entry2.callback.AddListener((eventData) => {
            if ((int)slider_meldFromDiscard.value == 1)
                slider_meldFromDiscard.value = 0;
            else
                slider_meldFromDiscard.value = 1;
        });
        eventTrigger2.triggers.Add(entry2);

        slider_numberOfPointsPerGame.onValueChanged.AddListener((a) => {
            PlayerPrefs.SetInt("Saved", 0);
            // The cast applies before the multiply; a slider at 50 stores 500 and shows "500".
            PlayerPrefs.SetInt("pointsPerGame", (int)slider_numberOfPointsPerGame.value * 10);
            text_numberOfPointsPerGame.text = (slider_numberOfPointsPerGame.value * 10).ToString();
        });

        slider_sequenceRequiredForTheFirstMeld.onValueChanged.AddListener((a) => {
            PlayerPrefs.SetInt("Saved", 0);
            PlayerPrefs.SetInt("sequenceRequired", (int)slider_sequenceRequiredForTheFirstMeld.value);
        });

        slider_numberOfCardsPerPlayer.onValueChanged.AddListener((a) => {
            PlayerPrefs.SetInt("Saved", 0);
            PlayerPrefs.SetInt("cardsPerPlayer", (int)slider_numberOfCardsPerPlayer.value);
            text_numberOfCardsPerPlayer.text = slider_numberOfCardsPerPlayer.value.ToString();
        });

        slider_numberOfJokers.onValueChanged.AddListener((a) => {
            PlayerPrefs.SetInt("Saved", 0);
            PlayerPrefs.SetInt("jokers", (int)slider_numberOfJokers.value);
            text_numberOfJokers.text = slider_numberOfJokers.value.ToString();
        });

        slider_numberOfTurnsBeforeMelding.onValueChanged.AddListener((a) => {
            PlayerPrefs.SetInt("Saved", 0);
            PlayerPrefs.SetInt("turnsToMeld", (int)slider_numberOfTurnsBeforeMelding.value);
            text_numberOfTurnsBeforeMelding.text = slider_numberOfTurnsBeforeMelding.value.ToString();
        });

        slider_numberOfPointsToMeld.onValueChanged.AddListener((a) => {
            PlayerPrefs.SetInt("Saved", 0);
            PlayerPrefs.SetInt("pointsToMeld", (int)slider_numberOfPointsToMeld.value);
            text_numberOfPointsToMeld.text = slider_numberOfPointsToMeld.value.ToString();
        });

        slider_oneJoker.onValueChanged.AddListener((a) => {
            PlayerPrefs.SetInt("Saved", 0);
            PlayerPrefs.SetInt("oneJoker", (int)slider_oneJoker.value);
        });

        slider_meldFromDiscard.onValueChanged.AddListener((a) => {
            PlayerPrefs.SetInt("Saved", 0);
            PlayerPrefs.SetInt("meldFromDiscard", (int)slider_meldFromDiscard.value);
        });
    }

    void setDataGeneral()
    {
        // Integer division turns stored points back into slider tens: the default 500 gives 50,
        // and a stored 505 would also give 50.
        slider_numberOfPointsPerGame.value = PlayerPrefs.GetInt("pointsPerGame", 500) / 10;
        text_numberOfPointsPerGame.text = (slider_numberOfPointsPerGame.value * 10).ToString();

        // Defaults when no key is saved yet: no sequence required, 14 cards, 4 jokers, 0 turns, 51
        // points to meld, one joker on, meld from discard off.
        slider_sequenceRequiredForTheFirstMeld.value = PlayerPrefs.GetInt("sequenceRequired", 0);

        slider_numberOfCardsPerPlayer.value = PlayerPrefs.GetInt("cardsPerPlayer", 14);
        text_numberOfCardsPerPlayer.text = slider_numberOfCardsPerPlayer.value.ToString();

        slider_numberOfJokers.value = PlayerPrefs.GetInt("jokers", 4);
        text_numberOfJokers.text = slider_numberOfJokers.value.ToString();

        slider_numberOfTurnsBeforeMelding.value = PlayerPrefs.GetInt("turnsToMeld", 0);
        text_numberOfTurnsBeforeMelding.text = slider_numberOfTurnsBeforeMelding.value.ToString();

        slider_numberOfPointsToMeld.value = PlayerPrefs.GetInt("pointsToMeld", 51);
        text_numberOfPointsToMeld.text = slider_numberOfPointsToMeld.value.ToString();

        slider_oneJoker.value = PlayerPrefs.GetInt("oneJoker", 1);

        slider_meldFromDiscard.value = PlayerPrefs.GetInt("meldFromDiscard", 0);
    }

    void setDelegatesGame()
    {
        // Every text change calls the seat's setter, which saves non-blank text at once.
        northName.onValueChanged.AddListener((a) => {
            setNorthName();
        });

        southName.onValueChanged.AddListener((a) => {
            setSouthName();
        });

        northEastName.onValueChanged.AddListener((a) => {
            setNorthEastName();
        });

        eastName.onValueChanged.AddListener((a) => {
            setEastName();
        });
    }

    void setDataGame()
    {
        // For each seat the localized default name is used when none is saved, and the result
        // fills both the field and Data.instance.playerNames.
        for (int i = 0; i < 4; i++)
        {
            string s = string.Empty;

            // Needs a GameObject named Data carrying a Language component; it is looked up again
            // on every pass of the loop.
            Language outside = GameObject.Find("Data").GetComponent<Language>();

            if (i == 0)
            {
                s = outside.getChangedText("south");
                // Assigning the field's text also fires the name listener from setDelegatesGame,
                // which saves the name back when it is not blank.
                southName.text = PlayerPrefs.GetString("playerName" + i, s);
            }
                
            if (i == 1)
            {
                s = outside.getChangedText("north");
                northName.text = PlayerPrefs.GetString("playerName" + i, s);
            }

            if (i == 2)
            {
                s = outside.getChangedText("northeast");
                northEastName.text = PlayerPrefs.GetString("playerName" + i, s);
            }

            if (i == 3)
            {
                s = outside.getChangedText("east");
                eastName.text = PlayerPrefs.GetString("playerName" + i, s);
            }

            // Reads the key again rather than the field, so the array gets the same saved name or
            // localized default.
            Data.instance.playerNames[i] = PlayerPrefs.GetString("playerName" + i, s);
        }
    }

    void setDelegatesPoints()
    {
        // Same pointer-up flip pattern as in setDelegatesGeneral, here for double points and
        // hundred points.
        EventTrigger eventTrigger = slider_doublePoints.gameObject.GetComponentInParent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();

        entry.eventID = EventTriggerType.PointerUp;
        entry.callback.AddListener((eventData) => {
            if ((int)slider_doublePoints.value == 1)
                slider_doublePoints.value = 0;
            else
                slider_doublePoints.value = 1;
        });
        eventTrigger.triggers.Add(entry);

        EventTrigger eventTrigger1 = slider_hundredPoints.gameObject.GetComponentInParent<EventTrigger>();
        EventTrigger.Entry entry1 = new EventTrigger.Entry();

        entry1.eventID = EventTriggerType.PointerUp;
        entry1.callback.AddListener((eventData) => {
            if ((int)slider_hundredPoints.value == 1)
                slider_hundredPoints.value = 0;
            else
                slider_hundredPoints.value = 1;
        });
        eventTrigger1.triggers.Add(entry1);

        slider_doublePoints.onValueChanged.AddListener((a) => {
            PlayerPrefs.SetInt("Saved", 0);
            PlayerPrefs.SetInt("doublePoints", (int)slider_doublePoints.value);
        });

        slider_hundredPoints.onValueChanged.AddListener((a) => {
            PlayerPrefs.SetInt("Saved", 0);
            PlayerPrefs.SetInt("hundredPoints", (int)slider_hundredPoints.value);
        });
        
        slider_jokerIsZero.onValueChanged.AddListener((a) => {
            PlayerPrefs.SetInt("Saved", 0);
            PlayerPrefs.SetInt("jokerIsZero", (int)slider_jokerIsZero.value);
        });

        slider_noJokersInTheFirstMeld.onValueChanged.AddListener((a) => {
            PlayerPrefs.SetInt("Saved", 0);
            PlayerPrefs.SetInt("noJokersInTheFirstMeld", (int)slider_noJokersInTheFirstMeld.value);
        });
        
        EventTrigger eventTrigger2 = slider_jokerIsZero.gameObject.GetComponentInParent<EventTrigger>();
        EventTrigger.Entry entry2 = new EventTrigger.Entry();

        entry2.eventID = EventTriggerType.PointerUp;
        // This flip sets Saved to 0 before the value changes, and the value listener above sets it
        // again.
        entry2.callback.AddListener((eventData) => {
            PlayerPrefs.SetInt("Saved", 0);
            if ((int)slider_jokerIsZero.value == 1)
                slider_jokerIsZero.value = 0;
            else
                slider_jokerIsZero.value = 1;
        });
        eventTrigger2.triggers.Add(entry2);

        EventTrigger eventTrigger3 = slider_noJokersInTheFirstMeld.gameObject.GetComponentInParent<EventTrigger>();
        EventTrigger.Entry entry3 = new EventTrigger.Entry();

        entry3.eventID = EventTriggerType.PointerUp;
        entry3.callback.AddListener((eventData) => {
            PlayerPrefs.SetInt("Saved", 0);
            if ((int)slider_noJokersInTheFirstMeld.value == 1)
                slider_noJokersInTheFirstMeld.value = 0;
            else
                slider_noJokersInTheFirstMeld.value = 1;
        });
        eventTrigger3.triggers.Add(entry3);
    }

    void setDataPoints()
    {
        // Defaults: double points, hundred points and joker-is-zero on; no jokers in the first
        // meld off.
        slider_doublePoints.value = PlayerPrefs.GetInt("doublePoints", 1);
        slider_hundredPoints.value = PlayerPrefs.GetInt("hundredPoints", 1);
        slider_jokerIsZero.value = PlayerPrefs.GetInt("jokerIsZero", 1);
        slider_noJokersInTheFirstMeld.value = PlayerPrefs.GetInt("noJokersInTheFirstMeld", 0);
    }
}
