/*
 * Shows the game rules and the scoring text in one scrolling text box, switched by two tab
 * buttons. Start picks French, Russian or English text assets from Resources by
 * Data.instance.currentLanguage and shows the rules first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Rules : MonoBehaviour {
    /// <summary>
    /// Single live instance; a second Rules object destroys itself in Awake.
    /// </summary>
    public static Rules instance;
    TextAsset rules;
    TextAsset score;
    public ScrollRect scroll;
    public RectTransform contentOfScroll;
    public Text rulesText;
    public RectTransform rulesButton;
    public RectTransform scoreButton;
    public RectTransform rulesContent;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            Input.multiTouchEnabled = false;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
    
    void Start () {
        // Language 1 loads French, 2 Russian, and any other value English.
        if (Data.instance.currentLanguage == 1)
        {
            rules = Resources.Load("Rules/rules_fr") as TextAsset;
            score = Resources.Load("Score/score_fr") as TextAsset;
            // French only: the rules content's bottom offset is set to -760.
            rulesContent.offsetMin = new Vector2(rulesContent.offsetMin.x, -760f);
        }
        else if (Data.instance.currentLanguage == 2)
        {
            rules = Resources.Load("Rules/rules_ru") as TextAsset;
            score = Resources.Load("Score/score_ru") as TextAsset;
        }
        else
        {
            rules = Resources.Load("Rules/rules_en") as TextAsset;
            score = Resources.Load("Score/score_en") as TextAsset;
        }

        rulesText.text = rules.text;
    }

    public void showRules()
    {
        // An x of 100 marks the inactive tab and 75 the active one, so pressing the active tab
        // again does nothing.
        if (Mathf.Approximately(rulesButton.anchoredPosition.x, 100))
        {
            rulesButton.DOAnchorPos3D(new Vector3(75, 56, 0f), 0);
            scoreButton.DOAnchorPos3D(new Vector3(100, -30, 0f), 0);

            rulesText.text = rules.text;
            // Content height is 1000 for the rules and 300 for scoring; a normalized position of 1
            // scrolls to the top.
            contentOfScroll.sizeDelta = new Vector2(0f, 1000f);
            scroll.verticalNormalizedPosition = 1f;
        }
    }

    public void showPoints()
    {
        if (Mathf.Approximately(scoreButton.anchoredPosition.x, 100))
        {
            rulesButton.DOAnchorPos3D(new Vector3(100, 56, 0f), 0);
            scoreButton.DOAnchorPos3D(new Vector3(75, -30, 0f), 0);

            rulesText.text = score.text;
            contentOfScroll.sizeDelta = new Vector2(0f, 300f);
            scroll.verticalNormalizedPosition = 1f;
        }
    }
}
