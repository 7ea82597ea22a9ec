/*
 * Builds the Menu and Game scenes in code for the headless host. Register gives EngineLoop one
 * builder per scene name, and each builder creates the objects, adds the game's components, fills
 * their inspector fields and attaches click listeners. Small helpers do the repeated work: Make
 * places an object in canvas units, and Localized makes a label whose text comes through a
 * Language key. Click adds a Button with listeners, Anim adds a DOTween animation towards an end
 * position, and Group adds a CanvasGroup that starts shown or hidden. Object names and texts
 * matter, because Host addresses objects by them.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the Menu and Game scenes the way their scene files would: the objects the scripts look up
/// by name or hold in fields, their inspector values and each button wired to its handler.
/// </summary>
public static class Scenes
{
    /// <summary>The scripts turn world units into canvas units by x75.</summary>
    const float canvasScale = 1f / 75f;

    public static void Register()
    {
        // Only records the builders against their scene names.
        EngineLoop.RegisterScene("Menu", BuildMenu);
        EngineLoop.RegisterScene("Game", BuildGame);
    }

    static GameObject Make(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        // Positions are anchored canvas units relative to the parent; an object with no parent is
        // a scene root.
        go.transform.anchoredPosition3D = new Vector3(x, y, z);
        return go;
    }

    static GameObject Hidden(string name, Transform parent)
    {
        GameObject go = Make(name, parent);
        // Starts inactive, so Host's screen does not list it until a script activates it.
        go.SetActive(false);
        return go;
    }

    static Text Label(string name, Transform parent, string text, float x = 0f, float y = 0f)
    {
        Text t = Make(name, parent, x, y).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>A label that Localize fills from the Language key.</summary>
    static Text Localized(string name, Transform parent, string key, string prefix = "", float x = 0f, float y = 0f)
    {
        // The text starts empty. Localize fills it by invoking word, whose listener reads
        // Data.instance at the moment it runs, so a Data object must exist by then.
        Text t = Label(name, parent, string.Empty, x, y);
        Localize l = t.gameObject.AddComponent<Localize>();
        l.prefix = prefix;
        l.suffix = string.Empty;
        l.word = new UnityEvent();
        l.word.AddListener(() => Data.instance.lang.ChangeText(key));
        return t;
    }

    static Button Click(GameObject go, params UnityAction[] handlers)
    {
        Button b = go.AddComponent<Button>();
        // Listeners run in the order given, so Let's Go calls ChangePlayerName before StartGame.
        foreach (UnityAction h in handlers) b.onClick.AddListener(h);
        return b;
    }

    /// <summary>A button whose own Text carries its Language label.</summary>
    static GameObject LocalizedButton(string name, Transform parent, string key, params UnityAction[] handlers)
    {
        GameObject go = Localized(name, parent, key).gameObject;
        Click(go, handlers);
        return go;
    }

    static DOTweenAnimation Anim(GameObject go, Vector3 end, float duration)
    {
        DOTweenAnimation a = go.AddComponent<DOTweenAnimation>();
        // The tween runs from where Make placed the object towards end, e.g. the menu holder from
        // -1600 to -1000 in half a second.
        a.endValueV3 = end;
        a.duration = duration;
        return a;
    }

    static Transform Canvas()
    {
        GameObject canvas = Make("Canvas", null);
        // Host's Hidden test uses this size, times the canvas scale, to decide what lies
        // off-screen.
        canvas.transform.sizeDelta = new Vector2(2668f, 1500f);
        canvas.AddComponent<CanvasScaler>();
        return canvas.transform;
    }

    static CanvasGroup Group(GameObject go, bool shown)
    {
        CanvasGroup g = go.AddComponent<CanvasGroup>();
        // A hidden group is both transparent and not blocking raycasts, so Host treats everything
        // under it as hidden and unclickable until a script changes the group.
        g.alpha = shown ? 1f : 0f;
        g.blocksRaycasts = shown;
        return g;
    }

    static Slider Slider(string name, Transform parent, float min, float max)
    {
        Slider s = Make(name, parent).AddComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
        // Values are kept as whole numbers within min..max.
        s.wholeNumbers = true;
        return s;
    }

    /// <summary>An on/off switch: a 0..1 slider under an object whose EventTrigger flips it on release.</summary>
    static Slider Toggle(string name, Transform parent, string key)
    {
        // The label object carries the trigger, and the slider is its child with a Slider suffix.
        // Host's set looks for a slider on the object or its parents, so it must name the child,
        // e.g. set Sequence Required Slider 1. Click Sequence Required fires the trigger's
        // PointerUp entries instead.
        GameObject holder = Localized(name, parent, key).gameObject;
        holder.AddComponent<EventTrigger>();
        return Slider(name + " Slider", holder.transform, 0f, 1f);
    }

    static InputField Field(string name, Transform parent)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<InputField>();
    }

    static void BuildMenu()
    {
        GameObject dataObject = Make("Data", null);
        // Inspector values for Data: two decks, four name slots, playerToStart 0, language index 0
        // and debug off. Language is added to the same object.
        Data data = dataObject.AddComponent<Data>();
        data.numDecks = 2;
        data.playerNames = new string[4];
        data.playerToStart = 0;
        data.currentLanguage = 0;
        data.debug = false;
        dataObject.AddComponent<Language>();
        Make("Advertisment", null).AddComponent<Advertisment>();

        Transform canvas = Canvas();
        Menu menu = Make("Menu Controller", canvas).AddComponent<Menu>();
        menu.duration = 0.5f;
        // The fade starts inactive and tweens towards the origin over one second.
        menu.fade = Anim(Hidden("Fade", canvas), Vector3.zero, 1f);
        menu.darkBackground = Hidden("Dark Background", canvas);
        // The dark background and the Open Menu object both call MenuButtonInGame.
        Click(menu.darkBackground, menu.MenuButtonInGame);

        GameObject openMenu = Make("Open Menu", canvas);
        Click(openMenu, menu.MenuButtonInGame);
        // The side menu holder starts at x -1600, and its animation ends at -1000.
        GameObject holder = Make("Menu Holder", canvas, -1600f, 0f);
        menu.menuHolder = Anim(holder, new Vector3(-1000f, 0f, 0f), 0.5f);
        LocalizedButton("Menu", holder.transform, "menu", menu.MenuButton);
        LocalizedButton("Statistics", holder.transform, "statistics", menu.MenuStatistics);
        LocalizedButton("Settings", holder.transform, "settings", menu.MenuOptions);
        LocalizedButton("Rules", holder.transform, "rules", menu.RulesButton);
        menu.arrows = new GameObject[4];
        // Four bare arrow objects under the holder, given to Menu only as a field.
        for (int i = 0; i < 4; i++)
            menu.arrows[i] = Make("Arrow " + i, holder.transform);

        menu.centerGamePanels = new GameObject[4];
        // Panels fill slots 0 main, 1 statistics, 2 options and 3 rules. Only the main panel's
        // group starts shown, so for Host the others are hidden and blocked.
        GameObject main = menu.centerGamePanels[0] = Make("Main Panel", canvas);
        Group(main, true);
        menu.buttonNew = LocalizedButton("New Game", main.transform, "new_game", menu.NewGame).GetComponent<RectTransform>();
        menu.buttonContinue = LocalizedButton("Continue", main.transform, "continue_game", menu.ContinueGame);
        // Remove Ads gets a Button with no listener attached here, and its label is a child
        // object.
        menu.removeAdsBtn = Make("Remove Ads", main.transform);
        menu.removeAdsBtn.AddComponent<Button>();
        Localized("Remove Ads Label", menu.removeAdsBtn.transform, "removeads");
        menu.remove1HourBtn = Make("Disable Ads 1 Hour", main.transform);
        Click(menu.remove1HourBtn, menu._removeAds1Hour);
        menu.times = Label("Disable Ads Countdown", menu.remove1HourBtn.transform, string.Empty);
        menu.subscriptionBox = Make("Subscription Box", main.transform);
        menu.rulesBox = Hidden("Rules Box", main.transform);

        GameObject stats = menu.centerGamePanels[1] = Make("Statistics Panel", canvas);
        Group(stats, false);
        menu.statsRect = stats.transform;
        Statistics statistics = stats.AddComponent<Statistics>();
        statistics.gamesPlayed = Label("Games Played", stats.transform, string.Empty);
        statistics.gamesWon = Label("Games Won", stats.transform, string.Empty);
        statistics.percentageWin = Label("Percentage Of Wins", stats.transform, string.Empty);
        statistics.roundsPlayed = Label("Rounds Played", stats.transform, string.Empty);
        statistics.timeInGame = Label("Time In Game", stats.transform, string.Empty);

        GameObject optionsPanel = menu.centerGamePanels[2] = Make("Options Panel", canvas);
        Group(optionsPanel, false);
        menu.optionsRect = optionsPanel.transform;
        BuildOptions(optionsPanel.transform);
        // The warning panel starts inactive inside the options panel, with Yes and No wired to the
        // option handlers.
        menu.warningPanel = Hidden("Warning Panel", optionsPanel.transform);
        Localized("Warning", menu.warningPanel.transform, "changeOptions");
        LocalizedButton("Warning Yes", menu.warningPanel.transform, "yes", menu._optionPanelYes);
        LocalizedButton("Warning No", menu.warningPanel.transform, "no", menu._optionPanelNo);

        GameObject rulesPanel = menu.centerGamePanels[3] = Make("Rules Panel", canvas);
        Group(rulesPanel, false);
        menu.rulesRect = rulesPanel.transform;
        Rules rules = rulesPanel.AddComponent<Rules>();
        rules.rulesButton = LocalizedButton("Rules Tab", rulesPanel.transform, "rules", rules.showRules).transform;
        rules.scoreButton = LocalizedButton("Score Tab", rulesPanel.transform, "points_calculation", rules.showPoints).transform;
        rules.rulesButton.anchoredPosition = new Vector2(100f, 56f);
        rules.scoreButton.anchoredPosition = new Vector2(100f, -30f);
        rules.scroll = Make("Rules Scroll", rulesPanel.transform).AddComponent<ScrollRect>();
        rules.contentOfScroll = Make("Rules Content", rules.scroll.transform).transform;
        rules.rulesContent = rules.contentOfScroll;
        rules.rulesText = Label("Rules Text", rules.contentOfScroll, string.Empty);

        // Popups: 0 game mode, 1 player count, 2 names, 3 rating.
        menu.popup = new GameObject[4];
        menu.holder = new DOTweenAnimation[4];
        string[] popupNames = { "Mode Popup", "Players Popup", "Names Popup", "Rating Popup" };
        for (int i = 0; i < 4; i++)
        {
            // Each popup starts inactive, with a holder 1500 units below that animates up to the
            // origin.
            menu.popup[i] = Hidden(popupNames[i], canvas);
            menu.holder[i] = Anim(Make(popupNames[i] + " Holder", menu.popup[i].transform, 0f, -1500f), Vector3.zero, 0.5f);
        }
        Transform mode = menu.holder[0].transform;
        Localized("Modes", mode, "modes");
        LocalizedButton("Solo", mode, "solo", () => menu.SoloButton(true));
        LocalizedButton("Pass&Play", mode, "pass_play", () => menu.SoloButton(false));
        Transform count = menu.holder[1].transform;
        Localized("Number Of Players", count, "number_players");
        for (int n = 2; n <= 4; n++)
        {
            // Copied on each pass so each lambda keeps its own count. The shared loop variable
            // would leave all three buttons at 5 once the loop ends.
            int amount = n;
            // The shown text is the number and a space prefixed to the localized players word.
            GameObject b = Localized(n + " Players", count, "players", n + " ").gameObject;
            Click(b, () => menu.SetPlayerAmount(amount));
        }
        Transform names = menu.holder[2].transform;
        // The name holder starts with one Name Field. A second object with the same name is built
        // as a root, turned into a prefab and assigned to nameObj.
        menu.nameHolder = Make("Name Holder", names).AddComponent<VerticalLayoutGroup>().transform;
        Field("Name Field", menu.nameHolder);
        GameObject nameObj = Make("Name Field", null);
        nameObj.AddComponent<Image>();
        nameObj.AddComponent<InputField>();
        Localized("Name Label", nameObj.transform, "player");
        nameObj.MakePrefab();
        menu.nameObj = nameObj;
        LocalizedButton("Let's Go", names, "lets_go", menu.ChangePlayerName, menu.StartGame);
        Transform rating = menu.holder[3].transform;
        Localized("Rate Us", rating, "rate_us");
        Localized("Like Last Round", rating, "like_last_round");
        LocalizedButton("Review", rating, "review", menu._rateYes);
        LocalizedButton("Later", rating, "later", menu._rateLater);
        LocalizedButton("Never", rating, "never_ask", menu._rateNever);
        // Only the first three popups get a back button; the rating popup keeps just its three
        // answer buttons.
        for (int i = 0; i < 3; i++)
            LocalizedButton("Close " + popupNames[i], menu.holder[i].transform, "back", menu.Close);

        GameObject policy = Make("Ads Privacy Policy", canvas);
        adsPrivacyPolicy consent = policy.AddComponent<adsPrivacyPolicy>();
        consent.txt_notice = Label("Notice", policy.transform, string.Empty);
        GameObject link = Make("Privacy Policy", policy.transform);
        consent.txt_textNotice = link.AddComponent<Text>();
        Click(link, consent._showPrivacyPolicy);
        GameObject accept = Make("Accept", policy.transform);
        // The consent answers are plain texts with YES and NO set directly rather than through
        // Language.
        consent.btn_yes = accept.AddComponent<Text>();
        consent.btn_yes.text = "YES";
        Click(accept, consent._accept);
        GameObject refuse = Make("Refuse", policy.transform);
        consent.btn_no = refuse.AddComponent<Text>();
        consent.btn_no.text = "NO";
        Click(refuse, consent._refuse);
    }

    static void BuildOptions(Transform panel)
    {
        // Options sits on the panel itself. The restore button, like Remove Ads, has a Button with
        // no listener attached here.
        Options options = panel.gameObject.AddComponent<Options>();
        options.restorePurchasesButton = Make("Restore Purchases", panel);
        options.restorePurchasesButton.AddComponent<Button>();
        Localized("Restore Purchases Label", options.restorePurchasesButton.transform, "restoreads");
        options.buttonGeneral = LocalizedButton("General Tab", panel, "general", options.showGeneral).transform;
        options.buttonGame = LocalizedButton("Names Tab", panel, "player_names", options.showGame).transform;
        options.buttonPoints = LocalizedButton("Scoring Tab", panel, "points_calculation", options.showPoints).transform;
        // Tab buttons stack 86 units apart at x 100, the same spacing as the Rules tabs.
        options.buttonGeneral.anchoredPosition = new Vector2(100f, 56f);
        options.buttonGame.anchoredPosition = new Vector2(100f, -30f);
        options.buttonPoints.anchoredPosition = new Vector2(100f, -116f);

        Transform general = Make("General Group", panel).transform;
        // All three groups start hidden, so Host lists none of their sliders or fields until a
        // script changes a group.
        options.groupGeneral = Group(general.gameObject, false);
        Localized("Points Per Game Label", general, "pointsPerRound");
        // Slider limits are 10..100 points per game, 7..15 cards, 0..4 jokers, 0..5 turns and
        // 0..100 points for the first meld. Each has a matching value Text.
        options.slider_numberOfPointsPerGame = Slider("Points Per Game", general, 10f, 100f);
        options.text_numberOfPointsPerGame = Label("Points Per Game Value", general, string.Empty);
        options.slider_sequenceRequiredForTheFirstMeld = Toggle("Sequence Required", general, "sequence");
        Localized("Cards Per Player Label", general, "numberOfCardPerPlayer");
        options.slider_numberOfCardsPerPlayer = Slider("Cards Per Player", general, 7f, 15f);
        options.text_numberOfCardsPerPlayer = Label("Cards Per Player Value", general, string.Empty);
        Localized("Jokers Label", general, "numberOfJokers");
        options.slider_numberOfJokers = Slider("Jokers", general, 0f, 4f);
        options.text_numberOfJokers = Label("Jokers Value", general, string.Empty);
        Localized("Turns Before Melding Label", general, "numberOfTurnBeforeMelding");
        options.slider_numberOfTurnsBeforeMelding = Slider("Turns Before Melding", general, 0f, 5f);
        options.text_numberOfTurnsBeforeMelding = Label("Turns Before Melding Value", general, string.Empty);
        Localized("Points To Meld Label", general, "numberOfPointsForTheFirstMeld");
        options.slider_numberOfPointsToMeld = Slider("Points To Meld", general, 0f, 100f);
        options.text_numberOfPointsToMeld = Label("Points To Meld Value", general, string.Empty);
        options.slider_oneJoker = Toggle("One Joker", general, "maximumOneJokerPerCombination");
        options.slider_meldFromDiscard = Toggle("Meld From Discard", general, "meldFromDiscard");

        Transform game = Make("Names Group", panel).transform;
        options.groupGame = Group(game.gameObject, false);
        // Seat name fields in south, north, north east, east order.
        options.southName = Field("South Name", game);
        options.northName = Field("North Name", game);
        options.northEastName = Field("North East Name", game);
        options.eastName = Field("East Name", game);

        Transform points = Make("Scoring Group", panel).transform;
        options.groupPoints = Group(points.gameObject, false);
        options.slider_doublePoints = Toggle("Double Points", points, "doublePoints");
        options.slider_hundredPoints = Toggle("Hundred Points", points, "playersWhoHaventMelded");
        options.slider_jokerIsZero = Toggle("Joker Is Zero", points, "jokersCountAsZero");
        options.slider_noJokersInTheFirstMeld = Toggle("No Jokers In First Meld", points, "noJoker");
    }

    /// <summary>
    /// Suit letters follow the CardGraphic index and values run from 2 up to ace. Combined, they
    /// give sprite names such as 10H or AS, which Host prints for cards.
    /// </summary>
    static readonly string[] suitLetters = { "H", "S", "D", "C" };
    static readonly string[] valueNames = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };

    static void BuildGame()
    {
        Transform canvas = Canvas();
        // Scaled by 1/75, which also sets the extent Host's off-screen test measures against.
        canvas.localScale = Vector3.one * canvasScale;

        GameObject tableScroll = Make("Table Scroll", canvas);
        ScrollRect tableScrollRect = tableScroll.AddComponent<ScrollRect>();
        GameObject table = Make("Table", tableScroll.transform, 0f, 50f);
        table.tag = "Table";
        // Tagged Table with a 1400 by 800 collider, about 18.7 by 10.7 world units after scaling.
        table.AddComponent<BoxCollider2D>().size = new Vector2(1400f, 800f);

        GameObject meldingScroll = Make("Melding TableScroll", canvas);
        ScrollRect meldingScrollRect = meldingScroll.AddComponent<ScrollRect>();
        Transform meldingContent = Make("Melding Content", meldingScroll.transform, 0f, 50f).transform;
        // Twenty meld slots, each with an empty card list, paired by index with the melding areas
        // below.
        var meld = new Meld[20];
        for (int i = 0; i < meld.Length; i++)
        {
            meld[i] = new Meld { cardList = new List<Card>() };
            // In front of the table, over the place where GameManager lays meld i.
            GameObject area = Make("Melding Area " + i, meldingContent, -430f + 85f + 350f * (i % 3), -70f - 245f * (i / 3), -2f);
            area.tag = "Meld";
            BoxCollider2D box = area.AddComponent<BoxCollider2D>();
            box.size = new Vector2(330f, 240f);
            // Colliders start disabled, so raycasts miss these areas until one is enabled. Until
            // then, a drag onto an area falls back to its centre.
            box.enabled = false;
        }

        var hands = new DOTweenAnimation[4];
        for (int i = 0; i < 4; i++)
            hands[i] = Anim(Make("Player Hand " + i, canvas, 0f, -600f), Vector3.zero, 0.5f);

        var graphics = new CardGraphic[4];
        for (int s = 0; s < 4; s++)
        {
            // Each suit gets its own back and joker sprites, named alike across suits, plus 13
            // value sprites.
            graphics[s] = new CardGraphic { name = suitLetters[s], back = new Sprite { name = "Back" }, joker = new Sprite { name = "Joker" }, joker2 = new Sprite { name = "Joker2" }, card = new Sprite[13] };
            for (int v = 0; v < 13; v++)
                graphics[s].card[v] = new Sprite { name = valueNames[v] + suitLetters[s] };
        }

        GameObject card = Make("Card", null);
        // The prefab's collider matches its 216 by 307 size, and PointOn scans it when choosing
        // where to press.
        card.transform.sizeDelta = new Vector2(216f, 307f);
        card.tag = "Card";
        card.AddComponent<Image>();
        card.AddComponent<Card>();
        card.AddComponent<BoxCollider2D>().size = new Vector2(216f, 307f);
        card.MakePrefab();

        Make("Card Holder", canvas);
        GameObject managers = Make("Managers", null);
        GameManager gm = Make("GameManager", managers.transform).AddComponent<GameManager>();
        UIManager ui = Make("UIManager", managers.transform).AddComponent<UIManager>();
        Make("AI", managers.transform).AddComponent<AI>();
        GameObject sound = Make("Sound Manager", managers.transform);
        sound.AddComponent<AudioSource>();
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        string[] clips = { "cardSlide", "deal1", "deal2", "shuffle" };
        soundManager.clips = new AudioClip[clips.Length];
        for (int i = 0; i < clips.Length; i++)
            soundManager.clips[i] = new AudioClip { name = clips[i] };

        GameObject deck = Make("Deck Pile", canvas, -515f, -110f);
        deck.AddComponent<Image>().sprite = graphics[0].back;
        // Clicking the deck calls DrawCard(true). The discard pile sits in front at z -1 with a
        // card-sized collider tagged Discard, and clicking it draws from the discard instead.
        Click(deck, () => gm.DrawCard(true));
        GameObject discard = Make("Discard Pile", canvas, -515f, -380f, -1f);
        discard.tag = "Discard";
        discard.AddComponent<BoxCollider2D>().size = new Vector2(216f, 307f);
        // Host reads this Image for the discard pile line.
        ui.discardCard = discard.AddComponent<Image>();
        Click(discard, gm.DrawCardDiscardPile);

        gm.discardPileGo = discard;
        gm.card = card;
        gm.graphicList = graphics;
        gm.meld = meld;
        gm.playerHandAnim = hands;
        gm.tableScrollRect = tableScrollRect;
        gm.meldingTableScrollRect = meldingScrollRect;
        GameObject turnScore = Make("Score Of Turn", canvas, 0f, 60f);
        gm.txt_scoreOfTurn = Label("Score Of Turn Text", turnScore.transform, string.Empty);

        ui.playerCards = new Text[4];
        ui.playerCardsIcon = new Image[4];
        // Seat positions for players 0 to 3; each icon sits 60 units left of its count label.
        float[,] seats = { { -250f, -420f }, { -250f, 700f }, { 1000f, 700f }, { 1000f, -420f } };
        for (int i = 0; i < 4; i++)
        {
            ui.playerCards[i] = Label("Player " + i + " Cards", canvas, string.Empty, seats[i, 0], seats[i, 1]);
            ui.playerCards[i].gameObject.AddComponent<Shadow>();
            ui.playerCardsIcon[i] = Make("Player " + i + " Icon", canvas, seats[i, 0] - 60f, seats[i, 1]).AddComponent<Image>();
        }
        ui.playerTextColor = new[] { Color.gray, Color.white };
        ui.turnAmountText = Label("Round", canvas, string.Empty, 1100f, 680f);

        // The hint and error banners slide in from below the screen and back out.
        GameObject hint = Make("Hint", canvas, 80f, -1000f);
        ui.hintButton = hint.transform;
        // Banners start at y -1000, about 13.3 world units below centre and so off-screen for
        // Host. They tween to y 190 for the hint or 300 for the error.
        Anim(hint, new Vector3(80f, 190f, 0f), 0.3f);
        // The hint's Button starts non-interactable, so Host neither clicks it nor marks it until
        // that changes.
        Click(hint, ui.HintButton).interactable = false;
        ui.hintText = Label("Hint Text", hint.transform, string.Empty);
        GameObject error = Make("Error", canvas, 80f, -1000f);
        ui.errorButton = error.transform;
        Anim(error, new Vector3(80f, 300f, 0f), 0.3f);
        Click(error, ui.ErrorButton);
        ui.errorText = Label("Error Text", error.transform, string.Empty);

        ui.aiBlockScreen = Hidden("AI Block Screen", canvas);
        // Both screens start inactive; the turn screen holds its message and a localized prompt
        // 100 units lower.
        ui.turnScreen = Hidden("Turn Screen", canvas);
        ui.turnText = Label("Turn Text", ui.turnScreen.transform, string.Empty);
        ui.turnInstructionText = Localized("Click To Continue", ui.turnScreen.transform, "click_continue", "", 0f, -100f);

        // Undo, Sort and Pause are plain labels with a Button, so Host shows them by their text
        // and marks them as buttons.
        Click(Label("Undo", canvas, "Undo").gameObject, gm.Undo);
        Click(Label("Sort", canvas, "Sort").gameObject, () => gm.ShuffleCards(true));
        Click(Label("Pause", canvas, "Pause").gameObject, ui._showPauseMenu);
        ui.pausePanel = Hidden("Pause Panel", canvas);
        Transform pausePanel = ui.pausePanel.transform;
        Click(Label("Resume", pausePanel, "Resume").gameObject, ui._hidePauseMenu);
        // Two objects named Home exist, one in the pause panel and one in the score panel.
        LocalizedButton("Home", pausePanel, "home", ui.Home);
        LocalizedButton("Restart", pausePanel, "restart", ui.Reset);

        GameObject fade = Make("Fade", canvas);
        // The fade image is not a raycast target.
        fade.AddComponent<Image>().raycastTarget = false;
        ui.fade = Anim(fade, Vector3.zero, 1f);

        ScoreManager score = Make("Score Manager", managers.transform).AddComponent<ScoreManager>();
        GameObject panel = Hidden("Score Panel", canvas);
        // The score panel starts inactive at 1200 by 700, with one name, round and total Text per
        // player.
        panel.transform.sizeDelta = new Vector2(1200f, 700f);
        panel.AddComponent<PaperScript>();
        score.scorePanel = panel;
        Localized("Scores", panel.transform, "score");
        score.playerNames = new Text[4];
        score.roundPoints = new Text[4];
        score.totalPoints = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            score.playerNames[i] = Label("Score Name " + i, panel.transform, string.Empty);
            score.roundPoints[i] = Label("Score Round " + i, panel.transform, string.Empty);
            score.totalPoints[i] = Label("Score Total " + i, panel.transform, string.Empty);
        }
        score.winnerText = Label("Winner", panel.transform, string.Empty);
        // Next Round calls ShowScreen(false).
        Click(Label("Next Round", panel.transform, "Next round").gameObject, () => score.ShowScreen(false));
        LocalizedButton("Share", panel.transform, "share", ui._share);
        LocalizedButton("Home", panel.transform, "home", ui.Home);
    }
}
