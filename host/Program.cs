/*
 * Drives the game headlessly from text. Main reads one command per line from standard input,
 * echoes it, passes it to Host.Run and prints Host.Screen after it, so each step of a script is
 * followed by a snapshot of the scene. Host turns commands into button invocations, slider and
 * field writes, or simulated pointer presses fed through Input.SetPointer. It then advances
 * EngineLoop frames until nothing is pending or a game-time cap is reached. Screen lists the
 * active, on-canvas texts, clickable objects, slider and field values and, in the Game scene,
 * every hand, the discard pile and the melds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the host's part that Unity plays for these scripts: loads the scenes, runs the frames and
/// feeds the user's input, one command a line from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        Console.Write(Host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped before echoing, so a script can
            // carry its own notes without producing output.
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            if (line == "quit")
                break;
            // Only ArgumentException is reported and survived. Host raises it for unknown
            // commands, bad numbers and failed lookups; any other exception ends the run.
            try
            {
                Host.Run(line);
            }
            catch (ArgumentException e)
            {
                Console.WriteLine("! " + e.Message);
            }
            // The screen is printed even after an error, showing whatever state the failed command
            // left behind.
            Console.Write(Host.Screen());
        }
        // Reached on quit or at the end of input.
        EngineLoop.Quit();
    }
}

/// <summary>
/// Holds no state of its own. Everything it reads or changes lives in the loaded scene and in
/// EngineLoop, so each command sees what earlier commands and frames left.
/// </summary>
public static class Host
{
    /// <summary>At most this much game time is run after a command while something is pending.</summary>
    const float settleLimit = 60f;

    public static void Start()
    {
        // The builders are registered before Menu is loaded by name. Settle then runs at least one
        // frame, so the first printed screen reflects the scene after its scripts have had a
        // frame.
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Settle();
    }

    /// <summary>Runs one command, then the frames until nothing is pending.</summary>
    public static void Run(string command)
    {
        // Extra spaces are dropped, so rest is the words after the command joined by single
        // spaces. words[0] exists because Main never passes a blank line.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "click":
                Click(Resolve(rest, out _));
                break;
            // Resolve takes the longest name it can find and the leftover words become the value.
            // A Slider on the object or a parent wins over an InputField, e.g. set Points Per Game
            // 50 finds the Points Per Game slider with value 50.
            case "set":
                GameObject target = Resolve(rest, out string value);
                Slider slider = target.GetComponentInParent<Slider>();
                InputField field = target.GetComponentInParent<InputField>();
                if (slider != null)
                    slider.value = Number(value);
                else if (field != null)
                    field.text = value;
                else
                    throw new ArgumentException(target.name + " takes no value");
                break;
            // With a card number this taps a free point of that card; with none it taps
            // EmptyPoint. Press and release fall on two consecutive frames.
            case "tap":
                Press(words.Length > 1 ? PointOn(Card(words[1])) : EmptyPoint(), null, 1);
                break;
            case "drag":
                if (words.Length < 3)
                    throw new ArgumentException("drag N TARGET");
                // The second word is the card being dragged. The target is another card when the
                // third word is an integer, else the object named by all remaining words, e.g.
                // drag 3 Melding Area 0.
                Transform card = Card(words[1]);
                int n;
                Vector3 end = int.TryParse(words[2], out n) ? PointOn(Card(words[2])) : PointOn(Resolve(string.Join(" ", words.Skip(2)), out _).transform);
                Press(PointOn(card), end, 12);
                break;
            case "wait":
                // Seconds are turned into whole frames, rounding up so a partial step still runs a
                // frame. For example, 0.05 at a step of 0.02 gives 3 frames. Settle then runs
                // further frames after the wait.
                int frames = (int)Math.Ceiling(Number(rest) / EngineLoop.step);
                for (int i = 0; i < frames; i++)
                    EngineLoop.Frame();
                break;
            case "show":
                // Returns before Settle, so show only reprints the screen without advancing time.
                return;
            default:
                throw new ArgumentException("unknown command: " + words[0]);
        }
        Settle();
    }

    static float Number(string text)
    {
        float number;
        if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            throw new ArgumentException("not a number: " + text);
        return number;
    }

    static void Settle()
    {
        // The loop runs one frame even when nothing is pending, then keeps going while EngineLoop
        // reports pending work. It stops after settleLimit seconds' worth of frames.
        int limit = (int)(settleLimit / EngineLoop.step);
        for (int i = 0; i == 0 || (EngineLoop.Pending && i < limit); i++)
            EngineLoop.Frame();
    }

    /// <summary>
    /// The active object of that name, or the one whose Text shows it; the longest name that fits
    /// the words wins and the words after it are the value.
    /// </summary>
    static GameObject Resolve(string words, out string value)
    {
        // Tries the longest prefix first. For Sequence Required Slider 1 it checks all four words,
        // then three, and stops at the slider's name, leaving 1 as the value.
        string[] w = words.Split(' ');
        for (int k = w.Length; k > 0; k--)
        {
            string name = string.Join(" ", w.Take(k));
            // Name lookup comes first. The Text match considers only active objects and compares
            // the whole displayed string, so labels such as Undo or Sort can be addressed by what
            // they show.
            GameObject go = GameObject.Find(name) ?? EngineLoop.SceneObjects()
                .FirstOrDefault(g => g.activeInHierarchy && g.GetComponent<Text>() != null && g.GetComponent<Text>().text == name);
            if (go != null)
            {
                value = string.Join(" ", w.Skip(k));
                return go;
            }
        }
        throw new ArgumentException("nothing named " + words);
    }

    /// <summary>True when a CanvasGroup on the object or a parent meets the test.</summary>
    static bool UnderGroup(GameObject go, Func<CanvasGroup, bool> test)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            CanvasGroup g = t.GetComponent<CanvasGroup>();
            if (g != null && test(g))
                return true;
        }
        return false;
    }

    static bool Blocked(GameObject go)
    {
        return UnderGroup(go, g => !g.blocksRaycasts);
    }

    /// <summary>
    /// An object counts as hidden when any group above it is fully transparent or its position lies
    /// outside the root canvas rectangle. On the Game canvas, 2668 by 1500 scaled by 1/75, that
    /// rectangle is about ±17.8 by ±10 units around its centre. A banner at y -1000 canvas units,
    /// or -13.3 world units, is therefore hidden.
    /// </summary>
    static bool Hidden(GameObject go)
    {
        if (UnderGroup(go, g => g.alpha == 0f))
            return true;
        RectTransform canvas = go.transform.root.GetComponent<RectTransform>();
        Vector3 p = go.transform.position, c = canvas.position, s = canvas.localScale;
        return Math.Abs(p.x - c.x) > canvas.sizeDelta.x * s.x / 2f || Math.Abs(p.y - c.y) > canvas.sizeDelta.y * s.y / 2f;
    }

    static bool Clickable(Button b)
    {
        // A button counts only when it and its object are live and no CanvasGroup above it blocks
        // raycasts. This is how panels under a hidden group drop out of reach.
        return b != null && b.enabled && b.interactable && b.gameObject.activeInHierarchy && !Blocked(b.gameObject);
    }

    static void Click(GameObject go)
    {
        // A usable Button on the object or a parent wins. Otherwise the PointerUp entries of the
        // nearest EventTrigger are fired, which is how toggle labels built with a trigger are
        // clicked.
        Button button = go.GetComponentInParent<Button>();
        if (Clickable(button))
        {
            button.onClick.Invoke();
            return;
        }
        EventTrigger trigger = go.GetComponentInParent<EventTrigger>();
        if (trigger == null || Blocked(trigger.gameObject))
            throw new ArgumentException(go.name + " can't be clicked now");
        // The entries are copied first, so a callback that edits the trigger list does not disturb
        // the loop.
        foreach (EventTrigger.Entry entry in trigger.triggers.Where(e => e.eventID == EventTriggerType.PointerUp).ToList())
            entry.callback.Invoke(new BaseEventData());
    }

    static Transform Hand()
    {
        // Only the Game scene with a set-up GameManager has hands; the one in play is picked by
        // playerID.
        if (SceneManager.GetActiveScene().name != "Game" || GameManager.instance == null || GameManager.instance.playerList == null)
            throw new ArgumentException("no hand in play");
        return GameManager.instance.playerList[GameManager.instance.playerID].hand;
    }

    static List<Transform> Cards(Transform hand)
    {
        var cards = new List<Transform>();
        for (int i = 0; i < hand.childCount; i++)
            if (hand.GetChild(i).gameObject.activeInHierarchy)
                cards.Add(hand.GetChild(i));
        // Sorting by world x makes card numbers follow the on-screen order rather than the child
        // order.
        return cards.OrderBy(c => c.position.x).ToList();
    }

    /// <summary>Card N of the hand in play, counted from 1 left to right.</summary>
    static Transform Card(string number)
    {
        List<Transform> cards = Cards(Hand());
        int n;
        if (!int.TryParse(number, out n) || n < 1 || n > cards.Count)
            throw new ArgumentException("no card " + number + " in the hand");
        // The number is 1-based, so card 1 is cards[0].
        return cards[n - 1];
    }

    /// <summary>A point of the object's collider that no other collider covers, else its centre.</summary>
    static Vector3 PointOn(Transform target)
    {
        BoxCollider2D box = target.GetComponent<BoxCollider2D>();
        Vector3 p = target.position;
        if (box == null)
            return p;
        // Scans a 19 by 10 grid inside the scaled collider, left to right and top row first. It
        // returns the first point where a zero-length raycast reports this very box, so a card
        // partly covered by its neighbour is pressed on its visible part. With no such point, the
        // centre is used.
        float w = box.size.x * target.lossyScale.x, h = box.size.y * target.lossyScale.y;
        for (int i = 1; i < 20; i++)
            for (int j = 10; j > 0; j--)
            {
                var point = new Vector3(p.x - w / 2f + w * i / 20f, p.y - h / 2f + h * j / 11f, 0f);
                if (Physics2D.Raycast(point, Vector2.zero).collider == box)
                    return point;
            }
        return p;
    }

    static Vector3 EmptyPoint()
    {
        // A fixed world point near the top-left corner of the Game canvas, just inside its roughly
        // ±17.8 by ±10 extent.
        return new Vector3(-17.5f, 9.8f, 0f);
    }

    /// <summary>Presses at start, moves to end over the given frames while held, and releases there.</summary>
    static void Press(Vector3 start, Vector3? end, int frames)
    {
        // A tap passes no end, so the release happens where the press began.
        Vector3 to = end ?? start;
        Input.SetPointer(start, true, true, false);
        EngineLoop.Frame();
        for (int i = 1; i < frames; i++)
        {
            // Moves reach the end before the loop finishes and hold there. With 12 frames, i runs
            // 1..11 at fractions i/9, so frames 9 to 11 sit on the target before the release. A
            // one-frame press skips this loop.
            Input.SetPointer(Vector3.Lerp(start, to, Math.Min(1f, i / (frames - 3f))), false, true, false);
            EngineLoop.Frame();
        }
        Input.SetPointer(to, false, false, true);
        EngineLoop.Frame();
        // After the release frame all flags are cleared without running a frame, so the next
        // command starts from an idle pointer.
        Input.SetPointer(to, false, false, false);
    }

    /// <summary>The screen as text: the scene, the visible texts, the buttons and the cards.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        sb.AppendLine("== " + SceneManager.GetActiveScene().name + " ==");
        var buttons = new List<string>();
        // Only active objects that Hidden does not rule out are listed, in the order SceneObjects
        // yields them.
        foreach (GameObject go in EngineLoop.SceneObjects().Where(g => g.activeInHierarchy && !Hidden(g)))
        {
            Text text = go.GetComponent<Text>();
            bool clickable = Clickable(go.GetComponent<Button>());
            // Objects with visible text are printed with that text, newlines shown as /, and
            // marked when clickable. Textless clickable objects and unblocked triggers go to the
            // buttons line instead.
            if (text != null && text.enabled && text.text.Length > 0)
                sb.AppendLine("  " + go.name + ": " + text.text.Replace("\n", " / ") + (clickable ? "  [button]" : ""));
            else if (clickable || (go.GetComponent<EventTrigger>() != null && !Blocked(go)))
                buttons.Add(go.name);
            Slider slider = go.GetComponent<Slider>();
            InputField field = go.GetComponent<InputField>();
            if (slider != null && !Blocked(go))
                sb.AppendLine("  " + go.name + " = " + slider.value);
            if (field != null && !Blocked(go))
                sb.AppendLine("  " + go.name + " = \"" + field.text + "\"");
        }
        if (buttons.Count > 0)
            sb.AppendLine("  buttons: " + string.Join(", ", buttons));
        if (SceneManager.GetActiveScene().name == "Game" && GameManager.instance != null && GameManager.instance.playerList != null)
        {
            GameManager gm = GameManager.instance;
            for (int i = 0; i < gm.playerList.Length; i++)
            {
                // Selected cards get a * before their sprite name, e.g. *10H.
                IEnumerable<string> cards = Cards(gm.playerList[i].hand).Select(c => (gm.selectedCard.Contains(c.GetComponent<Card>()) ? "*" : "") + SpriteName(c.GetComponent<Image>()));
                sb.AppendLine("  hand " + i + (i == gm.playerID ? " (in play)" : "") + ": " + string.Join(" ", cards));
            }
            sb.AppendLine("  discard pile: " + SpriteName(UIManager.instance.discardCard));
            // Empty melds are skipped, so the printed meld numbers are indexes into all slots, not
            // a running count.
            for (int i = 0; i < gm.meld.Length; i++)
                if (gm.meld[i].cardList.Count > 0)
                    sb.AppendLine("  meld " + i + ": " + string.Join(" ", gm.meld[i].cardList.Select(c => SpriteName(c.GetComponent<Image>()))));
        }
        return sb.ToString();
    }

    static string SpriteName(Image image)
    {
        return image == null || image.sprite == null ? "-" : image.sprite.name;
    }
}
