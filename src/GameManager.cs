/*
 * Runs one table of a card game with melds, jokers, a draw deck and a discard pile: it builds the
 * deck, deals every hand, and carries each turn through drawing, grabbing, reordering and
 * selecting cards, laying or extending melds, discarding, undoing and passing play to the next
 * seat. Start fixes device-dependent positions and launches the Setup coroutine, which calls
 * SortDeck, deals through DrawCard and SetCard, and turns the top deck card onto the discard pile.
 * Update turns mouse input into drags, taps and drops that go to DoDiscard, to TestMeld then
 * DoMeld, or to ReturnCard. TestMeld and the two joker checkers may rewrite a joker's value, suit
 * and ids before DoMeld sorts and lays out the meld, and AddStep records meld and discard-draw
 * actions that Undo reverses until EndTurn clears them. All methods share the current seat in
 * playerID together with selectedCard, grabbedCard, stepList and the per-seat arrays.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start writes this object into the static instance, which TemporaryHide, GetDiscardSprite and
/// other classes read, so the GameManager that started last is the one reached through instance.
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Horizontal span, in canvas units, over which a hand is spread: with n cards the gap is
	/// cardFullSpace / (n - 1), so 14 cards sit 650 / 13 = 50 apart.
	/// </summary>
	private float cardFullSpace = 650f;

	/// <summary>
	/// Upper bound on the gap between hand cards; when the computed gap exceeds it, the gap is
	/// clamped and the surplus moves the first card right.
	/// </summary>
	private float cardMaxDistance = 160f;

	/// <summary>
	/// Its world x is where DoDiscard sends a discarded card before DiscardAction destroys it.
	/// </summary>
	public GameObject discardPileGo;

	private int cardMax = 15;

	/// <summary>
	/// Subtracted from touch points after world-to-canvas scaling in Update, and added to a card's
	/// x when placing the selection hint.
	/// </summary>
	private Vector2 cardOffset = new Vector2(108f, 153.5f);

	/// <summary>
	/// Anchored position of the first slot of the local hand; Start replaces its y with startPos,
	/// and every layout routine adds its x to the slot offset.
	/// </summary>
	private Vector2 cardStartPos = new Vector2(-250f, -600f);

	public Text txt_scoreOfTurn;

	/// <summary>
	/// Offset between meld slots on the table: x per column and y per row, with three columns per
	/// row, so slot i sits at column i % 3 and row i / 3.
	/// </summary>
	private Vector2 meldPosInc = new Vector2(350f, -245f);

	/// <summary>
	/// Anchored position of the first card in meld slot 0.
	/// </summary>
	private Vector2 meldStartPos = new Vector2(-430f, -70f);

	/// <summary>
	/// Read in Setup to give solo seats their default direction names.
	/// </summary>
	public Language language;

	public static GameManager instance;

	/// <summary>
	/// Seconds a press must last before it counts as a drag; a shorter press released over a card
	/// toggles its selection instead.
	/// </summary>
	private float touchValue = 0.1f;

	/// <summary>
	/// Round counter shown in the UI; EndTurn adds one each time play comes back to
	/// Data.instance.playerToStart, and Undo compares it with playersPlayedSequence to forget a run
	/// made this round.
	/// </summary>
	public int turnAmount = 1;

	/// <summary>
	/// Length of every card tween and of the delays in _waitForShuffle, AddCardCollider,
	/// DiscardAction and TemporaryHide, so changing it retimes them together.
	/// </summary>
	private float tweenDuration = 0.5f;

	/// <summary>
	/// True between turns; while set, Update ignores everything but a click, which calls
	/// resumePlayForPlayer to show the hand and clear the flag. EndTurn sets it again.
	/// </summary>
	public bool wait = true;

	/// <summary>
	/// Gates the shuffle button only; DoMeld and Undo clear it and _waitForShuffle restores it one
	/// tween later. DoDiscard also reads it to decide whether to snap raised hand cards back with
	/// RearrangeCards.
	/// </summary>
	public bool canShuffle = true;

	/// <summary>
	/// Resting y of cards in the local hand; RearrangeCards and arrangeCardsInHandWhenNoneAreMoving
	/// compare a card's y, truncated to int, against it to decide whether the card is raised or
	/// still moving.
	/// </summary>
	private int startPos = -600;

	/// <summary>
	/// Y a tapped card rises to when selected on devices other than iPad (-540 after Start); iPad
	/// uses -650 directly in Update.
	/// </summary>
	private int endPosYTemp = -500;

	private Vector3 x = Vector3.zero;

	/// <summary>
	/// Cards dealt to each seat, read from the cardsPerPlayer preference (default 14) in SortDeck;
	/// SetCard also uses it for the gap between cards during the deal.
	/// </summary>
	public int cardStartAmount;

	/// <summary>
	/// Prefab cloned by SetCard for every newly dealt or drawn card.
	/// </summary>
	public GameObject card;

	/// <summary>
	/// Sprite sets indexed by suit position (id / 13); each holds face sprites by value position, a
	/// back sprite and two joker sprites.
	/// </summary>
	public CardGraphic[] graphicList;

	/// <summary>
	/// Meld slots on the table; slot i has a scene object named "Melding Area i", whose collider
	/// DoMeld enables once the slot holds cards and whose name Update parses to find the slot.
	/// </summary>
	public Meld[] meld;

	/// <summary>
	/// One entry per seat, rebuilt in Setup; card holds the seat's hand in layout order.
	/// </summary>
	public Player[] playerList;

	/// <summary>
	/// Per-seat hand animation; its transform's children are the hand card objects, and ReturnCard,
	/// RearrangeCards and arrangeCardsInHandWhenNoneAreMoving index them in step with the seat's
	/// card list.
	/// </summary>
	public DOTweenAnimation[] playerHandAnim;

	[HideInInspector]
	public bool blockInput;

	private Button buttonDeck;

	private Button buttonDiscard;

	/// <summary>
	/// Whether the current seat has drawn this turn. Update lets cards be grabbed only when it is
	/// set, DrawCard and DrawCardDiscardPile refuse a second draw while it is set, and
	/// DiscardAction clears it.
	/// </summary>
	private bool cardDrawedThisTurn;

	private Transform cardHolder;

	/// <summary>
	/// Anchored start of the hand for seats 0 to 3 in solo play, indexed by playerID; seat 0 shares
	/// the local hand's y.
	/// </summary>
	private Vector2[] cardStartPosAI;

	/// <summary>
	/// Card ids of the draw pile, the last element being the top card. Ids 0 to 51 are the standard
	/// cards of each deck and ids from 53 up are jokers; with several decks ids repeat.
	/// </summary>
	public List<int> deckOrder;

	/// <summary>
	/// Card DoDiscard sent toward the pile; DiscardAction removes it from the hand and destroys it.
	/// </summary>
	private RectTransform discardedCard;

	/// <summary>
	/// Ids on the discard pile, last element on top and shown through UIManager.SetDiscardCard.
	/// </summary>
	public List<int> discardPile;

	/// <summary>
	/// "Deck" or "Discard", set by the most recent draw; SetCard picks the animation start y from
	/// it, TemporaryHide keeps a discard-drawn card face up, and a "Discard" value lets SetCard
	/// record an undo step.
	/// </summary>
	private string drawOrigin;

	[HideInInspector]
	public RectTransform grabbedCard;

	/// <summary>
	/// Set by Undo while it restores cards; SetCard then reuses grabbedCard instead of cloning the
	/// prefab, layouts force cards to the resting y, and DiscardAction re-enables the piles instead
	/// of ending the turn.
	/// </summary>
	private bool hasUndo;

	[HideInInspector]
	public bool isBuildingMeld;

	/// <summary>
	/// Index of the meld slot being tested or extended, parsed from the drop target's name in
	/// Update or set to the first empty slot by CheckForJokerCombitationsFromSelection.
	/// </summary>
	public int meldCurrentID;

	[HideInInspector]
	public string meldDropArea;

	[HideInInspector]
	public string meldTestType;

	/// <summary>
	/// Card position minus touch position at grab time, added back while dragging so the card keeps
	/// its place under the finger.
	/// </summary>
	private Vector2 offset;

	[HideInInspector]
	public int playerID;

	[HideInInspector]
	public List<Card> selectedCard;

	/// <summary>
	/// Anchored x of the slot the grabbed card came from, updated each time a drag swaps it past a
	/// neighbour; taps use it as the card's home x.
	/// </summary>
	private float selectedCardStartX;

	/// <summary>
	/// Toggled on each shuffle button press: true sorts the hand by id, grouping by suit, false by
	/// idAlt, grouping by value.
	/// </summary>
	private bool shuffleToColor;

	/// <summary>
	/// Undo history for the current turn, cleared in EndTurn.
	/// </summary>
	public List<Step> stepList;

	/// <summary>
	/// Seconds since the last press, counted by the TouchDuration coroutine.
	/// </summary>
	private float touchDuration;

	/// <summary>
	/// Scroll view laid over the table whose content Start keeps aligned with tableScrollRect.
	/// </summary>
	public ScrollRect meldingTableScrollRect;

	/// <summary>
	/// Scroll view holding the laid-out melds; DoMeld grows its content height as rows are added.
	/// </summary>
	public ScrollRect tableScrollRect;

	/// <summary>
	/// Per seat: 0 until the seat plays a run, then a non-zero marker, either 1 or the turnAmount
	/// written by DoMeld when it was still 0. With the sequenceRequired preference on, melds and
	/// extensions are blocked while it is 0.
	/// </summary>
	public int[] playersPlayedSequence;

	/// <summary>
	/// Per seat, the stepList length after a run was laid from the selection with sequenceRequired
	/// on. SortDeck sizes it to four whatever the player count.
	/// </summary>
	public int[] undoNoForSequence;

	/// <summary>
	/// Score of cards laid this turn, shown against pointsToMeld (default 51); EndTurn compares it
	/// with that threshold and then resets it, and Undo subtracts undone cards.
	/// </summary>
	public int totalValueOfTheMeld;

	/// <summary>
	/// Per seat, 1 once the seat ended a turn with totalValueOfTheMeld at or above pointsToMeld;
	/// until then extensions, and discards after a short meld, are refused.
	/// </summary>
	public int[] playerWhoSucceededTheFistMeld;

	/// <summary>
	/// Set when the turn's draw came from the discard pile; with the meldFromDiscard preference,
	/// DoDiscard then refuses any other card while that one is still in the hand.
	/// </summary>
	public bool drawnFromTheDiscardPile;

	/// <summary>
	/// Object of the card drawn from the discard pile, recorded by SetCard.
	/// </summary>
	public GameObject cardDrawnFromTheDiscardPile;

	/// <summary>
	/// Per seat, incremented at the end of every DoMeld call that lays cards.
	/// </summary>
	public int[] turnsUsedToMeldCards;

	/// <summary>
	/// Last whole second of Time.time counted by Update's play-time tally.
	/// </summary>
	private int lastTime;

	private CanvasScaler canvasScaler;

	public Card sTempCard;

	/// <summary>
	/// Chooses the resting hand y for the device, sets instance, fills the solo seat positions,
	/// slides the score panel into place and starts Setup. A deviceModel containing "iPad" gives
	/// startPos -750 with endPosYTemp left at -500; any other device gives startPos -640 and
	/// endPosYTemp -540.
	/// </summary>
	private void Start()
	{
		// The two tests are complementary, so exactly one of them runs.
		if (!SystemInfo.deviceModel.Contains("iPad"))
		{
			startPos = -640;
			cardStartPos = new Vector2(cardStartPos.x, startPos);
			endPosYTemp = -540;
		}
		if (SystemInfo.deviceModel.Contains("iPad"))
		{
			startPos = -750;
			cardStartPos = new Vector2(cardStartPos.x, startPos);
		}
		instance = this;
		// Seats 0 to 3 in solo; seat 0 uses startPos so the human hand lines up with the local
		// hand layout.
		cardStartPosAI = new Vector2[4];
		cardStartPosAI[0] = new Vector2(-250f, startPos);
		cardStartPosAI[1] = new Vector2(-250f, 550f);
		cardStartPosAI[2] = new Vector2(1000f, 550f);
		cardStartPosAI[3] = new Vector2(1000f, -800f);
		// A pointsToMeld of zero or less means no opening threshold, so the panel goes to x -125,
		// the same spot EndTurn uses for a seat that has already opened.
		if (PlayerPrefs.GetInt("pointsToMeld", 51) <= 0)
		{
			Vector3 endValue = new Vector3(-125f, 60f, 0f);
			txt_scoreOfTurn.transform.parent.GetComponent<RectTransform>().DOAnchorPos3D(endValue, tweenDuration);
		}
		else
		{
			Vector3 endValue2 = new Vector3(0f, 60f, 0f);
			txt_scoreOfTurn.transform.parent.GetComponent<RectTransform>().DOAnchorPos3D(endValue2, tweenDuration);
		}
		// Started by name, like the other coroutines here, so the same string can stop it.
		StartCoroutine("Setup");
		// Copies the table content's position to the melding overlay on every scroll, so meld drop
		// areas stay over the visible melds.
		tableScrollRect.onValueChanged.AddListener(delegate(Vector2 a)
		{
			meldingTableScrollRect.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = tableScrollRect.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition;
		});
	}

	/// <summary>
	/// Lets the shuffle button work again one tween after a meld or undo, so the hand is not
	/// re-sorted mid-animation.
	/// </summary>
	private IEnumerator _waitForShuffle()
	{
		yield return new WaitForSeconds(tweenDuration);
		canShuffle = true;
	}

	/// <summary>
	/// Waits one frame, then finds the pile buttons and card holder by name, builds the deck, names
	/// and deals every seat, flips the first discard and hands the first turn to
	/// Data.instance.playerToStart.
	/// </summary>
	private IEnumerator Setup()
	{
		yield return null;
		buttonDeck = GameObject.Find("Deck Pile").GetComponent<Button>();
		buttonDeck.enabled = true;
		buttonDiscard = GameObject.Find("Discard Pile").GetComponent<Button>();
		buttonDiscard.enabled = true;
		cardHolder = GameObject.Find("Card Holder").transform;
		selectedCard = new List<Card>();
		stepList = new List<Step>();
		// SortDeck must run before dealing: it loads cardStartAmount, builds deckOrder and sizes
		// the per-seat arrays that later code indexes.
		SortDeck();
		int numCardsInHand = cardStartAmount;
		playerList = new Player[Data.instance.numPlayers];
		// Solo seats get direction names from Language as defaults; a saved playerName preference
		// for the seat overrides them.
		if (Data.instance.isSolo)
		{
			for (int i = 0; i < playerList.Length; i++)
			{
				string text = string.Empty;
				language = GameObject.Find("Data").GetComponent<Language>();
				if (i == 0)
				{
					text = language.getChangedText("south");
				}
				if (i == 1)
				{
					text = language.getChangedText("north");
				}
				if (i == 2)
				{
					text = language.getChangedText("northeast");
				}
				if (i == 3)
				{
					text = language.getChangedText("east");
				}
				Data.instance.playerNames[i] = PlayerPrefs.GetString("playerName" + i, text);
			}
		}
		// playerID is pointed at each seat in turn because DrawCard and SetCard deal to playerID;
		// these draws pass no tween, so they append cards, place them at once and do not count as
		// the turn's draw.
		for (int j = 0; j < playerList.Length; j++)
		{
			playerID = j;
			playerList[j] = new Player();
			playerList[j].name = Data.instance.playerNames[j];
			playerList[j].card = new List<Card>();
			playerList[j].hand = GameObject.Find("Player Hand " + j).GetComponent<Transform>();
			for (int k = 0; k < numCardsInHand; k++)
			{
				DrawCard();
			}
			// Solo AI hands are moved to the world origin.
			if (Data.instance.isSolo && j > 0)
			{
				playerList[j].hand.position = Vector3.zero;
			}
			// ShuffleCards(false) re-lays the seat's hand with its final count and refreshes its
			// header.
			ShuffleCards(false);
		}
		playerID = Data.instance.playerToStart;
		discardPile = new List<int>();
		// The top deck id starts the discard pile; fromDeck makes Discard remove that id from
		// deckOrder.
		int cID = deckOrder[deckOrder.Count - 1];
		Discard(cID, true);
		UIManager.instance.SetPlayerAllText(playerID);
		UIManager.instance.SetTurn(playerID);
		UIManager.instance.SetTurnAmount(1);
		// In solo play an AI starting seat waits one second before AI.ai.Behaviour plays its turn.
		if (Data.instance.isSolo && playerID != 0)
		{
			yield return new WaitForSeconds(1f);
			AI.ai.Behaviour();
		}
		Advertisment.instance._showAdmobInterstitial();
	}

	/// <summary>
	/// Each frame logs solo play time and refreshes the score text, then handles input for the
	/// local seat. A press on a hand card grabs it; holding past touchValue drags it and swaps it
	/// with neighbours; releasing either toggles selection after a short press or drops the card on
	/// whatever lies under the pointer.
	/// </summary>
	private void Update()
	{
		// Adds one to the totalAmountOfTimeInGame preference for this player count once per whole
		// second while a solo game is running.
		if (Data.instance.playingTheGame && Data.instance.isSolo && (int)Time.time > lastTime)
		{
			lastTime = (int)Time.time;
			PlayerPrefs.SetInt("totalAmountOfTimeInGame" + Data.instance.numPlayers + "Solo", PlayerPrefs.GetInt("totalAmountOfTimeInGame" + Data.instance.numPlayers + "Solo", 0) + 1);
		}
		txt_scoreOfTurn.text = totalValueOfTheMeld + "/" + PlayerPrefs.GetInt("pointsToMeld", 51);
		// Input gates in order: a running draw, an AI seat in solo, the between-turn wait where a
		// click resumes, and below that, no card drawn yet this turn.
		if (blockInput)
		{
			return;
		}
		if (Data.instance.isSolo && playerID != 0)
		{
			return;
		}
		if (wait)
		{
			if (Input.GetMouseButtonDown(0))
			{
				resumePlayForPlayer();
			}
			return;
		}
		if (cardDrawedThisTurn)
		{
			if (Input.GetMouseButtonDown(0))
			{
				Vector3 mousePosition = Input.mousePosition;
				// A raycast along Vector2.zero tests only the point under the pointer.
				Vector3 touchPoint = Camera.main.ScreenToWorldPoint(mousePosition);
				RaycastHit2D raycastHit2D = Physics2D.Raycast(touchPoint, Vector2.zero);
				// Melding area colliders can cover hand cards; the hit one is switched off for a
				// second raycast so the card beneath can be found, then switched back on.
				if (raycastHit2D.collider != null && raycastHit2D.transform.parent.name.Contains("Melding"))
				{
					Collider2D collider = raycastHit2D.collider;
					collider.enabled = false;
					raycastHit2D = Physics2D.Raycast(touchPoint, Vector2.zero);
					collider.enabled = true;
				}
				// Only a collider tagged Card whose parent is neither the table nor a melding
				// area, that is a hand card, can be grabbed, and only while nothing is held.
				if (raycastHit2D.collider != null && grabbedCard == null && !raycastHit2D.transform.parent.name.Equals("Melding TableScroll") && !raycastHit2D.transform.parent.name.Contains("Melding") && raycastHit2D.collider.CompareTag("Card") && !raycastHit2D.transform.parent.name.Contains("Table") && !raycastHit2D.transform.parent.name.Contains("Melding"))
				{
					grabbedCard = raycastHit2D.collider.GetComponent<RectTransform>();
					selectedCardStartX = grabbedCard.anchoredPosition.x;
					// World-to-canvas scale is 75 canvas units per world unit, 100 on iPad.
					// Example: a touch at world (2, -6) on a phone maps to (150 - 108, -450 -
					// 153.5) = (42, -603.5).
					int worldToCanvas = 75;
					if (SystemInfo.deviceModel.Contains("iPad"))
					{
						worldToCanvas = 100;
					}
					Vector2 touchOnCanvas = new Vector2(touchPoint.x * worldToCanvas - cardOffset.x, touchPoint.y * worldToCanvas - cardOffset.y);
					offset = grabbedCard.anchoredPosition - touchOnCanvas;
				}
				// Started on every press, even one that hits nothing, and stopped on release;
				// restarting resets the count to zero.
				StartCoroutine("TouchDuration");
			}
			// While held, the card follows the pointer only after touchValue seconds, so a quick
			// tap does not move it.
			if (Input.GetMouseButton(0) && grabbedCard != null)
			{
				UIManager.instance.ShowError(false, string.Empty);
				if (touchDuration > touchValue)
				{
					Vector3 mousePosition2 = Input.mousePosition;
					Vector3 dragPoint = Camera.main.ScreenToWorldPoint(mousePosition2);
					int worldToCanvas = 75;
					if (SystemInfo.deviceModel.Contains("iPad"))
					{
						worldToCanvas = 100;
					}
					Vector3 dragPos = new Vector3(dragPoint.x * worldToCanvas - cardOffset.x, dragPoint.y * worldToCanvas - cardOffset.y, 0f);
					dragPos.x += offset.x;
					dragPos.y += offset.y;
					grabbedCard.anchoredPosition = dragPos;
				}
				// Swaps to the right once the card is more than 25 units past its home x and past
				// the next sibling. Example with slots at x 0, 50, 100: dragging the first card to
				// 60 passes both 25 and 50, so the neighbour moves to 0 and the home x becomes 50.
				if (selectedCardStartX < grabbedCard.anchoredPosition.x - 25f)
				{
					int siblingIndex = grabbedCard.transform.GetSiblingIndex();
					if (siblingIndex < grabbedCard.parent.childCount - 1 && grabbedCard.anchoredPosition.x > grabbedCard.parent.GetChild(siblingIndex + 1).GetComponent<Card>().trans.anchoredPosition.x)
					{
						int id = grabbedCard.GetComponent<Card>().id;
						int id2 = grabbedCard.parent.GetChild(siblingIndex + 1).GetComponent<Card>().id;
						// The neighbour takes the grabbed card's home slot at the resting y.
						Vector3 slotPos = new Vector3(selectedCardStartX, startPos, grabbedCard.anchoredPosition3D.z);
						selectedCardStartX = grabbedCard.parent.GetChild(siblingIndex + 1).GetComponent<Card>().trans.anchoredPosition.x;
						grabbedCard.parent.GetChild(siblingIndex + 1).GetComponent<Card>().trans.anchoredPosition3D = slotPos;
						// After the grabbed card moves one sibling later, the child at
						// siblingIndex + 1 is the grabbed card itself, which keeps its drag
						// position with z one below the neighbour's.
						grabbedCard.transform.SetSiblingIndex(grabbedCard.transform.GetSiblingIndex() + 1);
						grabbedCard.parent.GetChild(siblingIndex + 1).GetComponent<Card>().trans.anchoredPosition3D = new Vector3(grabbedCard.anchoredPosition.x, grabbedCard.anchoredPosition.y, grabbedCard.parent.GetChild(siblingIndex).GetComponent<Card>().trans.anchoredPosition3D.z - 1f);
						// The hand list is swapped to match by finding the adjacent pair with
						// these two ids, keeping list order equal to on-screen order for
						// ReturnCard and later layouts.
						int count = playerList[playerID].card.Count;
						for (int i = 0; i < count - 1; i++)
						{
							if (id == playerList[playerID].card[i].id && id2 == playerList[playerID].card[i + 1].id)
							{
								Card value = playerList[playerID].card[i];
								playerList[playerID].card[i] = playerList[playerID].card[i + 1];
								playerList[playerID].card[i + 1] = value;
								break;
							}
						}
					}
				}
				else if (grabbedCard.anchoredPosition.x < selectedCardStartX - 25f)
				{
					int siblingIndex2 = grabbedCard.transform.GetSiblingIndex();
					if (siblingIndex2 > 0 && grabbedCard.anchoredPosition.x < grabbedCard.parent.GetChild(siblingIndex2 - 1).GetComponent<Card>().trans.anchoredPosition.x)
					{
						int id3 = grabbedCard.GetComponent<Card>().id;
						int id4 = grabbedCard.parent.GetChild(siblingIndex2 - 1).GetComponent<Card>().id;
						Vector3 slotPos = new Vector3(selectedCardStartX, startPos, grabbedCard.anchoredPosition3D.z);
						selectedCardStartX = grabbedCard.parent.GetChild(siblingIndex2 - 1).GetComponent<Card>().trans.anchoredPosition.x;
						grabbedCard.parent.GetChild(siblingIndex2 - 1).GetComponent<Card>().trans.anchoredPosition3D = slotPos;
						grabbedCard.transform.SetSiblingIndex(grabbedCard.transform.GetSiblingIndex() - 1);
						grabbedCard.parent.GetChild(siblingIndex2 - 1).GetComponent<Card>().trans.anchoredPosition3D = new Vector3(grabbedCard.anchoredPosition.x, grabbedCard.anchoredPosition.y, grabbedCard.parent.GetChild(siblingIndex2).GetComponent<Card>().trans.anchoredPosition3D.z + 1f);
						int count2 = playerList[playerID].card.Count;
						for (int j = 1; j < count2; j++)
						{
							if (id3 == playerList[playerID].card[j].id && id4 == playerList[playerID].card[j - 1].id)
							{
								Card value2 = playerList[playerID].card[j];
								playerList[playerID].card[j] = playerList[playerID].card[j - 1];
								playerList[playerID].card[j - 1] = value2;
								break;
							}
						}
					}
				}
			}
			// Stays true unless the card is discarded, so its collider is restored after every
			// other drop.
			bool enableCollider = true;
			if (Input.GetMouseButtonUp(0))
			{
				if (grabbedCard != null)
				{
					// A release before touchValue seconds is a tap that toggles selection: the
					// card rises to endPosYTemp (-650 on iPad) when added or drops back to the
					// hand y when removed.
					if (touchDuration < touchValue)
					{
						Card tappedCard = grabbedCard.GetComponent<Card>();
						bool isSelected = false;
						for (int k = 0; k < selectedCard.Count; k++)
						{
							if (tappedCard == selectedCard[k])
							{
								isSelected = true;
								break;
							}
						}
						if (!isSelected)
						{
							selectedCard.Add(tappedCard);
							Vector2 endValue = new Vector2(selectedCardStartX, endPosYTemp);
							if (SystemInfo.deviceModel.Contains("iPad"))
							{
								endValue = new Vector2(selectedCardStartX, -650f);
							}
							grabbedCard.DOAnchorPos(endValue, tweenDuration);
						}
						else
						{
							selectedCard.Remove(tappedCard);
							Vector2 endValue2 = new Vector2(selectedCardStartX, cardStartPos.y);
							grabbedCard.DOAnchorPos(endValue2, tweenDuration);
						}
						// Hint kind 1 sits over a single selected card; with three or more, kind 2
						// sits at their mean x plus cardOffset.x, so cards at x 0, 50, 100 give
						// (150 + 324) / 3 = 158; with none or two selected the hint hides.
						if (selectedCard.Count == 1)
						{
							float x = selectedCard[0].trans.anchoredPosition.x + cardOffset.x;
							UIManager.instance.ShowHint(true, 1, x);
						}
						else if (selectedCard.Count > 2)
						{
							float hintX = 0f;
							for (int l = 0; l < selectedCard.Count; l++)
							{
								hintX += selectedCard[l].trans.anchoredPosition.x;
							}
							hintX += cardOffset.x * selectedCard.Count;
							hintX /= selectedCard.Count;
							UIManager.instance.ShowHint(true, 2, hintX);
						}
						else
						{
							UIManager.instance.ShowHint(false, 1, 80f);
						}
					}
					else
					{
						// The dragged card's own collider is disabled so the drop raycast hits
						// what lies beneath it. It is not turned back on after a discard
						// (enableCollider false) because that card is about to be destroyed.
						grabbedCard.GetComponent<Collider2D>().enabled = false;
						// A raycast at the release point, with the held card's collider off, finds
						// the drop target.
						Vector3 mousePosition3 = Input.mousePosition;
						Vector3 dropPoint = Camera.main.ScreenToWorldPoint(mousePosition3);
						RaycastHit2D dropHit = Physics2D.Raycast(dropPoint, Vector2.zero);
						if (dropHit.collider != null)
						{
							// The tag is stored before branching; SortMelds later reads it to tell
							// table drops from meld drops.
							meldDropArea = dropHit.collider.tag;
							if (dropHit.collider.CompareTag("Discard"))
							{
								enableCollider = false;
								DoDiscard();
							}
							else if (dropHit.collider.CompareTag("Table"))
							{
								if (!isBuildingMeld)
								{
									ReturnCard();
								}
								else
								{
									selectedCard.Remove(grabbedCard.GetComponent<Card>());
									if(selectedCard.Count < 3)
									{
										UIManager.instance.ShowHint(false, 0, 80f);
									}
									ReturnCard();
								}
							}
							else if (dropHit.collider.CompareTag("Meld"))
							{
								// The slot index is the third space-separated word of the
								// collider's name, so "Melding Area 4" gives 4.
								meldCurrentID = int.Parse(dropHit.collider.name.Split(' ')[2]);
								if (TestMeld(true))
								{
									DoMeld(true);
								}
								else
								{
									if (!UIManager.instance.showingHint)
									{
										UIManager.instance.ShowError(true, "invalid");
									}
									ReturnCard();
								}
							}
							else if (dropHit.collider.CompareTag("Card"))
							{
								selectedCard.Remove(grabbedCard.GetComponent<Card>());
								if(selectedCard.Count < 3)
								{
									UIManager.instance.ShowHint(false, 0, 80f);
								}
								ReturnCard();
							}
						}
						else
						{
							selectedCard.Remove(grabbedCard.GetComponent<Card>());
							if(selectedCard.Count < 3)
							{
								UIManager.instance.ShowHint(false, 0, 80f);
							}
							ReturnCard();
						}
					}
					// ReturnCard and DoMeld already clear grabbedCard, so this only runs for paths
					// that leave it set, such as a discard, whose collider stays off.
					if (grabbedCard != null)
					{
						if (enableCollider)
						{
							grabbedCard.GetComponent<Collider2D>().enabled = true;
						}
						grabbedCard = null;
					}
				}
				StopCoroutine("TouchDuration");
			}
		}
	}

	/// <summary>
	/// Tweens the held card back to the slot of its index in the hand list, deselects it and
	/// releases the grab; with nothing held it does nothing. The index is the first position whose
	/// card id matches the id in the object's name and whose hand child is this very object; when
	/// none matches, slot 0 is used.
	/// </summary>
	private void ReturnCard()
	{
		if (grabbedCard == null)
		{
			return;
		}
		// SetCard names cards "Card <id> <idAlt>", so word 1 is the id.
		int cardId = int.Parse(grabbedCard.name.Split(' ')[1]);
		int handIndex = 0;
		int count = playerList[playerID].card.Count;
		for (int i = 0; i < count; i++)
		{
			if (cardId == playerList[playerID].card[i].id && grabbedCard.gameObject == playerHandAnim[playerID].transform.GetChild(i).gameObject)
			{
				handIndex = i;
				break;
			}
		}
		for (int j = 0; j < selectedCard.Count; j++)
		{
			if (grabbedCard ==selectedCard[j].trans)
			{
				selectedCard.Remove(selectedCard[j]);
				if (selectedCard.Count <= 0)
				{
					UIManager.instance.ShowHint(false, 1, 80f);
				}
				break;
			}
		}
		// Same spread rule as SetCard: a card goes back to the slot of its list index handIndex, so
		// reordering the list while dragging decides where it lands.
		float spacing = cardFullSpace / 2f + cardOffset.x;
		// Two-card hands use half the span plus half a card width; one card uses half the span
		// plus a full width. Example with 14 cards: 650 / 13 = 50, slot i at -250 + 50i. With 2
		// cards: 325 + 54 = 379, clamped to 160 with a 219 shift, so slot 1 lands at -250 + 219 +
		// 160 = 129.
		if (count > 2)
		{
			spacing = cardFullSpace / (count - 1);
		}
		else if (count > 1)
		{
			spacing = cardFullSpace / 2f + cardOffset.x / 2f;
		}
		float startShift = 0f;
		if (spacing > cardMaxDistance)
		{
			startShift = spacing - cardMaxDistance;
			spacing = cardMaxDistance;
		}
		float x = cardStartPos.x + startShift + spacing * handIndex;
		Vector3 endValue = new Vector3(x, cardStartPos.y, -handIndex);
		grabbedCard.DOAnchorPos3D(endValue, tweenDuration);
		// The collider is turned back on because Update switched it off for the drop raycast.
		grabbedCard.GetComponent<Collider2D>().enabled = true;
		grabbedCard = null;
	}

	/// <summary>
	/// Snaps every raised card of the local hand (seat 0 in solo) back to startPos at z -i with
	/// zero-length tweens, waiting a frame after each, then clears the grab and starts a fresh
	/// selection list. DoDiscard starts it when canShuffle is set, so tapped-up cards settle while
	/// the discard animates.
	/// </summary>
	private IEnumerator RearrangeCards()
	{
		SoundManager.instance._playSound("cardSlide");
		if (Data.instance.isSolo)
		{
			int i = 0;
			while (i < playerList[0].card.Count)
			{
				// The y is truncated toward zero before comparing, so a card at -640.4 counts as
				// resting at -640 while one at -639.6 does not.
				if (playerList[playerID].card.Count > i && (int)playerHandAnim[0].transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition3D.y != startPos)
				{
					RectTransform rect = playerList[0].card[i].trans;
					Vector3 endPos = new Vector3(rect.anchoredPosition.x, startPos, -i);
					rect.DOAnchorPos3D(endPos, 0f);
					yield return null;
				}
				i++;
			}
		}
		else
		{
			int i = 0;
			while (i < playerList[playerID].card.Count)
			{
				if (playerList[playerID].card.Count > i && (int)playerHandAnim[playerID].transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition3D.y != startPos)
				{
					RectTransform rect2 = playerList[playerID].card[i].trans;
					Vector3 endPos2 = new Vector3(rect2.anchoredPosition.x, startPos, -i);
					rect2.DOAnchorPos3D(endPos2, 0f);
					yield return null;
				}
				i++;
			}
		}
		grabbedCard = null;
		selectedCard = new List<Card>();
	}

	/// <summary>
	/// Polls, one frame per raised card, until every card of the local hand (seat 0 in solo) rests
	/// at startPos, then waits one more frame and lays the current seat's hand out instantly with
	/// the same spread as ShuffleCards, moving each card to the end of the sibling order so
	/// children follow list order.
	/// </summary>
	private IEnumerator arrangeCardsInHandWhenNoneAreMoving()
	{
		bool found = true;
		if (Data.instance.isSolo)
		{
			while (found)
			{
				found = false;
				int i = 0;
				while (i < playerList[0].card.Count)
				{
					if (playerList[0].card.Count > i)
					{
						if ((int)playerHandAnim[0].transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition3D.y != startPos)
						{
							found = true;
							yield return null;
						}
					}
					i++;
				}
			}
		}
		else
		{
			while (found)
			{
				found = false;
				int i = 0;
				while (i < playerList[playerID].card.Count)
				{
					if (playerList[playerID].card.Count > i)
					{
						if ((int)playerHandAnim[playerID].transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition3D.y != startPos)
						{
							found = true;
							yield return null;
						}
					}
					i++;
				}
			}
		}
		yield return null;
		int amount = playerList[playerID].card.Count;
		float incX = cardFullSpace / 2f + cardOffset.x;
		if (amount > 2)
		{
			incX = cardFullSpace / (amount - 1);
		}
		else if (amount > 1)
		{
			incX = cardFullSpace / 2f + cardOffset.x / 2f;
		}
		float startIncrement = 0f;
		if (incX > cardMaxDistance)
		{
			startIncrement = incX - cardMaxDistance;
			incX = cardMaxDistance;
		}
		float startX = cardStartPos.x;
		if (Data.instance.isSolo)
		{
			startX = cardStartPosAI[playerID].x;
		}
		for (int c = 0; c < amount; c++)
		{
			RectTransform rect = playerList[playerID].card[c].trans;
			rect.SetAsLastSibling();
			float posX = startX + startIncrement + incX * c;
			float posY = rect.anchoredPosition.y;
			// During an undo the y is forced to the hand's resting y; otherwise each card keeps
			// its current y.
			if (hasUndo)
			{
				posY = cardStartPos.y;
			}
			Vector3 endPos = new Vector3(posX, posY, -c);
			rect.DOAnchorPos3D(endPos, 0f);
		}
	}

	public bool TestMeld(bool fromDrag = false)
	{
		if (!Data.instance.playingTheGame)
		{
			return false;
		}
		int index = meldCurrentID;
		int cardsUsed = 0;
		bool isValid = false;
		bool replacesJoker = false;
		if (!fromDrag)
		{
			// Counts cards sharing the first card's value, the first card included. Two or more
			// means the selection is tested as a set, valid only if every card matches, so three
			// 7s give 3 == 3.
			int matchCount = 0;
			int firstValue = (int)selectedCard[0].value;
			for (int i = 0; i < selectedCard.Count; i++)
			{
				int cardValue = (int)selectedCard[i].value;
				if (firstValue == cardValue)
				{
					matchCount++;
				}
			}
			// With noJokersInTheFirstMeld on, a seat that has not opened yet cannot include a
			// joker.
			if (playerWhoSucceededTheFistMeld[playerID] == 0)
			{
				for (int j = 0; j < selectedCard.Count; j++)
				{
					if (selectedCard[j].value == Card.CardValue.Joker && PlayerPrefs.GetInt("noJokersInTheFirstMeld", 0) == 1)
					{
						UIManager.instance.ShowError(true, "noJoker");
						print("No jokers in the first meld");
						return false;
					}
				}
			}
			// Otherwise the selection is tested as a run. The suit loop stops at the first card
			// whose suit all cards share, so matchCount ends as the count for the last card
			// checked.
			cardsUsed = selectedCard.Count;
			if (matchCount >= 2)
			{
				isValid = (matchCount == selectedCard.Count);
				meldTestType = "Value";
			}
			else
			{
				matchCount = 0;
				int[] values = new int[selectedCard.Count];
				for (int k = 0; k < selectedCard.Count; k++)
				{
					matchCount = 0;
					int suit = (int)selectedCard[k].suit;
					for (int l = 0; l < selectedCard.Count; l++)
					{
						int otherSuit = (int)selectedCard[l].suit;
						if (suit == otherSuit)
						{
							matchCount++;
						}
					}
					if (matchCount >= selectedCard.Count)
					{
						break;
					}
				}
				// Example run: 4, 5, 6 of one suit pass the suit test with 3, sort to 4, 5, 6 and
				// reach matchCount 3 == Count.
				if (matchCount >= 3)
				{
					for (int m = 0; m < selectedCard.Count; m++)
					{
						values[m] = (int)selectedCard[m].value;
					}
					Array.Sort(values);
					// A run counts +1 steps between sorted values, so repeated values or gaps
					// leave matchCount below Count.
					matchCount = 1;
					for (int n = 0; n < selectedCard.Count - 1; n++)
					{
						if (values[n] + 1 == values[n + 1])
						{
							matchCount++;
						}
					}
					isValid = (matchCount == selectedCard.Count);
					playersPlayedSequence[playerID] = 1;
					meldTestType = "Suit";
					meld[index].meldType = meldTestType;
				}
			}
		}
		else
		{
			// Extension of an existing meld by the held card; cardsUsed is 1 for the cards-left
			// check below.
			index = meldCurrentID;
			int count = meld[meldCurrentID].cardList.Count;
			int lastValue = (int)meld[meldCurrentID].cardList[count - 1].value;
			int grabbedValue = (int)grabbedCard.GetComponent<Card>().value;
			cardsUsed = 1;
			// Before extending, a seat that has not opened must already have laid pointsToMeld
			// this turn, and with sequenceRequired on the seat must already have a run.
			if (playerWhoSucceededTheFistMeld[playerID] == 0 && totalValueOfTheMeld < PlayerPrefs.GetInt("pointsToMeld", 51))
			{
				UIManager.instance.ShowError(true, "meldAmount");
				if (fromDrag)
				{
					ReturnCard();
				}
				return false;
			}
			if (playersPlayedSequence[playerID] == 0 && PlayerPrefs.GetInt("sequenceRequired", 0) == 1)
			{
				UIManager.instance.ShowError(true, "sequence");
				if (fromDrag)
				{
					ReturnCard();
				}
				return false;
			}
			if (playerWhoSucceededTheFistMeld[playerID] == 0 && PlayerPrefs.GetInt("noJokersInTheFirstMeld", 0) == 1 && grabbedCard.GetComponent<Card>().value == Card.CardValue.Joker)
			{
				UIManager.instance.ShowError(true, "noJoker");
				print("No jokers in the first meld");
				return false;
			}
			// Same value as the meld's last card extends a set; same suit and one below the first
			// or one above the last extends a run. Example: on 5, 6, 7 of hearts, the 4 or the 8
			// of hearts fits.
			if (lastValue == grabbedValue)
			{
				isValid = true;
			}
			else
			{
				int lastSuit = (int)meld[meldCurrentID].cardList[count - 1].suit;
				int grabbedSuit = (int)grabbedCard.GetComponent<Card>().suit;
				if (lastSuit == grabbedSuit)
				{
					int belowFirst = (int)meld[meldCurrentID].cardList[0].value - 1;
					int aboveLast = (int)meld[meldCurrentID].cardList[count - 1].value + 1;
					if (grabbedValue == belowFirst)
					{
						isValid = true;
						playersPlayedSequence[playerID] = 1;
					}
					else if (grabbedValue == aboveLast)
					{
						isValid = true;
						playersPlayedSequence[playerID] = 1;
					}
				}
			}
			replacesJoker = false;
			for (int i = 0; i < meld[index].cardList.Count; i++)
			{
				if (replacesJoker || meld[index].cardList[i].valueJoker != Card.CardValue.Joker)
				{
					continue;
				}
				if (meld[index].cardList[0].value == meld[index].cardList[1].value)
				{
					bool fitsSet = true;
					foreach (Card card in meld[index].cardList)
					{
						if (card.value != grabbedCard.GetComponent<Card>().value && card.valueJoker != Card.CardValue.Joker)
						{
							fitsSet = false;
						}
						if (card.suit == grabbedCard.GetComponent<Card>().suit && card.valueJoker != Card.CardValue.Joker)
						{
							fitsSet = false;
						}
					}
					if (fitsSet)
					{
						replacesJoker = true;
					}
				}
				else if (meld[index].cardList[i].value == grabbedCard.GetComponent<Card>().value && meld[index].cardList[i].suit == grabbedCard.GetComponent<Card>().suit)
				{
					replacesJoker = true;
				}
			}
		}
		// A meld may not empty the hand, since one card must remain for the discard: selecting all
		// 4 cards of a 4-card hand leaves 0 and fails.
		int cardsLeft = playerList[playerID].card.Count - cardsUsed;
		if (cardsLeft <= 0)
		{
			print("this meld is invalid");
			isValid = false;
		}
		// Two selected cards of the same value and suit, possible with several decks, make the
		// selection invalid.
		if (!fromDrag)
		{
			for (int i = 0; i < selectedCard.Count; i++)
			{
				for (int j = i + 1; j < selectedCard.Count; j++)
				{
					if (selectedCard[i].value == selectedCard[j].value && selectedCard[i].suit == selectedCard[j].suit)
					{
						isValid = false;
					}
				}
			}
		}
		// The held card may not duplicate a meld card, and meld pairs that share a value the held
		// card lacks, or a suit it lacks, reject it; this keeps a set's value and a run's suit
		// consistent with the newcomer.
		if (fromDrag)
		{
			for (int i = 0; i < meld[meldCurrentID].cardList.Count; i++)
			{
				if (grabbedCard.GetComponent<Card>().value == meld[meldCurrentID].cardList[i].value && grabbedCard.GetComponent<Card>().suit == meld[meldCurrentID].cardList[i].suit)
				{
					isValid = false;
				}
			}
			for (int i = 0; i < meld[meldCurrentID].cardList.Count; i++)
			{
				for (int j = i + 1; j < meld[meldCurrentID].cardList.Count; j++)
				{
					if (meld[meldCurrentID].cardList[i].value == meld[meldCurrentID].cardList[j].value && meld[meldCurrentID].cardList[i].value != grabbedCard.GetComponent<Card>().value)
					{
						isValid = false;
					}
					if (meld[meldCurrentID].cardList[i].suit == meld[meldCurrentID].cardList[j].suit && meld[meldCurrentID].cardList[i].suit != grabbedCard.GetComponent<Card>().suit)
					{
						isValid = false;
					}
				}
			}
		}
		if (grabbedCard != null && grabbedCard.GetComponent<Card>().valueJoker == Card.CardValue.Joker)
		{
			isValid = false;
		}
		// A failed test gets a second chance through the joker checkers, which may change card
		// values on success.
		if (!isValid)
		{
			isValid = CheckForJokerCombitations(selectedCard, grabbedCard, fromDrag);
		}
		else
		{
			print("Card was added");
		}
		if (replacesJoker)
		{
			print("validated");
			isValid = true;
		}
		int jokerCount = 0;
		if (!fromDrag)
		{
			jokerCount = 0;
			for (int i = 0; i < selectedCard.Count; i++)
			{
				if (selectedCard[i].value == Card.CardValue.Joker)
				{
					jokerCount++;
				}
			}
		}
		if (fromDrag)
		{
			jokerCount = 0;
			for (int i = 0; i < meld[meldCurrentID].cardList.Count; i++)
			{
				if (meld[meldCurrentID].cardList[i].value == Card.CardValue.Joker)
				{
					jokerCount++;
				}
			}
			if (grabbedCard.GetComponent<Card>().value == Card.CardValue.Joker)
			{
				jokerCount++;
			}
		}
		if (jokerCount > 1 && PlayerPrefs.GetInt("oneJoker", 1) == 1)
		{
			isValid = false;
			UIManager.instance.ShowError(true, "oneJoker");
		}
		return isValid;
	}

	public void DoMeld(bool fromDrag = false)
	{
		if (!Data.instance.playingTheGame)
		{
			return;
		}
		// A hand of one card or none cannot meld, since the last card is needed for the discard.
		if (playerList[playerID].card.Count <= 1)
		{
			ReturnCard();
			return;
		}
		bool canMeld = true;
		// With sequenceRequired on and no run yet, the local seat 0 gets an error and its card
		// returned; any other seat stops if the meld is a set and may go on otherwise.
		if (PlayerPrefs.GetInt("sequenceRequired", 0) != 0 && playersPlayedSequence[playerID] == 0)
		{
			if (playerID == 0)
			{
				print("here we have a sequence");
				UIManager.instance.ShowError(true, "sequence");
				UIManager.instance.ShowHint(false, 0, 80f);
				ReturnCard();
				canShuffle = true;
				return;
			}
			if (meldTestType == "Value")
			{
				canShuffle = true;
				return;
			}
			UIManager.instance.ShowHint(false, 0, 80f);
		}
		if (!fromDrag)
		{
			// A selection meld cannot start while a dragged meld is still being built.
			if (isBuildingMeld)
			{
				return;
			}
			canShuffle = false;
			int meldIndex = 0;
			// Uses the first free meld slot; if all are complete, meldIndex stays 0
			// and overwrites slot 0.
			for (int i = 0; i < meld.Length; i++)
			{
				if (!meld[i].isComplete)
				{
					meldIndex = i;
					break;
				}
			}
			SoundManager.instance._playSound("cardSlide");
			// Enabling the slot's collider makes it a drop target for later extensions.
			GameObject.Find("Melding Area " + meldIndex).GetComponent<Collider2D>().enabled = true;
			meld[meldIndex].isComplete = true;
			meld[meldIndex].meldType = meldTestType;
			for (int j = 0; j < selectedCard.Count; j++)
			{
				meld[meldIndex].cardList.Add(selectedCard[j]);
			}
			int count = meld[meldIndex].cardList.Count;
			int[] ids = new int[count];
			List<Card> sorted = new List<Card>();
			// Sets sort by id (suit position * 13 + value position), which orders by suit; runs
			// sort by idAlt (value position * 4 + suit position), which orders by value. Example:
			// value 4 of suit 0 has id 4 and idAlt 16; value 5 of suit 1 has id 18 and idAlt 21.
			if (meldTestType == "Value")
			{
				for (int k = 0; k < count; k++)
				{
					ids[k] = meld[meldIndex].cardList[k].id;
				}
				Array.Sort(ids);
				for (int l = 0; l < count; l++)
				{
					int sortedId = ids[l];
					for (int m = 0; m < count; m++)
					{
						int id = meld[meldIndex].cardList[m].id;
						if (sortedId == id)
						{
							sorted.Add(meld[meldIndex].cardList[m]);
							break;
						}
					}
				}
				meld[meldIndex].cardList = sorted;
			}
			else
			{
				for (int n = 0; n < count; n++)
				{
					ids[n] = meld[meldIndex].cardList[n].idAlt;
				}
				Array.Sort(ids);
				for (int i = 0; i < count; i++)
				{
					int sortedId = ids[i];
					for (int j = 0; j < count; j++)
					{
						int idAlt = meld[meldIndex].cardList[j].idAlt;
						if (sortedId == idAlt)
						{
							sorted.Add(meld[meldIndex].cardList[j]);
							break;
						}
					}
				}
				meld[meldIndex].cardList = sorted;
				// A run laid here records turnAmount if no run was recorded for the seat yet.
				if (playersPlayedSequence[playerID] == 0)
				{
					playersPlayedSequence[playerID] = turnAmount;
				}
			}
			for (int i = 0; i < selectedCard.Count; i++)
			{
				for (int j = 0; j < playerList[playerID].card.Count; j++)
				{
					if (selectedCard[i] == playerList[playerID].card[j])
					{
						playerList[playerID].card.RemoveAt(j);
						break;
					}
				}
			}
			// Content height grows by 250 per row of three slots with a 500 minimum, so slot 7, in
			// row 2, gives 750.
			float tableHeight = (meldIndex / 3 + 1) * 250f;
			if (tableHeight < 500f)
			{
				tableHeight = 500f;
			}
			tableScrollRect.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(1050f, tableHeight);
			int column = meldIndex % 3;
			int row = meldIndex / 3;
			// Cards of a slot spread over 170 units, so three cards sit 85 apart. Example: slot 4
			// is column 1, row 1, so its cards start at x -430 + 350 = -80 and y -70 - 245 = -315.
			float meldWidth = 170f;
			float spacing = 0f;
			if (meld[meldIndex].cardList.Count > 1)
			{
				spacing = meldWidth / (meld[meldIndex].cardList.Count - 1);
			}
			float startShift = 0f;
			if (spacing > meldWidth)
			{
				startShift = spacing - meldWidth;
				spacing = meldWidth;
			}
			RectTransform table = GameObject.Find("Table").GetComponent<RectTransform>();
			for (int i = 0; i < selectedCard.Count; i++)
			{
				RectTransform trans = meld[meldIndex].cardList[i].trans;
				trans.SetParent(table);
				float x = meldStartPos.x + startShift + spacing * i + meldPosInc.x * column;
				float y = meldStartPos.y + meldPosInc.y * row;
				Vector3 endValue = new Vector3(x, y, -i);
				trans.DOAnchorPos3D(endValue, tweenDuration);
				trans.DOScale(0.75f, tweenDuration);
				trans.DOAnchorPos3D(endValue, tweenDuration);
				// Table cards lose their colliders so they cannot be grabbed again.
				trans.GetComponent<Collider2D>().enabled = false;
				totalValueOfTheMeld += selectedCard[i].score;
			}
			selectedCard.Clear();
			meld[meldIndex].isComplete = true;
			// ShuffleCards(false) closes the gaps left in the hand.
			ShuffleCards(false);
			List<Card> stepCards = new List<Card>();
			// The step gets its own copy of the sorted list, which is now the meld's list, so
			// later changes to the meld do not alter the step.
			stepCards.AddRange(sorted);
			AddStep(stepCards, meldIndex, "Meld");
			// With sequenceRequired on, the step count after a selection run is kept per seat.
			if (!fromDrag && meldTestType != "Value" && PlayerPrefs.GetInt("sequenceRequired", 0) == 1)
			{
				undoNoForSequence[playerID] = stepList.Count;
			}
			// Scrolls the table back to its start.
			tableScrollRect.normalizedPosition = new Vector2(0f, 0f);
			StartCoroutine("_waitForShuffle");
			UIManager.instance.ShowHint(false, 0, 80f);
		}
		else
		{
			// Extending requires an opened seat or pointsToMeld already laid this turn.
			if (playerWhoSucceededTheFistMeld[playerID] == 0 && totalValueOfTheMeld < PlayerPrefs.GetInt("pointsToMeld", 51))
			{
				UIManager.instance.ShowError(true, "meldAmount");
				if (fromDrag)
				{
					ReturnCard();
				}
				return;
			}
			canShuffle = false;
			int meldIndex = meldCurrentID;
			// Dropping on an empty slot starts building a meld there card by card.
			if (meld[meldIndex].cardList.Count == 0)
			{
				isBuildingMeld = true;
			}
			if (grabbedCard != null && grabbedCard.GetComponent<Card>().valueJoker == Card.CardValue.Joker)
			{
				int jokerCount = 0;
				for (int i = 0; i < meld[meldIndex].cardList.Count; i++)
				{
					if (meld[meldIndex].cardList[i].valueJoker == Card.CardValue.Joker)
					{
						jokerCount++;
					}
				}
				if (jokerCount >= 1 && PlayerPrefs.GetInt("oneJoker", 1) == 1)
				{
					UIManager.instance.ShowError(true, "oneJoker");
					ReturnCard();
					canShuffle = true;
					canMeld = false;
					return;
				}
			}
			SoundManager.instance._playSound("cardSlide");
			Card swappedJoker = null;
			Vector3 posOfJoker = Vector3.zero;
			int jokerSibling = -1;
			bool jokerSwapped = false;
			int handX = 0;
			int handY = 0;
			if (canMeld)
			{
				for (int i = 0; i < meld[meldIndex].cardList.Count; i++)
				{
					if (!jokerSwapped && meld[meldIndex].cardList[i].valueJoker == Card.CardValue.Joker && grabbedCard != null && meld[meldIndex].cardList[i].value == grabbedCard.GetComponent<Card>().value && meld[meldIndex].cardList[i].suit == grabbedCard.GetComponent<Card>().suit && grabbedCard.GetComponent<Card>().valueJoker != Card.CardValue.Joker)
					{
						print("pro: " + grabbedCard.GetComponent<Card>().value + grabbedCard.GetComponent<Card>().suit);
						playerList[playerID].card.Add(meld[meldIndex].cardList[i]);
						RectTransform jokerTrans = meld[meldIndex].cardList[i].trans;
						posOfJoker = jokerTrans.anchoredPosition;
						jokerSibling = jokerTrans.transform.GetSiblingIndex();
						jokerTrans.SetParent(playerHandAnim[playerID].transform);
						jokerTrans.SetAsLastSibling();
						jokerTrans.DOScale(1f, 0f);
						// Solo seats 0 to 3 have fixed hand anchors; other modes use the local
						// hand's.
						if (Data.instance.isSolo)
						{
							if (playerID == 0)
							{
								handX = 0;
								handY = startPos;
							}
							if (playerID == 1)
							{
								handX = 0;
								handY = 550;
							}
							if (playerID == 2)
							{
								handX = 1100;
								handY = 550;
							}
							if (playerID == 3)
							{
								handX = 1110;
								handY = -800;
							}
						}
						else
						{
							handX = 0;
							handY = startPos;
						}
						jokerTrans.anchoredPosition = new Vector3(handX, handY, 0f);
						jokerTrans.DOAnchorPos3D(new Vector3(handX, handY, 0f), 0f, true);
						jokerTrans.GetComponent<Collider2D>().enabled = true;
						swappedJoker = meld[meldIndex].cardList[i];
						meld[meldIndex].cardList.Remove(meld[meldIndex].cardList[i]);
						jokerSwapped = true;
					}
				}
				// The held card joins the meld whether or not a joker was swapped out.
				meld[meldIndex].cardList.Add(grabbedCard.GetComponent<Card>());
			}
			int count = meld[meldIndex].cardList.Count;
			int[] ids = new int[count];
			List<Card> sorted = new List<Card>();
			// Same sort rule as for selection melds, applied when the meld has two or more cards.
			if (count > 1)
			{
				if (meldTestType == "Value")
				{
					for (int i = 0; i < count; i++)
					{
						ids[i] = meld[meldIndex].cardList[i].id;
					}
					Array.Sort(ids);
					for (int j = 0; j < count; j++)
					{
						int sortedId = ids[j];
						for (int k = 0; k < count; k++)
						{
							int id = meld[meldIndex].cardList[k].id;
							if (sortedId == id)
							{
								sorted.Add(meld[meldIndex].cardList[k]);
								break;
							}
						}
					}
					meld[meldIndex].cardList = sorted;
				}
				else
				{
					for (int i = 0; i < count; i++)
					{
						ids[i] = meld[meldIndex].cardList[i].idAlt;
					}
					Array.Sort(ids);
					for (int j = 0; j < count; j++)
					{
						int sortedId = ids[j];
						for (int k = 0; k < count; k++)
						{
							int idAlt = meld[meldIndex].cardList[k].idAlt;
							if (sortedId == idAlt)
							{
								sorted.Add(meld[meldIndex].cardList[k]);
								break;
							}
						}
					}
					meld[meldIndex].cardList = sorted;
				}
			}
			Card placedCard = grabbedCard.GetComponent<Card>();
			for (int i = 0; i < playerList[playerID].card.Count; i++)
			{
				if (placedCard == playerList[playerID].card[i])
				{
					playerList[playerID].card.RemoveAt(i);
					break;
				}
			}
			// Run slots drop null entries, and every slot drops repeated references to the same
			// card object, restarting the scan after each removal until none remain.
			foreach (Meld suitMeld in meld)
			{
				if (!(suitMeld.meldType == "Suit"))
				{
					continue;
				}
				for (int i = 0; i < suitMeld.cardList.Count; i++)
				{
					if (suitMeld.cardList[i] == null)
					{
						suitMeld.cardList.RemoveAt(i);
					}
				}
			}
			foreach (Meld meld2 in meld)
			{
				bool removed = false;
				do
				{
					removed = false;
					for (int i = 0; i < meld2.cardList.Count - 1; i++)
					{
						for (int j = i + 1; j < meld2.cardList.Count; j++)
						{
							if (meld2.cardList[i].GetInstanceID() == meld2.cardList[j].GetInstanceID())
							{
								meld2.cardList.RemoveAt(j);
								removed = true;
								break;
							}
						}
						if (removed)
						{
							break;
						}
					}
				}
				while (removed);
			}
			// Same grid placement as for selection melds.
			int column = meldIndex % 3;
			int row = meldIndex / 3;
			float meldWidth = 170f;
			float spacing = 0f;
			if (meld[meldIndex].cardList.Count > 1)
			{
				spacing = meldWidth / (meld[meldIndex].cardList.Count - 1);
			}
			float startShift = 0f;
			if (spacing > meldWidth)
			{
				startShift = spacing - meldWidth;
				spacing = meldWidth;
			}
			RectTransform table = GameObject.Find("Table").GetComponent<RectTransform>();
			for (int i = 0; i < count; i++)
			{
				RectTransform trans = meld[meldIndex].cardList[i].trans;
				trans.SetParent(table);
				trans.SetAsLastSibling();
				float x = meldStartPos.x + startShift + spacing * i + meldPosInc.x * column;
				float y = meldStartPos.y + meldPosInc.y * row;
				Vector3 endValue = new Vector3(x, y, -i);
				trans.DOAnchorPos3D(endValue, tweenDuration);
				trans.DOScale(0.75f, tweenDuration);
				trans.DOAnchorPos3D(endValue, tweenDuration);
				trans.GetComponent<Collider2D>().enabled = false;
			}
			totalValueOfTheMeld += grabbedCard.GetComponent<Card>().score;
			grabbedCard.GetComponent<Collider2D>().enabled = false;
			grabbedCard = null;
			selectedCard.Clear();
			// The hand is re-laid after half a second so the meld tweens start first.
			Invoke("ShuffleCardsIn", 0.5f);
			// Three or more cards complete a meld under construction.
			if (meld[meldIndex].cardList.Count > 2)
			{
				isBuildingMeld = false;
				meld[meldIndex].isComplete = true;
			}
			int stepMeldID = (meldDropArea == "Table") ? meldIndex : meldCurrentID;
			List<Card> stepCards = new List<Card>();
			stepCards.Add(placedCard);
			// Undo steps for drag melds are kept only for the local seat in solo play, or for any
			// seat otherwise.
			if (!Data.instance.isSolo || instance.playerID == 0)
			{
				if (canMeld)
				{
					AddStep(stepCards, stepMeldID, "Meld", swappedJoker, meldIndex, posOfJoker, jokerSibling);
				}
			}
			StartCoroutine("_waitForShuffle");
		}
		turnsUsedToMeldCards[playerID]++;
		UIManager.instance.ShowHint(false, 1, 80f);
		// Every slot with three or more cards has its type re-derived from its first two cards:
		// equal values mean a set, equal suits a run.
		for (int i = 0; i < meld.Length; i++)
		{
			if (meld[i].cardList.Count >= 3)
			{
				if (meld[i].cardList[0].value == meld[i].cardList[1].value)
				{
					meld[i].meldType = "Value";
				}
				else if (meld[i].cardList[0].suit == meld[i].cardList[1].suit)
				{
					meld[i].meldType = "Suit";
				}
			}
		}
	}

	/// <summary>
	/// Parameterless wrapper so Invoke can call ShuffleCards(false) by name.
	/// </summary>
	private void ShuffleCardsIn()
	{
		ShuffleCards(false);
	}

	/// <summary>
	/// Counts seconds of the current press frame by frame until Update stops it on release.
	/// </summary>
	private IEnumerator TouchDuration()
	{
		touchDuration = 0f;
		while (true)
		{
			yield return null;
			touchDuration += Time.deltaTime;
		}
	}

	/// <summary>
	/// Re-sorts one meld slot by the rule used in DoMeld: slot 0 after a table drop, also resetting
	/// meldCurrentID to 0, otherwise meldCurrentID. Undo calls it after restoring cards.
	/// </summary>
	public void SortMelds()
	{
		int index = 0;
		if (meldDropArea == "Table")
		{
			meldCurrentID = index;
		}
		else
		{
			index = meldCurrentID;
		}
		int count = meld[index].cardList.Count;
		int[] array = new int[count];
		List<Card> list = new List<Card>();
		if (count > 1)
		{
			if (meldTestType == "Value")
			{
				for (int i = 0; i < count; i++)
				{
					array[i] = meld[index].cardList[i].id;
				}
				Array.Sort(array);
				for (int j = 0; j < count; j++)
				{
					int sortedId = array[j];
					for (int k = 0; k < count; k++)
					{
						int id = meld[index].cardList[k].id;
						if (sortedId == id)
						{
							list.Add(meld[index].cardList[k]);
							break;
						}
					}
				}
				meld[index].cardList = list;
			}
			else
			{
				for (int l = 0; l < count; l++)
				{
					array[l] = meld[index].cardList[l].idAlt;
				}
				Array.Sort(array);
				for (int m = 0; m < count; m++)
				{
					int sortedId = array[m];
					for (int n = 0; n < count; n++)
					{
						int idAlt = meld[index].cardList[n].idAlt;
						if (sortedId == idAlt)
						{
							list.Add(meld[index].cardList[n]);
							break;
						}
					}
				}
				meld[index].cardList = list;
			}
		}
	}

	/// <summary>
	/// Loads the rule preferences (target score, hand size, joker count), resets the per-seat
	/// counters and builds deckOrder from Data.instance.numDecks decks plus the jokers, then
	/// shuffles it.
	/// </summary>
	private void SortDeck()
	{
		Data.instance.maxScore = PlayerPrefs.GetInt("pointsPerGame", 500);
		cardStartAmount = PlayerPrefs.GetInt("cardsPerPlayer", 14);
		Data.instance.numJoker = PlayerPrefs.GetInt("jokers", 4);
		playersPlayedSequence = new int[Data.instance.numPlayers];
		// undoNoForSequence always has four entries; only those of active seats are zeroed.
		undoNoForSequence = new int[4];
		for (int i = 0; i < Data.instance.numPlayers; i++)
		{
			undoNoForSequence[i] = 0;
		}
		totalValueOfTheMeld = 0;
		playerWhoSucceededTheFistMeld = new int[Data.instance.numPlayers];
		drawnFromTheDiscardPile = false;
		cardDrawnFromTheDiscardPile = null;
		turnsUsedToMeldCards = new int[Data.instance.numPlayers];
		for (int j = 0; j < Data.instance.numPlayers; j++)
		{
			turnsUsedToMeldCards[j] = 0;
		}
		int numDecks = Data.instance.numDecks;
		deckOrder = new List<int>();
		// Each deck's 52 ids are drawn without replacement from a list of 0 to 51, giving a random
		// order.
		for (int k = 0; k < numDecks; k++)
		{
			int cardsPerDeck = 52;
			List<int> list = new List<int>();
			for (int l = 0; l < cardsPerDeck; l++)
			{
				list.Add(l);
			}
			for (int m = 0; m < cardsPerDeck; m++)
			{
				int index = UnityEngine.Random.Range(0, list.Count);
				deckOrder.Add(list[index]);
				list.Remove(list[index]);
			}
		}
		// Jokers take ids 53 up to 52 + numJoker, so 4 jokers give 53, 54, 55 and 56; each
		// one-element list yields just that id.
		for (int n = 53; n <= 52 + Data.instance.numJoker; n++)
		{
			List<int> list2 = new List<int>();
			list2.Add(n);
			int index2 = UnityEngine.Random.Range(0, list2.Count);
			deckOrder.Add(list2[index2]);
			list2.Remove(list2[index2]);
		}
		// A final shuffle mixes the jokers in with the decks.
		deckOrder = Shuffle(deckOrder);
	}

	/// <summary>
	/// Fisher–Yates shuffle in place: each position i swaps with a random index from i to the end,
	/// since Random.Range excludes its int upper bound. The same list is returned.
	/// </summary>
	public static List<int> Shuffle(List<int> ts)
	{
		int count = ts.Count;
		int num = count - 1;
		for (int i = 0; i < num; i++)
		{
			int index = UnityEngine.Random.Range(i, count);
			int value = ts[i];
			ts[i] = ts[index];
			ts[index] = value;
		}
		return ts;
	}

	/// <summary>
	/// Takes the top id of deckOrder into the current seat's hand through SetCard. tween true is an
	/// in-turn deck draw that animates and sets cardDrawedThisTurn; tween false is the silent deal
	/// used by Setup.
	/// </summary>
	public void DrawCard(bool tween = false)
	{
		if (tween)
		{
			SoundManager.instance._playSound("deal1");
		}
		// blockInput is set before the refusal check; SetCard's waitForDraw clears it after a
		// successful draw.
		blockInput = true;
		// The deck is reshuffled before every draw.
		deckOrder = Shuffle(deckOrder);
		// A second draw in the same turn is refused. ShowError sets blockInput back to false, so
		// the player can still meld and discard.
		if (cardDrawedThisTurn)
		{
			UIManager.instance.ShowError(true, "draw");
			return;
		}
		UIManager.instance.ShowHint(false, 0, 80f);
		drawnFromTheDiscardPile = false;
		cardDrawnFromTheDiscardPile = null;
		int pID = playerID;
		int cID = deckOrder[deckOrder.Count - 1];
		if (tween)
		{
			drawOrigin = "Deck";
			UIManager.instance.ShowHint(false, 0, 80f);
			cardDrawedThisTurn = true;
		}
		deckOrder.Remove(deckOrder[deckOrder.Count - 1]);
		// An emptied deck is refilled from the discard pile before SetCard runs.
		if (deckOrder.Count == 0)
		{
			RepopulateDeck();
		}
		SetCard(pID, cID, tween);
	}

	/// <summary>
	/// Moves every discard pile id except the bottom one (index 0) into deckOrder in random order,
	/// then removes them from the pile from the top down. Example: pile [a, b, c, d] adds b, c, d
	/// to the deck in shuffled order and leaves [a].
	/// </summary>
	private void RepopulateDeck()
	{
		int count = discardPile.Count;
		List<int> list = new List<int>();
		for (int i = 1; i < count; i++)
		{
			list.Add(i);
		}
		for (int j = 1; j < count; j++)
		{
			int index = UnityEngine.Random.Range(0, list.Count);
			deckOrder.Add(discardPile[list[index]]);
			list.Remove(list[index]);
		}
		for (int i = count - 1; i > 0; i--)
		{
			discardPile.Remove(discardPile[i]);
		}
	}

	/// <summary>
	/// Takes the top discard into the current hand with an animation. An empty pile is ignored
	/// silently; a second draw in the turn shows the draw error. The next card down, or an empty
	/// pile image, is shown before SetCard runs, and drawnFromTheDiscardPile is set first so
	/// SetCard records the drawn object.
	/// </summary>
	public void DrawCardDiscardPile()
	{
		SoundManager.instance._playSound("deal2");
		blockInput = true;
		UIManager.instance.ShowError(false, string.Empty);
		if (discardPile.Count <= 0 || cardDrawedThisTurn)
		{
			if (cardDrawedThisTurn)
			{
				UIManager.instance.ShowError(true, "draw");
			}
			return;
		}
		UIManager.instance.ShowHint(false, 0, 80f);
		drawOrigin = "Discard";
		int pID = playerID;
		int topId = discardPile[discardPile.Count - 1];
		discardPile.Remove(discardPile[discardPile.Count - 1]);
		if (discardPile.Count > 0)
		{
			int cID = discardPile[discardPile.Count - 1];
			UIManager.instance.SetDiscardCard(GetDiscardSprite(cID));
		}
		else
		{
			UIManager.instance.SetDiscardCard(null);
		}
		drawnFromTheDiscardPile = true;
		SetCard(pID, topId, true);
		cardDrawedThisTurn = true;
	}

	/// <summary>
	/// Puts card cID in seat pID's hand: a fresh prefab clone, or during Undo the existing
	/// grabbedCard. Its collider is enabled one tween later by AddCardCollider. Dealt cards are
	/// appended, drawn cards are inserted at the front, and undone cards are appended.
	/// </summary>
	private void SetCard(int pID, int cID, bool tween = false)
	{
		RectTransform rectTransform = null;
		Collider2D collider2D = null;
		GameObject cardObject = null;
		if (!hasUndo)
		{
			cardObject = UnityEngine.Object.Instantiate(card);
			rectTransform = cardObject.GetComponent<RectTransform>();
			collider2D = cardObject.GetComponent<Collider2D>();
		}
		else
		{
			rectTransform = grabbedCard;
			collider2D = rectTransform.GetComponent<Collider2D>();
		}
		StartCoroutine("AddCardCollider", collider2D);
		Card component = rectTransform.GetComponent<Card>();
		component.trans = rectTransform;
		if (!tween)
		{
			playerList[pID].card.Add(component);
		}
		else if (!hasUndo)
		{
			playerList[pID].card.Insert(0, component);
		}
		else
		{
			playerList[pID].card.Add(component);
		}
		// While drawOrigin is "Discard" and stepList holds at most one step, the placed card is
		// recorded as a Discard step for Undo.
		if (drawOrigin == "Discard" && stepList.Count <= 1)
		{
			List<Card> stepCards = new List<Card>();
			stepCards.Add(component);
			AddStep(stepCards, 0, "Discard");
		}
		rectTransform.SetParent(playerList[pID].hand);
		if (!hasUndo)
		{
			rectTransform.localScale = Vector3.one * 0.85f;
		}
		else
		{
			rectTransform.localScale = Vector3.one * 0.75f;
		}
		// Standard ids split into suit position id / 13 and value position id % 13, and idAlt =
		// value * 4 + suit, so sorting by idAlt groups equal values. Example: id 30 gives suit 2,
		// value 4, idAlt 18. Jokers, 52 and up, keep idAlt = id.
		component.id = cID;
		int count = playerList[pID].card.Count;
		int suitPos = 0;
		int valuePos = 0;
		if (component.id < 52)
		{
			suitPos = component.id / 13;
		}
		if (component.id < 52)
		{
			valuePos = component.id % 13;
		}
		int idAlt = valuePos * 4 + suitPos;
		if (component.id >= 52)
		{
			idAlt = component.id;
		}
		component.idAlt = idAlt;
		// During the deal the gap uses cardStartAmount, so 14 cards give 650 / 13 = 50, and the
		// card goes to the slot of its list position count - 1.
		float spacing = cardFullSpace / 2f + cardOffset.x;
		if (!tween)
		{
			spacing = cardFullSpace / (cardStartAmount - 1);
		}
		else if (count > 2)
		{
			spacing = cardFullSpace / (count - 1);
		}
		else if (count > 1)
		{
			spacing = cardFullSpace / 2f + cardOffset.x / 2f;
		}
		float startShift = 0f;
		if (spacing > cardMaxDistance)
		{
			startShift = spacing - cardMaxDistance;
			spacing = cardMaxDistance;
		}
		float startX = cardStartPos.x;
		if (Data.instance.isSolo)
		{
			startX = cardStartPosAI[playerID].x;
		}
		float x = startX + startShift + spacing * (count - 1);
		Vector3 endValue = new Vector3(x, cardStartPos.y, 0f);
		if (Data.instance.isSolo && playerID != 0)
		{
			endValue.y = cardStartPosAI[playerID].y;
		}
		rectTransform.DOScale(1f, tweenDuration);
		rectTransform.name = "Card " + component.id + " " + component.idAlt;
		// A drawn card flies in from (-515, -110) for the deck or (-515, -380) for the discard
		// pile to the first slot, and the other cards shift one slot right, 10 units short of
		// their exact slots; an undone card only gets its sibling order and target y here and is
		// placed by a later layout.
		if (tween)
		{
			float startY = (drawOrigin == "Deck") ? (-110) : (-380);
			Vector2 anchoredPosition = new Vector2(-515f, startY);
			endValue.x = startX + startShift;
			if (!hasUndo)
			{
				rectTransform.anchoredPosition3D = anchoredPosition;
				playerList[pID].card[0].trans.SetAsFirstSibling();
				rectTransform.DOAnchorPos(endValue, tweenDuration);
				for (int i = 1; i < count; i++)
				{
					RectTransform trans = playerList[pID].card[i].trans;
					float x2 = startX + startShift + spacing * i;
					Vector3 endValue2 = new Vector3(x2 - 10f, trans.anchoredPosition.y, -i);
					trans.DOAnchorPos3D(endValue2, tweenDuration);
				}
			}
			else
			{
				rectTransform.SetAsLastSibling();
				endValue.y = cardStartPos.y;
				if (Data.instance.isSolo && playerID != 0)
				{
					endValue.y = cardStartPosAI[playerID].y;
				}
			}
		}
		else
		{
			// Dealt cards are placed at once without animation.
			rectTransform.anchoredPosition3D = endValue;
		}
		// The header shows the seat name and its card count.
		string headerText = Data.instance.playerNames[pID] + " ( " + playerList[pID].card.Count + "      )";
		UIManager.instance.SetPlayerCardText(pID, headerText);
		if (drawnFromTheDiscardPile)
		{
			cardDrawnFromTheDiscardPile = rectTransform.gameObject;
		}
		// Cards drawn by a solo AI seat are shown face down for the length of a tween.
		if (Data.instance.isSolo && playerID != 0)
		{
			StartCoroutine("TemporaryHide", component);
		}
		StartCoroutine(waitForDraw());
	}

	/// <summary>
	/// Releases input half a second after a card is placed.
	/// </summary>
	private IEnumerator waitForDraw()
	{
		yield return new WaitForSeconds(0.5f);
		blockInput = false;
	}

	/// <summary>
	/// After one frame, shows the card back unless the card came from the discard pile, then after
	/// one tween restores the face: face sprites by suit and value for standard ids, and for jokers
	/// joker2 on odd ids and joker on even ones.
	/// </summary>
	private IEnumerator TemporaryHide(Card c)
	{
		yield return null;
		if (drawOrigin != "Discard")
		{
			c.myGraphic.sprite = graphicList[0].back;
		}
		yield return new WaitForSeconds(tweenDuration);
		int suit = (int)c.suit;
		int value = (int)c.value;
		if (c.id < 52)
		{
			c.myGraphic.sprite = instance.graphicList[suit].card[value];
		}
		else if (c.id % 2 == 1)
		{
			c.myGraphic.sprite = instance.graphicList[suit].joker2;
		}
		else
		{
			c.myGraphic.sprite = instance.graphicList[suit].joker;
		}
	}

	/// <summary>
	/// Turns a card's collider on one tween after SetCard placed it.
	/// </summary>
	private IEnumerator AddCardCollider(Collider2D obj)
	{
		yield return new WaitForSeconds(tweenDuration);
		obj.enabled = true;
	}

	public void ShuffleCards(bool fromButton = true)
	{
		if (!canShuffle && fromButton)
		{
			return;
		}
		if (fromButton)
		{
			SoundManager.instance._playSound("shuffle");
		}
		UIManager.instance.ShowError(false, string.Empty);
		int pID = playerID;
		List<Card> list = new List<Card>();
		int count = playerList[pID].card.Count;
		int[] array = new int[count];
		if (!fromButton)
		{
			string text = Data.instance.playerNames[pID] + " ( " + playerList[pID].card.Count + "     )";
			UIManager.instance.SetPlayerCardText(pID, text);
		}
		else
		{
			shuffleToColor = !shuffleToColor;
			if (shuffleToColor)
			{
				// Each sorted key takes the first remaining card with that key and removes it from
				// the old list, so cards with equal ids are each placed once.
				for (int i = 0; i < count; i++)
				{
					array[i] = playerList[pID].card[i].id;
				}
				Array.Sort(array);
				for (int j = 0; j < count; j++)
				{
					int sortedId = array[j];
					for (int k = 0; k < count; k++)
					{
						int id = playerList[pID].card[k].id;
						if (sortedId == id)
						{
							list.Add(playerList[pID].card[k]);
							playerList[pID].card.RemoveAt(k);
							break;
						}
					}
				}
				playerList[pID].card = list;
			}
			else
			{
				for (int l = 0; l < count; l++)
				{
					array[l] = playerList[pID].card[l].idAlt;
				}
				Array.Sort(array);
				for (int m = 0; m < count; m++)
				{
					int sortedId = array[m];
					for (int n = 0; n < count; n++)
					{
						int idAlt = playerList[pID].card[n].idAlt;
						if (sortedId == idAlt)
						{
							list.Add(playerList[pID].card[n]);
							playerList[pID].card.RemoveAt(n);
							break;
						}
					}
				}
				playerList[pID].card = list;
			}
		}
		// Same spread as ReturnCard; solo seats start from their own x.
		float spacing = cardFullSpace / 2f + cardOffset.x;
		if (count > 2)
		{
			spacing = cardFullSpace / (count - 1);
		}
		else if (count > 1)
		{
			spacing = cardFullSpace / 2f + cardOffset.x / 2f;
		}
		float startShift = 0f;
		if (spacing > cardMaxDistance)
		{
			startShift = spacing - cardMaxDistance;
			spacing = cardMaxDistance;
		}
		float startX = cardStartPos.x;
		if (Data.instance.isSolo)
		{
			startX = cardStartPosAI[playerID].x;
		}
		for (int c = 0; c < count; c++)
		{
			RectTransform trans = playerList[pID].card[c].trans;
			// Null transforms are skipped.
			if (trans != null)
			{
				trans.SetAsLastSibling();
				float x = startX + startShift + spacing * c;
				float y = trans.anchoredPosition.y;
				if (hasUndo)
				{
					y = cardStartPos.y;
				}
				Vector3 endValue = new Vector3(x, y, -c);
				trans.DOAnchorPos3D(endValue, tweenDuration);
			}
		}
		foreach (Card card in playerList[pID].card)
		{
			if (card.valueJoker == Card.CardValue.Joker)
			{
				card.value = Card.CardValue.Joker;
				card.suit = card.suitJoker;
				if (card.idJoker != 0)
				{
					card.id = card.idJoker;
					card.idAlt = card.idAltJoker;
				}
				else
				{
					if (card.myGraphic.sprite == graphicList[0].joker)
					{
						card.id = 54;
						card.idAlt = 54;
					}
					if (card.myGraphic.sprite == graphicList[0].joker2)
					{
						card.id = 55;
						card.idAlt = 55;
					}
				}
				card.name = "Card " + card.id + " " + card.idAlt;
			}
		}
	}

	/// <summary>
	/// Finishes a discard started by DoDiscard: disables both piles, clears cardDrawedThisTurn,
	/// waits one tween and removes the card from the hand. An empty hand ends the round through
	/// Win; otherwise the object is destroyed, its id pushed on the pile and the hand re-laid.
	/// After an undo the piles are re-enabled and the turn continues; otherwise EndTurn follows 0.4
	/// seconds later.
	/// </summary>
	private IEnumerator DiscardAction(bool isJoker = false)
	{
		UIManager.instance.ShowHint(false, 0, 80f);
		buttonDeck.enabled = false;
		buttonDiscard.enabled = false;
		cardDrawedThisTurn = false;
		yield return new WaitForSeconds(tweenDuration);
		int cID = 0;
		int pID = playerID;
		int amount = playerList[pID].card.Count;
		for (int c = 0; c < amount; c++)
		{
			if (discardedCard == playerList[pID].card[c].trans)
			{
				cID = playerList[pID].card[c].id;
				if (playerList[pID].card[c].valueJoker == Card.CardValue.Joker)
				{
					if (playerList[pID].card[c].id % 2 == 0)
					{
						cID = 54;
					}
					else
					{
						cID = 55;
					}
				}
				playerList[pID].card.RemoveAt(c);
				break;
			}
		}
		amount = playerList[pID].card.Count;
		// An emptied hand wins before the object is destroyed or the pile updated.
		if (amount == 0)
		{
			Win();
			yield break;
		}
		if (discardedCard != null)
		{
			UnityEngine.Object.Destroy(discardedCard.gameObject);
		}
		else
		{
			print("discarded card is null");
		}
		discardedCard = null;
		print("discarded cID=" + cID);
		Discard(cID);
		ShuffleCards(false);
		if (hasUndo)
		{
			hasUndo = false;
			buttonDeck.enabled = true;
			buttonDiscard.enabled = true;
		}
		else
		{
			yield return new WaitForSeconds(0.4f);
			EndTurn();
		}
	}

	/// <summary>
	/// Counts the round in the NumberOfRounds preference, stops play, records the round in Data and
	/// shows the score screen.
	/// </summary>
	private void Win()
	{
		PlayerPrefs.SetInt("NumberOfRounds", PlayerPrefs.GetInt("NumberOfRounds", 0) + 1);
		Data.instance.playingTheGame = false;
		Data.instance.AddRound();
		ScoreManager.instance.ShowScreen(true);
		ScoreManager.instance.RoundFinish();
		UIManager.instance.SetTurn(0, false);
	}

	/// <summary>
	/// Starts discarding the held card (fromDrag) or the first selected card. It refuses, and sends
	/// a held card home, when a seat that has not opened laid some but fewer than pointsToMeld
	/// points this turn (in solo only for seat 0), when no card was drawn, or while a meld is being
	/// built. Otherwise the card tweens to the pile and DiscardAction completes the discard.
	/// </summary>
	public void DoDiscard(bool fromDrag = true, bool isJoker = false)
	{
		if (totalValueOfTheMeld > 0)
		{
			if (Data.instance.isSolo)
			{
				if (playerID == 0)
				{
					if (playerWhoSucceededTheFistMeld[playerID] == 0 && totalValueOfTheMeld < PlayerPrefs.GetInt("pointsToMeld", 51))
					{
						UIManager.instance.ShowError(true, "meldAmount");
						if (fromDrag)
						{
							ReturnCard();
						}
						return;
					}
				}
			}
			else if (playerWhoSucceededTheFistMeld[playerID] == 0 && totalValueOfTheMeld < PlayerPrefs.GetInt("pointsToMeld", 51))
			{
				UIManager.instance.ShowError(true, "meldAmount");
				if (fromDrag)
				{
					ReturnCard();
				}
				return;
			}
		}
		if (!cardDrawedThisTurn)
		{
			ReturnCard();
			return;
		}
		if (isBuildingMeld)
		{
			if (fromDrag)
			{
				ReturnCard();
			}
			return;
		}
		// With meldFromDiscard on, while the card drawn from the discard pile is still in the
		// hand, any other card is refused; the error shows for dragged cards and, from the
		// selection, only for the local seat in solo play.
		if (PlayerPrefs.GetInt("meldFromDiscard", 0) == 1 && drawnFromTheDiscardPile)
		{
			foreach (Card card in playerList[playerID].card)
			{
				if (card.gameObject.Equals(cardDrawnFromTheDiscardPile))
				{
					if (fromDrag)
					{
						if (!grabbedCard.gameObject.Equals(cardDrawnFromTheDiscardPile))
						{
							UIManager.instance.ShowError(true, "meldFromDiscard");
							ReturnCard();
							return;
						}
					}
					else if (!selectedCard[0].gameObject.Equals(cardDrawnFromTheDiscardPile))
					{
						if (Data.instance.isSolo && playerID == 0)
						{
							UIManager.instance.ShowError(true, "meldFromDiscard");
						}
						return;
					}
				}
			}
		}
		// The card moves to the pile's world x at world y 0.17 and shrinks to 0.85.
		Vector3 endValue = new Vector3(discardPileGo.transform.position.x, 0.17f, 0f);
		float y = 0.85f;
		if (fromDrag)
		{
			grabbedCard.DOMove(endValue, tweenDuration);
			grabbedCard.DOScale(y, tweenDuration);
			discardedCard = grabbedCard;
		}
		else
		{
			selectedCard[0].trans.DOMove(endValue, tweenDuration);
			selectedCard[0].trans.DOScale(y, tweenDuration);
			discardedCard = selectedCard[0].trans;
			selectedCard.Clear();
		}
		if (canShuffle)
		{
			StartCoroutine("RearrangeCards");
		}
		SoundManager.instance._playSound("cardSlide");
		StartCoroutine("DiscardAction", isJoker);
	}

	/// <summary>
	/// Pushes cID on the pile and shows its sprite; fromDeck also removes one copy of cID from
	/// deckOrder, which Setup uses when it turns up the first card.
	/// </summary>
	private void Discard(int cID, bool fromDeck = false)
	{
		discardPile.Add(cID);
		UIManager.instance.SetDiscardCard(GetDiscardSprite(cID));
		if (fromDeck)
		{
			deckOrder.Remove(cID);
		}
	}

	private void AddStep(List<Card> cardList, int meldID, string origin, Card joker = null, int meldPos = -1, Vector3 posOfJoker = default(Vector3), int posInParent = -1, Card c = null)
	{
		Step step = new Step();
		step.card = cardList;
		step.meldID = meldID;
		step.origin = origin;
		step.posInParent = posInParent;
		step.joker = new Card();
		step.joker2 = joker;
		step.joker.score = -1;
		if (joker != null)
		{
			step.joker.id = joker.id;
			step.joker.idAlt = joker.idAlt;
			step.joker.value = joker.value;
			step.joker.suit = joker.suit;
			step.joker.valueJoker = joker.valueJoker;
			step.joker.suitJoker = joker.suitJoker;
			step.joker.idJoker = joker.idJoker;
			step.joker.idAltJoker = joker.idAltJoker;
			step.joker.myGraphic = joker.myGraphic;
			step.joker.score = joker.score;
			step.meldPos = meldPos;
			step.posOfJoker = posOfJoker;
		}
		stepList.Add(step);
	}

	public void Undo()
	{
		UIManager.instance.ShowError(false, string.Empty);
		if (stepList.Count <= 0)
		{
			return;
		}
		canShuffle = false;
		Step step = stepList[stepList.Count - 1];
		if (step.origin == "Discard")
		{
			hasUndo = true;
			Card card = step.card[0];
			int handIndex = -1;
			for (int i = 0; i < playerList[playerID].card.Count; i++)
			{
				if (card == playerList[playerID].card[i])
				{
					handIndex = i;
					break;
				}
			}
			grabbedCard = playerList[playerID].card[handIndex].trans;
			DoDiscard(true, false);
			UIManager.instance.ShowHint(true, 0, 80f);
		}
		else
		{
			hasUndo = true;
			int count = step.card.Count;
			int meldID = step.meldID;
			for (int j = 0; j < count; j++)
			{
				int cID = step.card[j].id;
				grabbedCard = step.card[j].trans;
				SetCard(playerID, cID, true);
			}
			int removedCount = 0;
			// Each step card, taken from the last, is removed once from the slot; the scan ends
			// after count removals.
			for (int k = meld[meldID].cardList.Count - 1; k >= 0; k--)
			{
				for (int j = meld[meldID].cardList.Count - 1; j >= 0; j--)
				{
					if (k >= count)
					{
						continue;
					}
					if (step.card[k] == meld[meldID].cardList[j])
					{
						meld[meldID].cardList.RemoveAt(j);
						removedCount++;
						break;
					}
				}
				if (removedCount >= count)
				{
					break;
				}
			}
			// An emptied slot becomes free again and its drop collider is switched off.
			if (meld[meldID].cardList.Count <= 0)
			{
				isBuildingMeld = false;
				meld[meldID].isComplete = false;
				GameObject.Find("Melding Area " + meldID).GetComponent<Collider2D>().enabled = false;
			}
			// A swapped joker goes back into the slot at its old table position and sibling index,
			// with value, suit, ids, sprite and score restored from the copy in step.joker.
			if (step.joker.score != -1)
			{
				string name = "Card " + step.joker.id + " " + step.joker.idAlt;
				meld[step.meldID].cardList.Add(step.joker2);
				playerList[playerID].card.Remove(step.joker2);
				step.joker2.name = name;
				RectTransform trans = step.joker2.trans;
				trans.DOScale(0.75f, 0f);
				trans.SetParent(tableScrollRect.transform.GetChild(0).transform);
				trans.SetSiblingIndex(step.posInParent);
				trans.anchoredPosition = step.posOfJoker;
				step.joker2.id = step.joker.id;
				step.joker2.idAlt = step.joker.idAlt;
				step.joker2.value = step.joker.value;
				step.joker2.suit = step.joker.suit;
				step.joker2.valueJoker = step.joker.valueJoker;
				step.joker2.suitJoker = step.joker.suitJoker;
				step.joker2.idJoker = step.joker.idJoker;
				step.joker2.idAltJoker = step.joker.idAltJoker;
				step.joker2.myGraphic = step.joker.myGraphic;
				step.joker2.score = step.joker.score;
				trans.GetComponent<Collider2D>().enabled = false;
			}
			if (playerID == 0 && Data.instance.isSolo || !Data.instance.isSolo)
			{
				ShuffleCards(false);
			}
			grabbedCard = null;
			hasUndo = false;
		}
		foreach (Card card2 in step.card)
		{
			totalValueOfTheMeld -= card2.score;
			if (totalValueOfTheMeld <= 0)
			{
				totalValueOfTheMeld = 0;
			}
		}
		stepList.Remove(step);
		// A run recorded with this round's turnAmount is forgotten once every step of the turn is
		// undone.
		if (turnAmount == playersPlayedSequence[playerID] && stepList.Count <= 0)
		{
			playersPlayedSequence[playerID] = 0;
		}
		// With no steps left the discard-pile draw is forgotten, so the meldFromDiscard rule no
		// longer applies.
		if (stepList.Count <= 0)
		{
			cardDrawnFromTheDiscardPile = null;
			drawnFromTheDiscardPile = false;
		}
		SortMelds();
		StartCoroutine("_waitForShuffle");
	}

	private void EndTurn()
	{
		if (totalValueOfTheMeld >= PlayerPrefs.GetInt("pointsToMeld", 51))
		{
			playerWhoSucceededTheFistMeld[playerID] = 1;
		}
		totalValueOfTheMeld = 0;
		foreach (Card card in playerList[playerID].card)
		{
			if (card.valueJoker == Card.CardValue.Joker)
			{
				card.value = Card.CardValue.Joker;
				card.suit = card.suitJoker;
				if (card.suitJoker != 0)
				{
					card.id = card.idJoker;
					card.idAlt = card.idAltJoker;
				}
				else
				{
					if (card.myGraphic.sprite == graphicList[0].joker)
					{
						card.id = 54;
						card.idAlt = 54;
					}
					if (card.myGraphic.sprite == graphicList[0].joker2)
					{
						card.id = 55;
						card.idAlt = 55;
					}
				}
				card.score = 0;
				card.name = "Card " + card.id + " " + card.idAlt;
			}
		}
		playerHandAnim[playerID].DOPlayBackwards();
		UIManager.instance.SetPlayerAllText(playerID, false);
		playerID++;
		if (playerID >= Data.instance.numPlayers)
		{
			playerID = 0;
		}
		if (playerID == Data.instance.playerToStart)
		{
			turnAmount++;
			UIManager.instance.SetTurnAmount(turnAmount);
		}
		stepList.Clear();
		UIManager.instance.SetPlayerAllText(playerID);
		wait = true;
		UIManager.instance.SetTurn(playerID);
		if (Data.instance.isSolo && playerID != 0)
		{
			AI.ai.Behaviour();
		}
		totalValueOfTheMeld = 0;
		Vector3 endValue = default(Vector3);
		if (playerWhoSucceededTheFistMeld[playerID] == 0)
		{
			endValue = new Vector3(0f, 60f, 0f);
			if (PlayerPrefs.GetInt("pointsToMeld", 51) > 0)
			{
				txt_scoreOfTurn.transform.parent.GetComponent<RectTransform>().DOAnchorPos3D(endValue, tweenDuration);
			}
		}
		else
		{
			endValue = new Vector3(-125f, 60f, 0f);
			txt_scoreOfTurn.transform.parent.GetComponent<RectTransform>().DOAnchorPos3D(endValue, tweenDuration);
		}
	}

	/// <summary>
	/// Maps a card id to its face sprite: ids below 52 use suit id / 13 and value id % 13, ids 53
	/// and 55 use joker2 and any other id the plain joker, both from suit 0's set. Example: id 30
	/// gives suit 2, face index 4.
	/// </summary>
	private Sprite GetDiscardSprite(int cID)
	{
		Sprite result = null;
		int suitPos = 0;
		int valuePos = 0;
		if (cID < 52)
		{
			suitPos = cID / 13;
		}
		if (cID < 52)
		{
			valuePos = cID % 13;
		}
		if (cID < 52)
		{
			result = instance.graphicList[suitPos].card[valuePos];
		}
		else if (cID == 53 || cID == 55)
		{
			result = instance.graphicList[suitPos].joker2;
		}
		else
		{
			result = instance.graphicList[suitPos].joker;
		}
		return result;
	}

	/// <summary>
	/// Starts the current seat's turn after the wait: re-enables the piles, replays the hand
	/// animation from the start, hides the turn banner, shows the draw hint and clears wait.
	/// </summary>
	public void resumePlayForPlayer()
	{
		buttonDeck.enabled = true;
		buttonDiscard.enabled = true;
		playerHandAnim[playerID].DORestart();
		playerHandAnim[playerID].DOPlay();
		UIManager.instance.SetTurn(playerID, false);
		UIManager.instance.ShowHint(true, 0, 80f);
		wait = false;
	}

	public bool CheckForJokerCombitations(List<Card> cards, RectTransform grabbedCard, bool fromDrag)
	{
		// Finds the first meld slot with no cards; the search expects such a slot to exist.
		int emptyMeld = 0;
		int search = 0;
		bool found = false;
		while (!found)
		{
			if (meld[search].cardList.Count > 0)
			{
				search++;
				continue;
			}
			emptyMeld = search;
			found = true;
		}
		bool isValid = false;
		if (fromDrag)
		{
			if (grabbedCard.GetComponent<Card>().value == Card.CardValue.Joker)
			{
				// Set case: the meld has fewer than four cards and its first two share a value.
				// Each suit missing from the meld, tried in the order heart, diamond, spade, club,
				// rewrites the joker, so the last missing suit in that order wins. Example: a meld
				// of heart, spade and diamond 7s leaves only club.
				if (meld[meldCurrentID].cardList.Count < 4 && meld[meldCurrentID].cardList[0].value == meld[meldCurrentID].cardList[1].value)
				{
					print("meld current id: " + meldCurrentID);
					bool hasSuit = false;
					for (int i = 0; i < meld[meldCurrentID].cardList.Count; i++)
					{
						if (meld[meldCurrentID].cardList[i].suit == Card.Suit.Heart)
						{
							hasSuit = true;
						}
					}
					if (!hasSuit)
					{
						grabbedCard.GetComponent<Card>().valueJoker = Card.CardValue.Joker;
						grabbedCard.GetComponent<Card>().suitJoker = Card.Suit.Heart;
						grabbedCard.GetComponent<Card>().idJoker = grabbedCard.GetComponent<Card>().id;
						grabbedCard.GetComponent<Card>().idAltJoker = grabbedCard.GetComponent<Card>().idAlt;
						grabbedCard.GetComponent<Card>().value = meld[meldCurrentID].cardList[0].value;
						grabbedCard.GetComponent<Card>().suit = Card.Suit.Heart;
						meldTestType = "Value";
						meld[emptyMeld].meldType = "Value";
						int jokerId = (int)meld[meldCurrentID].cardList[0].value;
						grabbedCard.GetComponent<Card>().id = jokerId;
						int suitPos = 0;
						int valuePos = 0;
						if (grabbedCard.GetComponent<Card>().id < 52)
						{
							suitPos = grabbedCard.GetComponent<Card>().id / 13;
						}
						if (grabbedCard.GetComponent<Card>().id < 52)
						{
							valuePos = grabbedCard.GetComponent<Card>().id % 13;
						}
						int idAlt = valuePos * 4 + suitPos;
						if (grabbedCard.GetComponent<Card>().id >= 52)
						{
							idAlt = grabbedCard.GetComponent<Card>().id;
						}
						grabbedCard.GetComponent<Card>().idAlt = idAlt;
						grabbedCard.GetComponent<Card>().score = 0;
						if (PlayerPrefs.GetInt("jokerIsZero", 1) == 0)
						{
							int score = (int)grabbedCard.GetComponent<Card>().value + 2;
							grabbedCard.GetComponent<Card>().score = score;
							if (score > 10)
							{
								grabbedCard.GetComponent<Card>().score = 10;
							}
							if (grabbedCard.GetComponent<Card>().value == Card.CardValue.A)
							{
								grabbedCard.GetComponent<Card>().score = 11;
							}
						}
						grabbedCard.GetComponent<Card>().name = "Card " + grabbedCard.GetComponent<Card>().id + " " + grabbedCard.GetComponent<Card>().idAlt;
						isValid = true;
					}
					hasSuit = false;
					for (int j = 0; j < meld[meldCurrentID].cardList.Count; j++)
					{
						if (meld[meldCurrentID].cardList[j].suit == Card.Suit.Diamond)
						{
							hasSuit = true;
						}
					}
					if (!hasSuit)
					{
						grabbedCard.GetComponent<Card>().valueJoker = Card.CardValue.Joker;
						grabbedCard.GetComponent<Card>().suitJoker = Card.Suit.Diamond;
						grabbedCard.GetComponent<Card>().idJoker = grabbedCard.GetComponent<Card>().id;
						grabbedCard.GetComponent<Card>().idAltJoker = grabbedCard.GetComponent<Card>().idAlt;
						grabbedCard.GetComponent<Card>().value = meld[meldCurrentID].cardList[0].value;
						grabbedCard.GetComponent<Card>().suit = Card.Suit.Diamond;
						meldTestType = "Value";
						meld[emptyMeld].meldType = "Value";
						int jokerId = (int)meld[meldCurrentID].cardList[0].value;
						jokerId += 26;
						grabbedCard.GetComponent<Card>().id = jokerId;
						int suitPos = 0;
						int valuePos = 0;
						if (grabbedCard.GetComponent<Card>().id < 52)
						{
							suitPos = grabbedCard.GetComponent<Card>().id / 13;
						}
						if (grabbedCard.GetComponent<Card>().id < 52)
						{
							valuePos = grabbedCard.GetComponent<Card>().id % 13;
						}
						int idAlt = valuePos * 4 + suitPos;
						if (grabbedCard.GetComponent<Card>().id >= 52)
						{
							idAlt = grabbedCard.GetComponent<Card>().id;
						}
						grabbedCard.GetComponent<Card>().idAlt = idAlt;
						grabbedCard.GetComponent<Card>().score = 0;
						if (PlayerPrefs.GetInt("jokerIsZero", 1) == 0)
						{
							int score = (int)grabbedCard.GetComponent<Card>().value + 2;
							grabbedCard.GetComponent<Card>().score = score;
							if (score > 10)
							{
								grabbedCard.GetComponent<Card>().score = 10;
							}
							if (grabbedCard.GetComponent<Card>().value == Card.CardValue.A)
							{
								grabbedCard.GetComponent<Card>().score = 11;
							}
						}
						grabbedCard.GetComponent<Card>().name = "Card " + grabbedCard.GetComponent<Card>().id + " " + grabbedCard.GetComponent<Card>().idAlt;
						isValid = true;
					}
					hasSuit = false;
					for (int k = 0; k < meld[meldCurrentID].cardList.Count; k++)
					{
						if (meld[meldCurrentID].cardList[k].suit == Card.Suit.Spade)
						{
							hasSuit = true;
						}
					}
					if (!hasSuit)
					{
						grabbedCard.GetComponent<Card>().valueJoker = Card.CardValue.Joker;
						grabbedCard.GetComponent<Card>().suitJoker = Card.Suit.Spade;
						grabbedCard.GetComponent<Card>().idJoker = grabbedCard.GetComponent<Card>().id;
						grabbedCard.GetComponent<Card>().idAltJoker = grabbedCard.GetComponent<Card>().idAlt;
						grabbedCard.GetComponent<Card>().value = meld[meldCurrentID].cardList[0].value;
						grabbedCard.GetComponent<Card>().suit = Card.Suit.Spade;
						meldTestType = "Value";
						meld[emptyMeld].meldType = "Value";
						int jokerId = (int)meld[meldCurrentID].cardList[0].value;
						jokerId += 13;
						grabbedCard.GetComponent<Card>().id = jokerId;
						int suitPos = 0;
						int valuePos = 0;
						if (grabbedCard.GetComponent<Card>().id < 52)
						{
							suitPos = grabbedCard.GetComponent<Card>().id / 13;
						}
						if (grabbedCard.GetComponent<Card>().id < 52)
						{
							valuePos = grabbedCard.GetComponent<Card>().id % 13;
						}
						int idAlt = valuePos * 4 + suitPos;
						if (grabbedCard.GetComponent<Card>().id >= 52)
						{
							idAlt = grabbedCard.GetComponent<Card>().id;
						}
						grabbedCard.GetComponent<Card>().idAlt = idAlt;
						if (PlayerPrefs.GetInt("jokerIsZero", 1) == 0)
						{
							int score = (int)grabbedCard.GetComponent<Card>().value + 2;
							grabbedCard.GetComponent<Card>().score = score;
							if (score > 10)
							{
								grabbedCard.GetComponent<Card>().score = 10;
							}
							if (grabbedCard.GetComponent<Card>().value == Card.CardValue.A)
							{
								grabbedCard.GetComponent<Card>().score = 11;
							}
						}
						grabbedCard.GetComponent<Card>().name = "Card " + grabbedCard.GetComponent<Card>().id + " " + grabbedCard.GetComponent<Card>().idAlt;
						isValid = true;
					}
					hasSuit = false;
					for (int l = 0; l < meld[meldCurrentID].cardList.Count; l++)
					{
						if (meld[meldCurrentID].cardList[l].suit == Card.Suit.Club)
						{
							hasSuit = true;
						}
					}
					if (!hasSuit)
					{
						grabbedCard.GetComponent<Card>().valueJoker = Card.CardValue.Joker;
						grabbedCard.GetComponent<Card>().suitJoker = Card.Suit.Club;
						grabbedCard.GetComponent<Card>().idJoker = grabbedCard.GetComponent<Card>().id;
						grabbedCard.GetComponent<Card>().idAltJoker = grabbedCard.GetComponent<Card>().idAlt;
						grabbedCard.GetComponent<Card>().value = meld[meldCurrentID].cardList[0].value;
						grabbedCard.GetComponent<Card>().suit = Card.Suit.Club;
						meldTestType = "Value";
						meld[emptyMeld].meldType = "Value";
						int jokerId = (int)meld[meldCurrentID].cardList[0].value;
						jokerId += 39;
						grabbedCard.GetComponent<Card>().id = jokerId;
						int suitPos = 0;
						int valuePos = 0;
						if (grabbedCard.GetComponent<Card>().id < 52)
						{
							suitPos = grabbedCard.GetComponent<Card>().id / 13;
						}
						if (grabbedCard.GetComponent<Card>().id < 52)
						{
							valuePos = grabbedCard.GetComponent<Card>().id % 13;
						}
						int idAlt = valuePos * 4 + suitPos;
						if (grabbedCard.GetComponent<Card>().id >= 52)
						{
							idAlt = grabbedCard.GetComponent<Card>().id;
						}
						grabbedCard.GetComponent<Card>().idAlt = idAlt;
						if (PlayerPrefs.GetInt("jokerIsZero", 1) == 0)
						{
							int score = (int)grabbedCard.GetComponent<Card>().value + 2;
							grabbedCard.GetComponent<Card>().score = score;
							if (score > 10)
							{
								grabbedCard.GetComponent<Card>().score = 10;
							}
							if (grabbedCard.GetComponent<Card>().value == Card.CardValue.A)
							{
								grabbedCard.GetComponent<Card>().score = 11;
							}
						}
						grabbedCard.GetComponent<Card>().name = "Card " + grabbedCard.GetComponent<Card>().id + " " + grabbedCard.GetComponent<Card>().idAlt;
						isValid = true;
					}
				}
				// Run case: the joker goes below the lowest card if it was dropped at or left of
				// the middle card, with a 65-unit allowance, and above the highest otherwise. With
				// three cards the middle is index (3 + 1) / 2 = 2.
				if (meld[meldCurrentID].cardList[0].value != meld[meldCurrentID].cardList[1].value)
				{
					print("meld current id: " + meldCurrentID);
					bool atTop = false;
					int middle = (meld[meldCurrentID].cardList.Count + 1) / 2;
					if (grabbedCard.GetComponent<RectTransform>().anchoredPosition.x - 65f <= meld[meldCurrentID].cardList[middle].GetComponent<RectTransform>().anchoredPosition.x)
					{
						atTop = false;
					}
					else
					{
						atTop = true;
					}
					bool hasTwo = false;
					bool hasAce = false;
					// A 2 in the meld forces the top end and an ace forces the bottom end; a meld
					// holding both a 2 and an ace rejects the joker.
					if (!atTop)
					{
						foreach (Card card in meld[meldCurrentID].cardList)
						{
							if (card.value == Card.CardValue.C2)
							{
								print("1");
								atTop = true;
								hasTwo = true;
							}
						}
						if (hasTwo)
						{
							foreach (Card card in meld[meldCurrentID].cardList)
							{
								if (card.value == Card.CardValue.A)
								{
									print("2");
									hasAce = true;
								}
							}
						}
					}
					if (atTop)
					{
						foreach (Card card in meld[meldCurrentID].cardList)
						{
							if (card.value == Card.CardValue.A)
							{
								print("3");
								atTop = false;
								hasAce = true;
							}
						}
						if (hasAce)
						{
							foreach (Card card in meld[meldCurrentID].cardList)
							{
								if (card.value == Card.CardValue.C2)
								{
									print("4");
									hasTwo = true;
								}
							}
						}
					}
					if (hasTwo && hasAce)
					{
						print("5");
						isValid = false;
					}
					else
					{
						print(atTop + "/");
						int endValue = 0;
						if (!atTop)
						{
							for (int m = 0; m < 14; m++)
							{
								if (m == (int)meld[meldCurrentID].cardList[0].value)
								{
									endValue = m;
								}
							}
							grabbedCard.GetComponent<Card>().valueJoker = Card.CardValue.Joker;
							grabbedCard.GetComponent<Card>().suitJoker = Card.Suit.Club;
							grabbedCard.GetComponent<Card>().idJoker = grabbedCard.GetComponent<Card>().id;
							grabbedCard.GetComponent<Card>().idAltJoker = grabbedCard.GetComponent<Card>().idAlt;
							grabbedCard.GetComponent<Card>().value = (Card.CardValue)(endValue - 1);
							grabbedCard.GetComponent<Card>().suit = meld[meldCurrentID].cardList[0].suit;
							playersPlayedSequence[playerID] = 1;
							meldTestType = "Suit";
							meld[emptyMeld].meldType = "Suit";
							int jokerId = endValue - 1;
							if (grabbedCard.GetComponent<Card>().suit == Card.Suit.Spade)
							{
								jokerId += 13;
							}
							if (grabbedCard.GetComponent<Card>().suit == Card.Suit.Diamond)
							{
								jokerId += 26;
							}
							if (grabbedCard.GetComponent<Card>().suit == Card.Suit.Club)
							{
								jokerId += 39;
							}
							grabbedCard.GetComponent<Card>().id = jokerId;
							int suitPos = 0;
							int valuePos = 0;
							if (grabbedCard.GetComponent<Card>().id < 52)
							{
								suitPos = grabbedCard.GetComponent<Card>().id / 13;
							}
							if (grabbedCard.GetComponent<Card>().id < 52)
							{
								valuePos = grabbedCard.GetComponent<Card>().id % 13;
							}
							int idAlt = valuePos * 4 + suitPos;
							if (grabbedCard.GetComponent<Card>().id >= 52)
							{
								idAlt = grabbedCard.GetComponent<Card>().id;
							}
							grabbedCard.GetComponent<Card>().idAlt = idAlt;
							if (PlayerPrefs.GetInt("jokerIsZero", 1) == 0)
							{
								int score = (int)grabbedCard.GetComponent<Card>().value + 2;
								grabbedCard.GetComponent<Card>().score = score;
								if (score > 10)
								{
									grabbedCard.GetComponent<Card>().score = 10;
								}
								if (grabbedCard.GetComponent<Card>().value == Card.CardValue.A)
								{
									grabbedCard.GetComponent<Card>().score = 11;
								}
							}
							grabbedCard.GetComponent<Card>().name = "Card " + grabbedCard.GetComponent<Card>().id + " " + grabbedCard.GetComponent<Card>().idAlt;
							isValid = true;
						}
						// The top end uses the last card's value position plus one, in the first
						// card's suit.
						if (atTop)
						{
							print(atTop + "/");
							for (int n = 0; n < 14; n++)
							{
								if (n == (int)meld[meldCurrentID].cardList[meld[meldCurrentID].cardList.Count - 1].value)
								{
									endValue = n;
								}
							}
							grabbedCard.GetComponent<Card>().valueJoker = Card.CardValue.Joker;
							grabbedCard.GetComponent<Card>().suitJoker = Card.Suit.Club;
							grabbedCard.GetComponent<Card>().idJoker = grabbedCard.GetComponent<Card>().id;
							grabbedCard.GetComponent<Card>().idAltJoker = grabbedCard.GetComponent<Card>().idAlt;
							grabbedCard.GetComponent<Card>().value = (Card.CardValue)(endValue + 1);
							grabbedCard.GetComponent<Card>().suit = meld[meldCurrentID].cardList[0].suit;
							playersPlayedSequence[playerID] = 1;
							meldTestType = "Suit";
							meld[emptyMeld].meldType = "Suit";
							int jokerId = endValue + 1;
							if (grabbedCard.GetComponent<Card>().suit == Card.Suit.Spade)
							{
								jokerId += 13;
							}
							if (grabbedCard.GetComponent<Card>().suit == Card.Suit.Diamond)
							{
								jokerId += 26;
							}
							if (grabbedCard.GetComponent<Card>().suit == Card.Suit.Club)
							{
								jokerId += 39;
							}
							grabbedCard.GetComponent<Card>().id = jokerId;
							int suitPos = 0;
							int valuePos = 0;
							if (grabbedCard.GetComponent<Card>().id < 52)
							{
								suitPos = grabbedCard.GetComponent<Card>().id / 13;
							}
							if (grabbedCard.GetComponent<Card>().id < 52)
							{
								valuePos = grabbedCard.GetComponent<Card>().id % 13;
							}
							int idAlt = valuePos * 4 + suitPos;
							if (grabbedCard.GetComponent<Card>().id >= 52)
							{
								idAlt = grabbedCard.GetComponent<Card>().id;
							}
							grabbedCard.GetComponent<Card>().idAlt = idAlt;
							if (PlayerPrefs.GetInt("jokerIsZero", 1) == 0)
							{
								int score = (int)grabbedCard.GetComponent<Card>().value + 2;
								grabbedCard.GetComponent<Card>().score = score;
								if (score > 10)
								{
									grabbedCard.GetComponent<Card>().score = 10;
								}
								if (grabbedCard.GetComponent<Card>().value == Card.CardValue.A)
								{
									grabbedCard.GetComponent<Card>().score = 11;
								}
							}
							grabbedCard.GetComponent<Card>().name = "Card " + grabbedCard.GetComponent<Card>().id + " " + grabbedCard.GetComponent<Card>().idAlt;
							isValid = true;
						}
					}
				}
			}
		}
		else if (!isValid)
		{
			isValid = CheckForJokerCombitationsFromSelection();
			// A selection may not use every card in the hand.
			if (selectedCard.Count == playerList[playerID].card.Count)
			{
				isValid = false;
			}
		}
		print(isValid);
		return isValid;
	}

	/// <summary>
	/// Tries to make the selection a valid set or run by giving each joker in it a concrete value
	/// and suit through _short1Joker. One joker is always tried; more than one only when the
	/// oneJoker preference is 0. It points meldCurrentID at the first empty slot and sets that
	/// slot's meldType along with meldTestType. A selection of jokers only is refused.
	/// </summary>
	public bool CheckForJokerCombitationsFromSelection(bool doMeld = false)
	{
		int emptyMeld = 0;
		int search = 0;
		bool found = false;
		while (!found)
		{
			if (meld[search].cardList.Count > 0)
			{
				search++;
				continue;
			}
			emptyMeld = search;
			found = true;
		}
		meldCurrentID = search;
		bool isValid = false;
		int jokerCount = 0;
		List<Card> jokers = new List<Card>();
		bool sameSuit = false;
		bool isSet = false;
		foreach (Card card in selectedCard)
		{
			if (card.value == Card.CardValue.Joker)
			{
				jokers.Add(card);
				jokerCount++;
			}
		}
		if (selectedCard.Count == jokers.Count)
		{
			return false;
		}
		// One joker: the plain cards form a set when they all share a value.
		if (jokerCount == 1)
		{
			print("we have 1 joker");
			isSet = true;
			int num4 = 0;
			bool flag5 = false;
			while (!flag5)
			{
				if (selectedCard[num4].value == Card.CardValue.Joker)
				{
					num4++;
					continue;
				}
				flag5 = true;
			}
			foreach (Card card2 in selectedCard)
			{
				if (card2.value != Card.CardValue.Joker && selectedCard[num4].value != card2.value)
				{
					isSet = false;
				}
			}
			if (isSet)
			{
				print("is a pair");
				int jokerPos = 0;
				for (int i = 0; i < selectedCard.Count; i++)
				{
					if (selectedCard[i].value == Card.CardValue.Joker)
					{
						jokerPos = i;
					}
				}
				// A set with a joker needs three or four cards whose plain cards have different
				// suits (two plain cards: they differ; three: first and second differ and second
				// and third differ). The joker takes a suit the plain cards lack, the last missing
				// one in the order heart, diamond, spade, club.
				if (selectedCard.Count <= 4 && selectedCard.Count >= 3)
				{
					List<Card> plainCards = new List<Card>();
					foreach (Card card3 in selectedCard)
					{
						if (card3.value != Card.CardValue.Joker)
						{
							plainCards.Add(card3);
						}
					}
					if (plainCards.Count == 2)
					{
						if (plainCards[0].suit != plainCards[1].suit)
						{
							Card.Suit suit = Card.Suit.Heart;
							bool hasHeart = false;
							bool hasDiamond = false;
							bool hasSpade = false;
							bool hasClub = false;
							int pos = 0;
							foreach (Card card4 in plainCards)
							{
								if (card4.suit == Card.Suit.Heart)
								{
									hasHeart = true;
								}
								if (card4.suit == Card.Suit.Diamond)
								{
									hasDiamond = true;
								}
								if (card4.suit == Card.Suit.Spade)
								{
									hasSpade = true;
								}
								if (card4.suit == Card.Suit.Club)
								{
									hasClub = true;
								}
							}
							if (!hasHeart && selectedCard[jokerPos].value == Card.CardValue.Joker)
							{
								for (int j = 0; j < 14; j++)
								{
									if (j == (int)plainCards[0].value)
									{
										pos = j;
									}
								}
								suit = Card.Suit.Heart;
							}
							if (!hasDiamond && selectedCard[jokerPos].value == Card.CardValue.Joker)
							{
								for (int k = 0; k < 14; k++)
								{
									if (k == (int)plainCards[0].value)
									{
										pos = k;
									}
								}
								suit = Card.Suit.Diamond;
							}
							if (!hasSpade && selectedCard[jokerPos].value == Card.CardValue.Joker)
							{
								for (int l = 0; l < 14; l++)
								{
									if (l == (int)plainCards[0].value)
									{
										pos = l;
									}
								}
								suit = Card.Suit.Spade;
							}
							if (!hasClub && selectedCard[jokerPos].value == Card.CardValue.Joker)
							{
								for (int m = 0; m < 14; m++)
								{
									if (m == (int)plainCards[0].value)
									{
										pos = m;
									}
								}
								suit = Card.Suit.Club;
							}
							meldTestType = "Value";
							meld[emptyMeld].meldType = "Value";
							// _short1Joker assigns the joker's suit, id, idAlt and score from pos
							// + 1; its value is then set to the plain cards' value.
							_short1Joker(jokerPos, pos + 1, suit);
							selectedCard[jokerPos].value = plainCards[0].value;
							isValid = true;
						}
					}
					else if (plainCards.Count == 3 && plainCards[0].suit != plainCards[1].suit && plainCards[1].suit != plainCards[2].suit)
					{
						Card.Suit suit2 = Card.Suit.Heart;
						bool hasHeart = false;
						bool hasDiamond = false;
						bool hasSpade = false;
						bool hasClub = false;
						int pos2 = 0;
						foreach (Card card5 in plainCards)
						{
							if (card5.suit == Card.Suit.Heart)
							{
								hasHeart = true;
							}
							if (card5.suit == Card.Suit.Diamond)
							{
								hasDiamond = true;
							}
							if (card5.suit == Card.Suit.Spade)
							{
								hasSpade = true;
							}
							if (card5.suit == Card.Suit.Club)
							{
								hasClub = true;
							}
						}
						if (!hasHeart && selectedCard[jokerPos].value == Card.CardValue.Joker)
						{
							for (int n = 0; n < 14; n++)
							{
								if (n == (int)plainCards[0].value)
								{
									pos2 = n;
								}
							}
							suit2 = Card.Suit.Heart;
						}
						if (!hasDiamond && selectedCard[jokerPos].value == Card.CardValue.Joker)
						{
							for (int num6 = 0; num6 < 14; num6++)
							{
								if (num6 == (int)plainCards[0].value)
								{
									pos2 = num6;
								}
							}
							suit2 = Card.Suit.Diamond;
						}
						if (!hasSpade && selectedCard[jokerPos].value == Card.CardValue.Joker)
						{
							for (int num7 = 0; num7 < 14; num7++)
							{
								if (num7 == (int)plainCards[0].value)
								{
									pos2 = num7;
								}
							}
							suit2 = Card.Suit.Spade;
						}
						if (!hasClub && selectedCard[jokerPos].value == Card.CardValue.Joker)
						{
							for (int num8 = 0; num8 < 14; num8++)
							{
								if (num8 == (int)plainCards[0].value)
								{
									pos2 = num8;
								}
							}
							suit2 = Card.Suit.Club;
						}
						meldTestType = "Value";
						meld[emptyMeld].meldType = "Value";
						_short1Joker(jokerPos, pos2 + 1, suit2);
						selectedCard[jokerPos].value = plainCards[0].value;
						isValid = true;
					}
				}
				else
				{
					print("Valid with joker: " + isValid);
					isValid = false;
				}
			}
			// When the plain cards are not a set but share one suit, a run with one joker is
			// tried.
			sameSuit = true;
			List<Card> list3 = new List<Card>();
			foreach (Card card6 in selectedCard)
			{
				if (card6.value != Card.CardValue.Joker)
				{
					list3.Add(card6);
				}
			}
			foreach (Card card7 in list3)
			{
				if (card7.suit != list3[0].suit)
				{
					sameSuit = false;
				}
			}
			if (!isSet && sameSuit)
			{
				print("is not a pair");
				int num9 = 0;
				for (int num10 = 0; num10 < selectedCard.Count; num10++)
				{
					if (selectedCard[num10].value == Card.CardValue.Joker)
					{
						num9 = num10;
					}
				}
				if (selectedCard.Count >= 3)
				{
					int jokerPos = 0;
					int num12 = 0;
					List<Card> plainCards = new List<Card>();
					foreach (Card card8 in selectedCard)
					{
						if (card8.value != Card.CardValue.Joker)
						{
							plainCards.Add(card8);
						}
						else
						{
							jokerPos = num12;
						}
						num12++;
					}
					// Plain cards are sorted by value; adjacent positions one apart count toward
					// an unbroken run, and the first gap of exactly two is filled by the joker, so
					// 5, 6, 8 make the joker a 7. A second such gap turns the joker back into its
					// joker identity and fails.
					plainCards = (from c in plainCards
						orderby c.value
						select c).ToList();
					bool gapFilled = false;
					int num13 = 0;
					int num14 = 0;
					for (int num15 = 0; num15 < plainCards.Count - 1; num15++)
					{
						if (Card.returnPositionOfValue(plainCards[num15].value) == Card.returnPositionOfValue(plainCards[num15 + 1].value) - 1)
						{
							num14++;
							print("Difference is one" + Card.returnPositionOfValue(plainCards[num15].value) + Card.returnPositionOfValue(plainCards[num15 + 1].value));
						}
						if (Card.returnPositionOfValue(plainCards[num15].value) == Card.returnPositionOfValue(plainCards[num15 + 1].value) - 2)
						{
							print("Difference is two" + Card.returnPositionOfValue(plainCards[num15].value) + Card.returnPositionOfValue(plainCards[num15 + 1].value));
							if (!gapFilled)
							{
								gapFilled = true;
								num13 = Card.returnPositionOfValue(plainCards[num15].value) + 1;
								playersPlayedSequence[playerID] = 1;
								meldTestType = "Suit";
								meld[emptyMeld].meldType = "Suit";
								_short1Joker(jokerPos, num13, plainCards[0].suit);
								isValid = true;
							}
							else if (gapFilled)
							{
								selectedCard[jokerPos].value = Card.CardValue.Joker;
								selectedCard[jokerPos].suit = selectedCard[jokerPos].suitJoker;
								selectedCard[jokerPos].id = selectedCard[jokerPos].idJoker;
								selectedCard[jokerPos].idAlt = selectedCard[jokerPos].idAltJoker;
								selectedCard[jokerPos].score = 0;
								selectedCard[jokerPos].name = "Card " + selectedCard[jokerPos].id + " " + selectedCard[jokerPos].idAlt;
								isValid = false;
							}
						}
					}
					// With no gap, the joker extends an end: if it was selected first, below the
					// lowest card unless that is at value 0, then above; otherwise above the
					// highest unless that is an ace, then below.
					if (num14 == plainCards.Count - 1)
					{
						if (selectedCard[0].value == Card.CardValue.Joker)
						{
							if ((int)plainCards[0].value != 0)
							{
								playersPlayedSequence[playerID] = 1;
								meldTestType = "Suit";
								meld[emptyMeld].meldType = "Suit";
								_short1Joker(jokerPos, Card.returnPositionOfValue(plainCards[0].value) - 1, plainCards[0].suit);
								isValid = true;
							}
							else if (plainCards[plainCards.Count - 1].value != Card.CardValue.A)
							{
								playersPlayedSequence[playerID] = 1;
								meldTestType = "Suit";
								meld[emptyMeld].meldType = "Suit";
								_short1Joker(jokerPos, Card.returnPositionOfValue(plainCards[plainCards.Count - 1].value) + 1, plainCards[0].suit);
								isValid = true;
							}
						}
						else if (plainCards[plainCards.Count - 1].value != Card.CardValue.A)
						{
							playersPlayedSequence[playerID] = 1;
							meldTestType = "Suit";
							meld[emptyMeld].meldType = "Suit";
							_short1Joker(jokerPos, Card.returnPositionOfValue(plainCards[plainCards.Count - 1].value) + 1, plainCards[0].suit);
							isValid = true;
						}
						else if ((int)plainCards[0].value != 0)
						{
							playersPlayedSequence[playerID] = 1;
							meldTestType = "Suit";
							meld[emptyMeld].meldType = "Suit";
							_short1Joker(jokerPos, Card.returnPositionOfValue(plainCards[0].value) - 1, plainCards[0].suit);
							isValid = true;
						}
					}
				}
				else
				{
					print("2 Valid with joker: " + isValid);
					isValid = false;
				}
			}
		}
		// More than one joker is tried only when oneJoker is 0.
		if (jokerCount > 1 && PlayerPrefs.GetInt("oneJoker", 1) == 0)
		{
			print("we have " + jokerCount + " joker");
			if (selectedCard.Count >= 3 && selectedCard.Count <= 4)
			{
				isSet = true;
				int num16 = 0;
				List<Card> list5 = new List<Card>();
				bool flag15 = false;
				foreach (Card card9 in selectedCard)
				{
					if (card9.value != Card.CardValue.Joker)
					{
						list5.Add(card9);
					}
				}
				// Set case: plain cards share a value; flag15 marks the suits as compatible (one
				// plain card, two of different suits, or three with neighbouring suits differing).
				for (int num17 = 1; num17 < list5.Count; num17++)
				{
					if (list5[0].value != list5[num17].value)
					{
						isSet = false;
						print("Not a pair");
					}
				}
				if (isSet)
				{
					print("It's a pair");
					if (list5.Count == 1)
					{
						flag15 = true;
					}
					else if (list5.Count == 2)
					{
						if (list5[0].suit != list5[1].suit)
						{
							flag15 = true;
						}
					}
					else if (list5.Count == 3 && list5[0].suit != list5[1].suit && list5[1].suit != list5[2].suit)
					{
						flag15 = true;
					}
					// Each joker takes a missing suit in turn; the plain list is rebuilt each
					// time, so a joker already given a value counts as plain and the next joker
					// picks a different suit.
					for (int num18 = 0; num18 < selectedCard.Count; num18++)
					{
						if (selectedCard[num18].value == Card.CardValue.Joker)
						{
							Card.Suit suit3 = Card.Suit.Heart;
							bool hasHeart = false;
							bool hasDiamond = false;
							bool hasSpade = false;
							bool hasClub = false;
							int pos3 = 0;
							list5 = new List<Card>();
							foreach (Card card10 in selectedCard)
							{
								if (card10.value != Card.CardValue.Joker)
								{
									list5.Add(card10);
								}
							}
							foreach (Card card11 in list5)
							{
								if (card11.suit == Card.Suit.Heart)
								{
									hasHeart = true;
								}
								if (card11.suit == Card.Suit.Diamond)
								{
									hasDiamond = true;
								}
								if (card11.suit == Card.Suit.Spade)
								{
									hasSpade = true;
								}
								if (card11.suit == Card.Suit.Club)
								{
									hasClub = true;
								}
							}
							if (!hasHeart && selectedCard[num18].value == Card.CardValue.Joker)
							{
								for (int num19 = 0; num19 < 14; num19++)
								{
									if (num19 == (int)list5[0].value)
									{
										pos3 = num19;
									}
								}
								suit3 = Card.Suit.Heart;
							}
							if (!hasDiamond && selectedCard[num18].value == Card.CardValue.Joker)
							{
								for (int num20 = 0; num20 < 14; num20++)
								{
									if (num20 == (int)list5[0].value)
									{
										pos3 = num20;
									}
								}
								suit3 = Card.Suit.Diamond;
							}
							if (!hasSpade && selectedCard[num18].value == Card.CardValue.Joker)
							{
								for (int num21 = 0; num21 < 14; num21++)
								{
									if (num21 == (int)list5[0].value)
									{
										pos3 = num21;
									}
								}
								suit3 = Card.Suit.Spade;
							}
							if (!hasClub && selectedCard[num18].value == Card.CardValue.Joker)
							{
								for (int num22 = 0; num22 < 14; num22++)
								{
									if (num22 == (int)list5[0].value)
									{
										pos3 = num22;
									}
								}
								suit3 = Card.Suit.Club;
							}
							meldTestType = "Value";
							meld[emptyMeld].meldType = "Value";
							_short1Joker(num18, pos3 + 1, suit3);
							selectedCard[num18].value = list5[0].value;
						}
					}
					if (flag15)
					{
						isValid = true;
					}
				}
			}
			if (selectedCard.Count >= 3 && !isSet)
			{
				// Run case: same-suit plain cards are sorted and every missing value position
				// between neighbours is listed as a gap, so 4 and 7 give gaps 5 and 6.
				List<int> gapValues = new List<int>();
				int gapCount = 0;
				sameSuit = true;
				List<Card> list7 = new List<Card>();
				foreach (Card card12 in selectedCard)
				{
					if (card12.value != Card.CardValue.Joker)
					{
						list7.Add(card12);
					}
				}
				foreach (Card card13 in list7)
				{
					if (card13.suit != list7[0].suit)
					{
						sameSuit = false;
					}
				}
				if (sameSuit)
				{
					print("It's a sequence");
					if (selectedCard.Count < 14)
					{
						list7 = (from c in list7
							orderby c.value
							select c).ToList();
						for (int num24 = 0; num24 < list7.Count - 1; num24++)
						{
							if (Card.returnPositionOfValue(list7[num24].value) + 1 < Card.returnPositionOfValue(list7[num24 + 1].value))
							{
								gapCount += Card.returnPositionOfValue(list7[num24 + 1].value) - (Card.returnPositionOfValue(list7[num24].value) + 1);
								for (int num25 = Card.returnPositionOfValue(list7[num24].value) + 1; num25 < Card.returnPositionOfValue(list7[num24 + 1].value); num25++)
								{
									gapValues.Add(num25);
								}
							}
						}
						// As many jokers as gaps: joker i fills gap i.
						if (gapCount == jokers.Count)
						{
							print("same number of jokers");
							for (int num26 = 0; num26 < gapValues.Count; num26++)
							{
								int num27 = 0;
								for (int num28 = 0; num28 < jokers.Count; num28++)
								{
									for (int num29 = 0; num29 < selectedCard.Count; num29++)
									{
										if (jokers[num28].GetInstanceID() == selectedCard[num29].GetInstanceID())
										{
											num27 = num29;
											playersPlayedSequence[playerID] = 1;
											meldTestType = "Suit";
											meld[emptyMeld].meldType = "Suit";
											_short1Joker(num27, gapValues[num28], list7[0].suit);
										}
									}
								}
								isValid = true;
							}
						}
						// More jokers than gaps: gaps are filled first; then jokers selected
						// before the first plain card (counted in num31) extend the run below, or
						// above when the lowest card is at value 0 and the highest is not an ace;
						// then up to one joker per plain card extends above, or below when the
						// highest is an ace.
						if (gapCount < jokers.Count)
						{
							print("more jokers");
							int jokersPlaced = 0;
							int num31 = 0;
							bool flag20 = false;
							foreach (Card card14 in selectedCard)
							{
								if (!flag20)
								{
									if (card14.value != Card.CardValue.Joker)
									{
										flag20 = true;
									}
									else
									{
										num31++;
									}
								}
							}
							int num32 = 0;
							flag20 = false;
							foreach (Card card15 in selectedCard)
							{
								if (card15.value != Card.CardValue.Joker)
								{
									flag20 = true;
								}
								if (flag20 && card15.value != Card.CardValue.Joker)
								{
									num32++;
								}
							}
							int jokerPos = 0;
							for (int num34 = 0; num34 < gapCount; num34++)
							{
								for (int num35 = 0; num35 < selectedCard.Count; num35++)
								{
									if (jokers[num34].GetInstanceID() == selectedCard[num35].GetInstanceID())
									{
										jokerPos = num35;
										jokersPlaced++;
										playersPlayedSequence[playerID] = 1;
										meldTestType = "Suit";
										meld[emptyMeld].meldType = "Suit";
										_short1Joker(jokerPos, gapValues[num34], list7[0].suit);
									}
								}
							}
							list7 = new List<Card>();
							foreach (Card card16 in selectedCard)
							{
								if (card16.value != Card.CardValue.Joker)
								{
									list7.Add(card16);
								}
							}
							list7 = (from c in list7
								orderby c.value
								select c).ToList();
							for (int num36 = 0; num36 < num31; num36++)
							{
								if (jokers.Count - jokersPlaced <= 0)
								{
									continue;
								}
								if ((int)list7[0].value != 0)
								{
									jokersPlaced++;
									bool flag21 = false;
									// Each extension takes the first selected card whose value is
									// still Joker, since placed jokers no longer have that value,
									// and re-sorts the plain list to include it.
									for (int num37 = 0; num37 < selectedCard.Count; num37++)
									{
										if (!flag21 && selectedCard[num37].value == Card.CardValue.Joker)
										{
											flag21 = true;
											jokerPos = num37;
										}
									}
									playersPlayedSequence[playerID] = 1;
									meldTestType = "Suit";
									meld[emptyMeld].meldType = "Suit";
									_short1Joker(jokerPos, Card.returnPositionOfValue(list7[0].value) - 1, list7[0].suit);
									list7 = new List<Card>();
									foreach (Card card17 in selectedCard)
									{
										if (card17.value != Card.CardValue.Joker)
										{
											list7.Add(card17);
										}
									}
									list7 = (from c in list7
										orderby c.value
										select c).ToList();
								}
								else
								{
									if (!(list7[list7.Count - 1].value != Card.CardValue.A))
									{
										continue;
									}
									jokersPlaced++;
									bool flag22 = false;
									for (int num38 = 0; num38 < selectedCard.Count; num38++)
									{
										if (!flag22 && selectedCard[num38].value == Card.CardValue.Joker)
										{
											flag22 = true;
											jokerPos = num38;
										}
									}
									playersPlayedSequence[playerID] = 1;
									meldTestType = "Suit";
									meld[emptyMeld].meldType = "Suit";
									_short1Joker(jokerPos, Card.returnPositionOfValue(list7[list7.Count - 1].value) + 1, list7[0].suit);
									list7 = new List<Card>();
									foreach (Card card18 in selectedCard)
									{
										if (card18.value != Card.CardValue.Joker)
										{
											list7.Add(card18);
										}
									}
									list7 = (from c in list7
										orderby c.value
										select c).ToList();
								}
							}
							for (int num39 = 0; num39 < num32; num39++)
							{
								if (jokers.Count - jokersPlaced <= 0)
								{
									continue;
								}
								if (list7[list7.Count - 1].value != Card.CardValue.A)
								{
									jokersPlaced++;
									bool flag23 = false;
									for (int num40 = 0; num40 < selectedCard.Count; num40++)
									{
										if (!flag23 && selectedCard[num40].value == Card.CardValue.Joker)
										{
											flag23 = true;
											jokerPos = num40;
										}
									}
									playersPlayedSequence[playerID] = 1;
									meldTestType = "Suit";
									meld[emptyMeld].meldType = "Suit";
									_short1Joker(jokerPos, Card.returnPositionOfValue(list7[list7.Count - 1].value) + 1, list7[0].suit);
									list7 = new List<Card>();
									foreach (Card card19 in selectedCard)
									{
										if (card19.value != Card.CardValue.Joker)
										{
											list7.Add(card19);
										}
									}
									list7 = (from c in list7
										orderby c.value
										select c).ToList();
								}
								else if ((int)list7[0].value != 0)
								{
									jokersPlaced++;
									bool flag24 = false;
									for (int num41 = 0; num41 < selectedCard.Count; num41++)
									{
										if (!flag24 && selectedCard[num41].value == Card.CardValue.Joker)
										{
											flag24 = true;
											jokerPos = num41;
										}
									}
									playersPlayedSequence[playerID] = 1;
									meldTestType = "Suit";
									meld[emptyMeld].meldType = "Suit";
									_short1Joker(jokerPos, Card.returnPositionOfValue(list7[0].value) - 1, list7[0].suit);
									list7 = new List<Card>();
									foreach (Card card20 in selectedCard)
									{
										if (card20.value != Card.CardValue.Joker)
										{
											list7.Add(card20);
										}
									}
									list7 = (from c in list7
										orderby c.value
										select c).ToList();
								}
							}
							isValid = true;
						}
					}
				}
			}
		}
		print("3 Valid with joker: " + isValid);
		if (jokerCount == selectedCard.Count)
		{
			print("All the cards are jokers");
			isValid = false;
		}
		return isValid;
	}

	public void _short1Joker(int jokerPosition, int pos, Card.Suit suit)
	{
		int id = pos;
		selectedCard[jokerPosition].value = (Card.CardValue)id;
		selectedCard[jokerPosition].suit = suit;
		selectedCard[jokerPosition].idJoker = selectedCard[jokerPosition].id;
		selectedCard[jokerPosition].idAltJoker = selectedCard[jokerPosition].idAlt;
		if (selectedCard[jokerPosition].suit == Card.Suit.Spade)
		{
			id += 13;
		}
		if (selectedCard[jokerPosition].suit == Card.Suit.Diamond)
		{
			id += 26;
		}
		if (selectedCard[jokerPosition].suit == Card.Suit.Club)
		{
			id += 39;
		}
		selectedCard[jokerPosition].id = id;
		int suitPos = 0;
		int valuePos = 0;
		if (selectedCard[jokerPosition].id < 52)
		{
			suitPos = selectedCard[jokerPosition].id / 13;
		}
		if (selectedCard[jokerPosition].id < 52)
		{
			valuePos = selectedCard[jokerPosition].id % 13;
		}
		int idAlt = valuePos * 4 + suitPos;
		if (selectedCard[jokerPosition].id >= 52)
		{
			idAlt = selectedCard[jokerPosition].id;
		}
		selectedCard[jokerPosition].idAlt = idAlt;
		selectedCard[jokerPosition].score = 0;
		if (PlayerPrefs.GetInt("jokerIsZero", 1) == 0)
		{
			int score = (int)selectedCard[jokerPosition].value + 2;
			selectedCard[jokerPosition].score = score;
			if (score > 10)
			{
				selectedCard[jokerPosition].score = 10;
			}
			if (selectedCard[jokerPosition].value == Card.CardValue.A)
			{
				selectedCard[jokerPosition].score = 11;
			}
		}
		selectedCard[jokerPosition].name = "Card " + selectedCard[jokerPosition].id + " " + selectedCard[jokerPosition].idAlt;
	}
}
