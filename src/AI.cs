/*
 * Plays one computer turn of a rummy-style card game, run as a chain of coroutines that Behaviour
 * starts. Action reads the current player, has GetCard build the cardOption grid of which suit and
 * value the hand holds, then runs CheckMeld to turn jokers into gap-fillers, decide whether to
 * take the discard top and collect candidate runs and sets. It then draws from the stock if needed
 * and, when the difficulty allows, runs Meld to lay the candidates down and CheckMeldTable to add
 * cards and jokers to complete table melds, before Discard ends the turn. Each sub-coroutine
 * signals it has finished by setting the shared isInTheMainLoop flag that Action polls. House
 * rules are read from PlayerPrefs keys at each check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI : MonoBehaviour
{
	/// <summary>
	/// Static handle to the instance whose Start ran last.
	/// </summary>
	public static AI ai;
	/// <summary>
	/// Grid indexed [suit, value] and rebuilt by GetCard each turn. available means the hand holds
	/// that card, or a joker was turned into it, or, below Expert, it is the discard top. inUse
	/// means a candidate meld or a table play has already claimed it.
	/// </summary>
	private CardOption[,] cardOption;
	/// <summary>
	/// Set as soon as the turn has taken the discard top. Action checks it to skip the stock draw,
	/// and every later draw path in CheckMeld tests it so at most one discard draw happens per
	/// pass.
	/// </summary>
	public bool drawFromDiscard;
	/// <summary>
	/// Candidate melds from CheckMeld. Meld plays them, and Discard refuses to throw any card
	/// listed here.
	/// </summary>
	public List<MeldOption> meldOption;
	public Player player;
	private int playerID;
	/// <summary>
	/// Static, so every instance shares one level. Start resets it to Expert.
	/// </summary>
	public static Difficulty dif;
	/// <summary>
	/// Turns on only after GetCard has filled cardOption, so OnDrawGizmos never reads the grid
	/// before it exists.
	/// </summary>
	private bool test;
	public enum Difficulty
	{
		Beginner,
		Intermediary,
		Expert
	}
	/// <summary>
	/// Set by Meld and read by Discard to choose between throwing a normal candidate and throwing
	/// back the card taken from the discard pile.
	/// </summary>
	private bool drawnCardWasMelded;
	/// <summary>
	/// Runs once when the component starts. It overwrites dif with Expert, so any level set before
	/// Start is lost.
	/// </summary>
	private void Start()
	{
		ai = this;
		dif = Difficulty.Expert;
	}
	/// <summary>
	/// Entry point for a computer turn. The coroutine is started by name, so renaming Action breaks
	/// this call.
	/// </summary>
	public void Behaviour()
	{
		StartCoroutine("Action");
	}
	/// <summary>
	/// Handshake flag. Action clears it, starts a sub-coroutine and yields each frame until that
	/// coroutine sets it true on every exit path.
	/// </summary>
	private bool isInTheMainLoop;
	/// <summary>
	/// Set when CheckMeld used a joker and drew a joker from the discard pile. While set, the
	/// points-to-meld check before drawing a discarded joker is skipped.
	/// </summary>
	private bool canUseTheJoker;
	public List<Card> optionToDiscard;
	/// <summary>
	/// Runs the turn in this order: build grid, CheckMeld, stock draw, Meld, CheckMeldTable,
	/// Discard. Short waits between steps space out the moves on screen.
	/// </summary>
	IEnumerator Action()
	{
		yield return new WaitForSeconds(0.3f);
		playerID = GameManager.instance.playerID;
		player = GameManager.instance.playerList[playerID];
		// Must run before CheckMeld because it rebuilds cardOption from the current hand. The
		// last turn's draw is forgotten first, so GetCard weighs this turn's discard top.
		drawFromDiscard = false;
		GetCard();
		// From here on the grid exists, so the gizmo view may draw it.
		test = true;
		isInTheMainLoop = false;
		StartCoroutine("CheckMeld");
		yield return new WaitForSeconds(0.1f);
		while (!isInTheMainLoop) {
			yield return null;
		}
		// The stock is used only when CheckMeld did not take the discard top.
		if (!drawFromDiscard) {
			DrawCard(false);
		}
		yield return new WaitForSeconds(0.5f);
		bool canMeld = false;
		// Difficulty decides whether melding is tried. Random.Range(0, 100) gives 0 to 99, so "<
		// 40" passes 40 of 100 values and "< 70" passes 70. Beginner also needs playerList[0], not
		// the acting player's hand, to hold 10 cards or fewer.
		switch (dif) {
		case Difficulty.Beginner:
			int playerLength = GameManager.instance.playerList[0].card.Count;
			if (playerLength <= 10) {
				int random = UnityEngine.Random.Range(0, 100);
				if (random< 40) {
					canMeld = true;
				}
			}
			break;
		case Difficulty.Intermediary:
			int random1 = UnityEngine.Random.Range(0, 100);
			if (random1 < 70) {
				canMeld = true;
			}
			break;
		case Difficulty.Expert:
			canMeld = true;
			break;
		}
		if (canMeld) {
			isInTheMainLoop = false;
			StartCoroutine("Meld");
			while (!isInTheMainLoop) {
				yield return null;
			}
		}
		yield return new WaitForSeconds(0.5f);
		bool canCheck = false;
		// Difficulty decides whether cards are added to table melds: Beginner only at 3 cards or
		// fewer in hand, Intermediary at 14 or fewer, Expert always.
		switch (dif) {
		case Difficulty.Beginner:
			int playerLength = player.card.Count;
			if (playerLength <= 3) {
				canCheck = true;
			}
			break;
		case Difficulty.Intermediary:
			int playerLength1 = player.card.Count;
			if (playerLength1 <= 14) {
				canCheck = true;
			}
			break;
		case Difficulty.Expert:
			canCheck = true;
			break;
		}
		if (canCheck) {
			isInTheMainLoop = false;
			StartCoroutine("CheckMeldTable");
			while (!isInTheMainLoop) {
				yield return null;
			}
		}
		// Discard runs synchronously and calls GameManager.DoDiscard, which closes the turn.
		Discard();
	}
	/// <summary>
	/// Works in stages over the shared cardOption grid. It fills gaps with jokers, decides on the
	/// discard top, records runs and sets in meldOption, checks whether the discard top extends a
	/// table meld, and finally may take a discarded joker. It ends by setting isInTheMainLoop.
	/// </summary>
	IEnumerator CheckMeld()
	{
		// Limits joker gap-filling to one per pass while the "oneJoker" rule is on (its default).
		bool replacedJoker = false;
		yield return null;
		meldOption = new List<MeldOption>();
		int suitAmount = 4;
		int valueAmount = 13;
		int initialValueOfJokers = 0;
		int noOfAvailableJokers = 0;
		List<Card> availableJokers = new List<Card>();
		foreach (Card card in GameManager.instance.playerList[playerID].card) {
			if (card.value == Card.CardValue.Joker) {
				noOfAvailableJokers++;
				availableJokers.Add(card);
			}
		}
		// replaceJoker always takes the last list element, so reversing makes jokers go out in
		// hand order.
		availableJokers.Reverse();
		initialValueOfJokers = noOfAvailableJokers;
		if (noOfAvailableJokers > 0) {
			// Jokers may fill gaps unless "noJokersInTheFirstMeld" is 1 and this player has not
			// yet made a first meld.
			if (PlayerPrefs.GetInt("noJokersInTheFirstMeld", 0) == 0 || (PlayerPrefs.GetInt("noJokersInTheFirstMeld", 0) == 1 && GameManager.instance.playerWhoSucceededTheFistMeld[playerID] == 1)) {
				for (int suitPos = 0; suitPos < suitAmount; suitPos++) {
					// Bounds are chosen so that every index checked stays inside 0..12. Here
					// valuePos runs from 11 down to 2, so valuePos-2 is at least 0.
					for (int valuePos = valueAmount - 2; valuePos > 1; valuePos--) {
						// Gap at the top of a pair. Example: positions 4 and 5 held and free,
						// position 6 missing, so the joker becomes position 6 of that suit.
						if (!cardOption[suitPos, valuePos].available && availableJokers.Count > 0 && cardOption[suitPos, valuePos - 1].available && cardOption[suitPos, valuePos - 1].inUse == false && cardOption[suitPos, valuePos - 2].available && cardOption[suitPos, valuePos - 2].inUse == false) {
							// With "oneJoker" at 0 every matching gap gets a joker while jokers
							// last. At 1 only the first match does.
							if (PlayerPrefs.GetInt("oneJoker", 1) == 0 || (PlayerPrefs.GetInt("oneJoker", 1) == 1 && !replacedJoker)) {
								replacedJoker = true;
								replaceJoker(suitPos, valuePos, availableJokers);
								yield return new WaitForSeconds(0.5f);
							}
						}
					}
					// Gap below a pair. valuePos runs 9 down to 0, so valuePos+2 reaches at most
					// 11. Example: 7 and 8 held, 6 missing.
					for (int valuePos = valueAmount - 4; valuePos >= 0; valuePos--) {
						if (!cardOption[suitPos, valuePos].available && availableJokers.Count > 0 && cardOption[suitPos, valuePos + 2].available && cardOption[suitPos, valuePos + 2].inUse == false && cardOption[suitPos, valuePos + 1].available && cardOption[suitPos, valuePos + 1].inUse == false) {
							if (PlayerPrefs.GetInt("oneJoker", 1) == 0 || (PlayerPrefs.GetInt("oneJoker", 1) == 1 && !replacedJoker)) {
								replacedJoker = true;
								MonoBehaviour.print("Replace| " + suitPos + " " + valuePos);
								replaceJoker(suitPos, valuePos, availableJokers);
								yield return new WaitForSeconds(0.5f);
							}
						}
					}
					// Gap between two cards. valuePos runs 10 down to 1. Example: 5 and 7 held, 6
					// missing.
					for (int valuePos = valueAmount - 3; valuePos > 0; valuePos--) {
						if (!cardOption[suitPos, valuePos].available && availableJokers.Count > 0 && cardOption[suitPos, valuePos + 1].available && cardOption[suitPos, valuePos + 1].inUse == false && cardOption[suitPos, valuePos - 1].available && cardOption[suitPos, valuePos - 1].inUse == false) {
							if (PlayerPrefs.GetInt("oneJoker", 1) == 0 || (PlayerPrefs.GetInt("oneJoker", 1) == 1 && !replacedJoker)) {
								replacedJoker = true;
								replaceJoker(suitPos, valuePos, availableJokers);
								yield return new WaitForSeconds(0.5f);
							}
						}
					}
				}
				// Jokers turned into cards by replaceJoker no longer have value Joker, so
				// recounting leaves only the unused ones for the set checks below.
				noOfAvailableJokers = 0;
				availableJokers = new List<Card>();
				foreach (Card card in GameManager.instance.playerList[playerID].card) {
					if (card.value == Card.CardValue.Joker) {
						noOfAvailableJokers++;
						availableJokers.Add(card);
					}
				}
				availableJokers.Reverse();
			}
		}
		if (noOfAvailableJokers > 0) {
			if (PlayerPrefs.GetInt("noJokersInTheFirstMeld", 0) == 0 || (PlayerPrefs.GetInt("noJokersInTheFirstMeld", 0) == 1 && GameManager.instance.playerWhoSucceededTheFistMeld[playerID] == 1)) {

				// Same-value set with a gap in the middle suit: suit 1 or 2 missing while the
				// suits on both sides are held. Value 12 is not checked.
				for (int suitPos = 1; suitPos < suitAmount - 1; suitPos++) {
					for (int valuePos = 0; valuePos < valueAmount - 1; valuePos++) {
						if (!cardOption[suitPos, valuePos].available && availableJokers.Count > 0 && cardOption[suitPos + 1, valuePos].available && cardOption[suitPos + 1, valuePos].inUse == false && cardOption[suitPos - 1, valuePos].available && cardOption[suitPos - 1, valuePos].inUse == false) {
							if (PlayerPrefs.GetInt("oneJoker", 1) == 0 || (PlayerPrefs.GetInt("oneJoker", 1) == 1 && !replacedJoker)) {
								replacedJoker = true;
								MonoBehaviour.print("Replace| " + suitPos + " " + valuePos);
								replaceJoker(suitPos, valuePos, availableJokers);
								yield return new WaitForSeconds(0.5f);
							}
						}
					}
				}
				// Set with the gap in suit 0 or 1 and the next two suits held.
				for (int suitPos = 0; suitPos < suitAmount - 2; suitPos++) {
					for (int valuePos = 0; valuePos < valueAmount - 1; valuePos++) {
						if (!cardOption[suitPos, valuePos].available && availableJokers.Count > 0 && cardOption[suitPos + 1, valuePos].available && cardOption[suitPos + 1, valuePos].inUse == false && cardOption[suitPos + 2, valuePos].available && cardOption[suitPos + 2, valuePos].inUse == false) {
							if (PlayerPrefs.GetInt("oneJoker", 1) == 0 || (PlayerPrefs.GetInt("oneJoker", 1) == 1 && !replacedJoker)) {
								replacedJoker = true;
								MonoBehaviour.print("Replace| " + suitPos + " " + valuePos);
								replaceJoker(suitPos, valuePos, availableJokers);
								yield return new WaitForSeconds(0.5f);
							}
						}
					}
				}
				// Set with the gap in suit 2 or 3 and the two suits before it held.
				for (int suitPos = 2; suitPos < suitAmount; suitPos++) {
					for (int valuePos = 0; valuePos < valueAmount - 1; valuePos++) {
						if (!cardOption[suitPos, valuePos].available && availableJokers.Count > 0 && cardOption[suitPos - 2, valuePos].available && cardOption[suitPos - 2, valuePos].inUse == false && cardOption[suitPos - 1, valuePos].available && cardOption[suitPos - 1, valuePos].inUse == false) {
							if (PlayerPrefs.GetInt("oneJoker", 1) == 0 || (PlayerPrefs.GetInt("oneJoker", 1) == 1 && !replacedJoker)) {
								replacedJoker = true;
								MonoBehaviour.print("Replace| " + suitPos + " " + valuePos);
								replaceJoker(suitPos, valuePos, availableJokers);
								yield return new WaitForSeconds(0.5f);
							}
						}
					}
				}
			}
		}

		drawFromDiscard = false;
		// The joker count drops only when replaceJoker consumed a joker. Ids of 52 and up are
		// jokers, so this takes a joker lying on the discard pile.
		if (initialValueOfJokers > availableJokers.Count && GameManager.instance.discardPile[GameManager.instance.discardPile.Count - 1] >= 52) {
			MonoBehaviour.print("The AI can use a Joker, draw it");
			drawFromDiscard = true;
			DrawCard(true);
			yield return null;
			canUseTheJoker = true;
		}
		if (!drawFromDiscard) {
			// Card ids 0 to 51 encode suit * 13 + value. Example: id 27 gives suit 2, value 1.
			int suit = GameManager.instance.discardPile[GameManager.instance.discardPile.Count - 1] / 13;
			int value = GameManager.instance.discardPile[GameManager.instance.discardPile.Count - 1]%13;
			bool canDraw = true;
			// Each of these three rules blocks the draw only when "meldFromDiscard" is 1 and its
			// condition is unmet: sequence already played, first meld done, or enough turns
			// passed. The empty branches mean the rule is satisfied.
			if (GameManager.instance.playersPlayedSequence[playerID] == 1 || PlayerPrefs.GetInt("sequenceRequired", 0) == 0) {
			} else if (PlayerPrefs.GetInt("meldFromDiscard", 0) == 1) {
				canDraw = false;
			}
			if (GameManager.instance.playerWhoSucceededTheFistMeld[playerID] == 1 || PlayerPrefs.GetInt("pointsToMeld", 51) == 0) {
			} else if (PlayerPrefs.GetInt("meldFromDiscard", 0) == 1) {
				canDraw = false;
			}
			if (GameManager.instance.turnAmount > PlayerPrefs.GetInt("turnsToMeld", 0)) {
			} else if (PlayerPrefs.GetInt("meldFromDiscard", 0) == 1) {
				canDraw = false;
			}
			// Jokers are never taken on this path; that case is handled at the end of the
			// coroutine.
			if (GameManager.instance.discardPile[GameManager.instance.discardPile.Count - 1] >= 52) {
				canDraw = false;
			}
			if (canDraw) {
				// If the hand already has a card with this id, it is not drawn again.
				foreach (Card card in GameManager.instance.playerList[playerID].card) {
					if (card.id == GameManager.instance.discardPile[GameManager.instance.discardPile.Count - 1]) {
						canDraw = false;
						break;
					}
				}
			}
			if (canDraw) {
				// valueJoker marks a joker on the table that stands for the suit and value now in
				// value and suit. Drawing the matching card lets CheckMeldTable swap it for that
				// joker later.
				foreach (Meld meld in GameManager.instance.meld) {
					foreach (Card card in meld.cardList) {
						if (card.valueJoker == Card.CardValue.Joker && (int)card.value == value && (int)card.suit == suit) {
							MonoBehaviour.print("The discarded card can replace a joker.");
							if (!drawFromDiscard) {
								cardOption[suit, value].available = true;
								drawFromDiscard = true;
								DrawCard(true);
								yield return null;
							}
							// Leaves only the inner loop. The drawFromDiscard test stops a second
							// draw from another meld.
							break;
						}
					}
				}
			}
		}

		// Scans each suit for runs of three or more cells that are available and not inUse. A run
		// ends at the first gap.
		for (int suitPos = 0; suitPos < suitAmount; suitPos++) {
			bool hasStart = false;
			int start = 0;
			int finish = 0;
			for (int valuePos = 0; valuePos < valueAmount; valuePos++) {
				bool avilable = cardOption[suitPos, valuePos].available;
				bool inUse = cardOption[suitPos, valuePos].inUse;
				bool forceAddOne = false;
				if (inUse) { //if this card is available but is in use don't add it
					avilable = false;
				}
				if (avilable) {
					if (!hasStart) {
						start = valuePos;
					}
					hasStart = true;
					// The loop never looks past position 12, so a run reaching it is closed here.
					// Example: 10, 11 and 12 held gives start 10, finish 12+1 = 13, amount 3.
					if (valuePos + 1 >= valueAmount) {
						avilable = false;
						forceAddOne = true;
					}
				}
				if (!avilable && hasStart) {
					hasStart = false;
					finish = valuePos;
					if (forceAddOne) {
						finish++;
					}
					int amount = finish - start;
					if (amount >= 3) {
						//found a meld
						if (!drawFromDiscard) {
							for (int i = finish - 1; i >= start; i--) {
								if (!drawFromDiscard) {
									bool useful = cardOption[suitPos, i].isFromDiscard;
									if (useful) {
										drawFromDiscard = true;
										DrawCard(true);
										yield return null;
										break;
									}
								}
							}
						}
						List<Card> tempList = new List<Card>();
						MeldOption temp = new MeldOption();
						// Picks from the hand, highest position first, the first card matching
						// each cell and marks the cell inUse so the set scan cannot reuse it.
						for (int i = finish - 1; i >= start; i--) {
							int currS = suitPos;
							int currV = i;
							for (int j = 0; j < player.card.Count; j++) {
								int suit = (int)player.card[j].suit;
								int value = (int)player.card[j].value;
								if (currS == suit) {
									if (currV == value) { //found a card that should be added to the meld
										if (cardOption[suitPos, i].available) {
											cardOption[suitPos, i].inUse = true;
											tempList.Add(player.card[j]);
											break;
										}
									}
								}
							}
						}
						temp.card = tempList;
						GameManager.instance.meldTestType = "Suit";
						temp.type = "Suit";
						bool dupplicate = false;
						// check if the card we want to add is already in another meld
						foreach (MeldOption meld in meldOption) {
							foreach (Card card in meld.card) {
								foreach (Card temp2 in temp.card) {
									if (card.GetInstanceID() == temp2.GetInstanceID()) {
										UnityEngine.Debug.Log("1 found the same card in two melds");
										dupplicate = true;
									}
								}
							}
						}
						// A candidate sharing any card, by instance id, with an earlier candidate
						// is dropped whole.
						if (!dupplicate) {
							meldOption.Add(temp);
						}
					}
				}
			}
		}
		// Counts, for each value, the suits that are available and not yet claimed by a run. Three
		// or four of them make a set candidate.
		for (int valuePos = 0; valuePos < valueAmount; valuePos++) {
			int amount = 0;
			for (int suitPos = 0; suitPos < suitAmount; suitPos++) {
				bool available = cardOption[suitPos, valuePos].available;
				bool inUse = cardOption[suitPos, valuePos].inUse;
				if (inUse) {//if this card is available but is in use don't add it
					available = false;
				}
				if (available) {
					amount++;
				}
			}

			if (amount >= 3) {
				//found a meld
				if (!drawFromDiscard) {
					for (int i = suitAmount - 1; i >= 0; i--) {
						if (!drawFromDiscard) {
							bool useful = cardOption[i, valuePos].isFromDiscard;
							if (useful) {
								drawFromDiscard = true;
								DrawCard(true);
								yield return null;
								break;
							}
						}
					}
				}
				List<Card> tempList = new List<Card>();
				MeldOption temp = new MeldOption();
				// Takes one card per suit, from suit 3 down to 0, and marks each cell inUse.
				for (int suitPos = suitAmount - 1; suitPos >= 0; suitPos--) {
					int currS = suitPos;
					int currV = valuePos;

					for (int j = 0; j < player.card.Count; j++) {
						int suit = (int)player.card[j].suit;
						int value = (int)player.card[j].value;
						if (currS == suit) {
							if (currV == value) { //found a card that should be added to the meld
								if (cardOption[suitPos, valuePos].available) {
									cardOption[suitPos, valuePos].inUse = true;
									tempList.Add(player.card[j]);
									break;
								}
							}
						}
					}
				}
				temp.card = tempList;
				GameManager.instance.meldTestType = "Value";
				temp.type = "Value";
				bool dupplicate = false;
				// check if the card we want to add is already in another meld
				foreach (MeldOption meld in meldOption) {
					foreach (Card card in meld.card) {
						foreach (Card temp2 in temp.card) {
							if (card.GetInstanceID() == temp2.GetInstanceID()) {
								UnityEngine.Debug.Log("2 found the same card in two melds");
								dupplicate = true;
							}
						}
					}
				}
				if (!dupplicate) {
					meldOption.Add(temp);
				}
			}
		}
		bool cardDrawn = false;
		if (!drawFromDiscard) {
			// Temporary card used only to decode the discard top's id.
			Card cardRef = new Card();
			cardRef.id = GameManager.instance.discardPile[GameManager.instance.discardPile.Count - 1];
			int suit = 0;
			int value = 0;
			if (cardRef.id < 52) {
				suit = cardRef.id / 13;
			}
			if (cardRef.id < 52) {
				value = cardRef.id%13;
			}
			// Alternate id orders cards by value, then suit. Example: id 27 gives suit 2, value 1,
			// altID 1*4+2 = 6. Jokers keep their own id.
			int altID = value * 4 + suit;
			if (cardRef.id >= 52) {
				altID = cardRef.id;
			}
			if (cardRef.id >= 52) { //if it's a joker
				// Even joker ids map to value 54 and odd ids to 55. These values match no meld
				// value, so a joker top extends nothing below.
				if (cardRef.id%2 == 0) { //black
					suit = 0;
					value = 54;
				} else { //red
					suit = 0;
					value = 55;
				}
				cardRef.valueJoker = Card.CardValue.Joker;
			}
			cardRef.idAlt = altID;
			GameManager.instance.meldDropArea = "Meld";
			// Walks the 20 table meld slots and stops at the first incomplete one. It stops at
			// once if this player has not played a sequence.
			for (int i = 0; i < 20; i++) {
				if (GameManager.instance.meld[i].isComplete && GameManager.instance.playersPlayedSequence[playerID] == 1) {
					string type = GameManager.instance.meld[i].meldType;
					if (value != 13) {
						if (type == "Value") {
							bool found = false;
							int correctValue = (int)GameManager.instance.meld[i].cardList[0].value;

							// A "Value" meld whose first two cards share a suit is not treated as
							// a set.
							if (GameManager.instance.meld[i].cardList[0].suit == GameManager.instance.meld[i].cardList[1].suit) {
								found = true;
							}
							// The discard top joins a set when its value matches and its suit is
							// not there yet.
							if (!found && value == correctValue) {
								foreach (Card card in GameManager.instance.meld[i].cardList) {
									if ((int)card.suit == suit) {
										found = true;
									}
								}
								if (!found) {
									cardDrawn = true;
									drawFromDiscard = true;
									DrawCard(true);
									yield return null;
									break;
								}
							}
						} else if (type == "Suit") {
							// For a run the top card may extend either end. Example: run 4-5-6
							// gives backOption 3 and frontOption 7.
							int backOption = (int)GameManager.instance.meld[i].cardList[0].value - 1;
							int frontOption = (int)GameManager.instance.meld[i].cardList[GameManager.instance.meld[i].cardList.Count - 1].value + 1;
							int correctSuit = (int)GameManager.instance.meld[i].cardList[0].suit;
							bool found = false;
							// A "Suit" meld whose first two cards share a value is not treated as
							// a run.
							if (GameManager.instance.meld[i].cardList[0].value == GameManager.instance.meld[i].cardList[1].value) {
								found = true;
							}
							if (!found && suit == correctSuit) {
								if (value == backOption) {
									cardDrawn = true;
									drawFromDiscard = true;
									DrawCard(true);
									yield return null;
									break;
								} else if (value == frontOption) {
									cardDrawn = true;
									drawFromDiscard = true;
									DrawCard(true);
									yield return null;
									break;
								}
							}
						}
					}
				} else {
					break;
				}
			}
		}
		// Only a joker on the discard pile that nothing above took reaches this block. It is drawn
		// only if every rule check below passes.
		if (!cardDrawn && GameManager.instance.discardPile != null && GameManager.instance.discardPile[GameManager.instance.discardPile.Count - 1] >= 52) {
			bool sequenceFound = false;
			bool canDrawTemp = true;
			if (canDrawTemp) {
				if (PlayerPrefs.GetInt("noJokersInTheFirstMeld", 0) == 1 && GameManager.instance.playerWhoSucceededTheFistMeld[playerID] == 0) {
					canDrawTemp = false;
					UnityEngine.Debug.Log("Ops, no jokers in the first meld");
				}
				if (PlayerPrefs.GetInt("turnsToMeld", 0) >= GameManager.instance.turnAmount) {
					canDrawTemp = false;
					UnityEngine.Debug.Log("Ops, wait a few turns");
				}
				// With "sequenceRequired" on and no sequence recorded, three consecutive inUse
				// cells in a suit count as a sequence. Column 13 exists because the grid is 4 by
				// 14.
				if (PlayerPrefs.GetInt("sequenceRequired", 0) == 1 && GameManager.instance.undoNoForSequence[GameManager.instance.playerID] == 0) {
					int sequenceCount = 0;
					for (int suitPos = 0; suitPos < 4; suitPos++) {
						for (int valuePos = 13; valuePos >= 0; valuePos--) {
							if (cardOption[suitPos, valuePos].inUse) {
								sequenceCount++;
								if (sequenceCount >= 3) {
									//player played sequence
									UnityEngine.Debug.Log("Sequence found.");
									sequenceFound = true;
								}
							} else {
								sequenceCount = 0;
							}
						}
					}
				} else {
					sequenceFound = true;
				}
				if (!sequenceFound) {
					UnityEngine.Debug.Log("Ops, sequence not found");
					canDrawTemp = false;
				}
			}
			int tempSum = 0;
			// The points check adds up scores of all candidate melds. Its default here is 0, so
			// without a stored value it passes.
			if (canDrawTemp && !canUseTheJoker) {
				for (int i = 0; i < meldOption.Count; i++) {
					foreach (Card card in meldOption[i].card) {
						tempSum += card.score;
					}
				}
				if (tempSum < PlayerPrefs.GetInt("pointsToMeld", 0)) {
					canDrawTemp = false;
				}
			}
			if (canDrawTemp) {
				print("The AI can draw");
				drawFromDiscard = true;
				DrawCard(true);
				yield return null;
			}
		}
		// Hands control back to Action.
		isInTheMainLoop = true;
		yield break;
	}
	/// <summary>
	/// Adds cards from the hand to complete table melds. For each hand card it first tries to
	/// replace a joker in a meld, then to extend the meld. Remaining jokers are then added to meld
	/// ends. In each check, found set to true rejects the move.
	/// </summary>
	IEnumerator CheckMeldTable()
	{
		// Every early return still sets the flag, or Action would wait forever.
		if (!Data.instance.playingTheGame) {
			isInTheMainLoop = true;
			yield break;
		}
		if (GameManager.instance.playerWhoSucceededTheFistMeld[playerID] == 0) {
			isInTheMainLoop = true;
			yield break;
		}
		float meldDelay = 0.8f;
		// Walks the hand by index. Each success calls GameManager.DoMeld with grabbedCard and
		// meldCurrentID set, waits meldDelay, then moves on to the next hand card.
		for (int ii = 0; ii < player.card.Count; ii++) {
			int suit = (int)player.card[ii].suit;
			int value = (int)player.card[ii].value;
			GameManager.instance.meldDropArea = "Meld";
			for (int i = 0; i < 20; i++) {
				if (GameManager.instance.meld[i].isComplete) {
					if (GameManager.instance.playersPlayedSequence[playerID] == 1 || PlayerPrefs.GetInt("sequenceRequired", 0) == 0) {
						string type = GameManager.instance.meld[i].meldType;
						// Joker swap in a set. The move is rejected if a real card of the hand
						// card's suit is there, or the meld values differ, or the hand card's
						// value differs from any meld card.
						if (type == "Value") {
							foreach (Card meldCard in GameManager.instance.meld[i].cardList) {
								bool found = false;
								foreach (Card meldTableCard in GameManager.instance.meld[i].cardList) {
									if (meldTableCard.suit == player.card[ii].suit && meldTableCard.valueJoker != Card.CardValue.Joker) {
										found = true;
									}
									if (meldTableCard.value != meldCard.value) {
										found = true;
									}
								}
								GameManager.instance.grabbedCard = player.card[ii].trans;
								for (int j = 0; j < GameManager.instance.meld[i].cardList.Count; j++) {
									if (GameManager.instance.grabbedCard.GetComponent<Card>().value != GameManager.instance.meld[i].cardList[j].value) {
										found = true;
									}
								}
								if (meldCard.valueJoker == Card.CardValue.Joker && meldCard.value == player.card[ii].value && meldCard.suit == player.card[ii].suit && !found) {
									UnityEngine.Debug.Log("1 Trying to replace a joker");
									GameManager.instance.meldCurrentID = i;
									// A move is made only if the hand keeps more than one card and
									// this suit/value cell is unclaimed. Marking it inUse stops a
									// second play of the same cell.
									if (GameManager.instance.playerList[playerID].card.Count > 1 && !cardOption[(int)player.card[ii].suit, (int)player.card[ii].value].inUse) {
										cardOption[(int)player.card[ii].suit, (int)player.card[ii].value].inUse = true;
										GameManager.instance.DoMeld(true);
									}
									yield return new WaitForSeconds(meldDelay);
									break;
								}
							}
						} else if (type == "Suit") {
							// Joker swap in a run. The move is rejected if a real card of that
							// value is there, or the hand card's suit differs from any meld card.
							// The joker must stand for the hand card's value.
							foreach (Card meldCard in GameManager.instance.meld[i].cardList) {
								bool found = false;
								foreach (Card meldTableCard in GameManager.instance.meld[i].cardList) {
									if (meldTableCard.value == player.card[ii].value && meldTableCard.valueJoker != Card.CardValue.Joker) {
										found = true;
									}
									int cSuit = (int)GameManager.instance.meld[i].cardList[0].suit;
									if (suit != cSuit) {
										found = true;
									}
								}
								GameManager.instance.grabbedCard = player.card[ii].trans;
								for (int j = 0; j < GameManager.instance.meld[i].cardList.Count; j++) {
									if (GameManager.instance.grabbedCard.GetComponent<Card>().suit != GameManager.instance.meld[i].cardList[j].suit) {
										found = true;
									}
								}
								if (meldCard.valueJoker == Card.CardValue.Joker && meldCard.value == player.card[ii].value && !found) {
									UnityEngine.Debug.Log("2 Trying to replace a joker");
									GameManager.instance.meldCurrentID = i;
									if (GameManager.instance.playerList[playerID].card.Count > 1 && !cardOption[(int)player.card[ii].suit, (int)player.card[ii].value].inUse) {
										cardOption[(int)player.card[ii].suit, (int)player.card[ii].value].inUse = true;
										GameManager.instance.DoMeld(true);
									}
									yield return new WaitForSeconds(meldDelay);
									break;
								}
							}
						}
						if (value != 13) {
							if (type == "Value") {
								bool found = false;
								int correctValue = (int)GameManager.instance.meld[i].cardList[0].value;
								// Set extension is rejected once the set has four cards, when the
								// first two cards share a suit, when any value differs, or when
								// the suit is already present.
								if (GameManager.instance.meld[i].cardList.Count >= 4) {
									found = true;
								}
								if (GameManager.instance.meld[i].cardList[0].suit == GameManager.instance.meld[i].cardList[1].suit) {
									found = true;
								}
								foreach (Card card in GameManager.instance.meld[i].cardList) {
									if ((int)card.value != value) {
										found = true;
									}
								}
								if (!found && value == correctValue) {
									foreach (Card card in GameManager.instance.meld[i].cardList) {
										if ((int)card.suit == suit) {
											found = true;
										}
									}
									GameManager.instance.grabbedCard = player.card[ii].trans;
									for (int j = 0; j < GameManager.instance.meld[i].cardList.Count; j++) {
										if (GameManager.instance.grabbedCard.GetComponent<Card>().value != GameManager.instance.meld[i].cardList[j].value) {
											found = true;
										}
									}
									if (!found) {
										GameManager.instance.meldCurrentID = i;
										if (GameManager.instance.playerList[playerID].card.Count > 1 && !cardOption[(int)player.card[ii].suit, (int)player.card[ii].value].inUse) {
											cardOption[(int)player.card[ii].suit, (int)player.card[ii].value].inUse = true;
											GameManager.instance.DoMeld(true);
										}
										yield return new WaitForSeconds(meldDelay);
										break;
									}
								}
							} else if (type == "Suit") {

								int backOption = (int)GameManager.instance.meld[i].cardList[0].value - 1;
								int frontOption = (int)GameManager.instance.meld[i].cardList[GameManager.instance.meld[i].cardList.Count - 1].value + 1;
								int correctSuit = (int)GameManager.instance.meld[i].cardList[0].suit;
								bool found = false;
								// Run extension is rejected at 13 or more cards, when the first
								// two cards share a value, or when any suit differs. Then the card
								// must fit just before the first card or just after the last one.
								if (GameManager.instance.meld[i].cardList.Count >= 13) {
									found = true;
								}
								if (GameManager.instance.meld[i].cardList[0].value == GameManager.instance.meld[i].cardList[1].value) {
									found = true;
								}
								foreach (Card card in GameManager.instance.meld[i].cardList) {
									if ((int)card.suit != suit) {
										found = true;
									}
								}
								GameManager.instance.grabbedCard = player.card[ii].trans;
								for (int j = 0; j < GameManager.instance.meld[i].cardList.Count; j++) {
									if (GameManager.instance.grabbedCard.GetComponent<Card>().suit != GameManager.instance.meld[i].cardList[j].suit) {
										found = true;
									}
								}
								if (!found && suit == correctSuit) {
									if (value == backOption) {
										GameManager.instance.meldCurrentID = i;
										if (GameManager.instance.playerList[playerID].card.Count > 1 && !cardOption[(int)player.card[ii].suit, (int)player.card[ii].value].inUse) {
											cardOption[(int)player.card[ii].suit, (int)player.card[ii].value].inUse = true;
											if (GameManager.instance.grabbedCard != null && player.card[ii].trans != null) {
												GameManager.instance.DoMeld(true);
											}
										}
										yield return new WaitForSeconds(meldDelay);
										break;
									} else if (value == frontOption) {
										GameManager.instance.grabbedCard = player.card[ii].trans;
										GameManager.instance.meldCurrentID = i;
										if (GameManager.instance.playerList[playerID].card.Count > 1 && !cardOption[(int)player.card[ii].suit, (int)player.card[ii].value].inUse) {
											cardOption[(int)player.card[ii].suit, (int)player.card[ii].value].inUse = true;
											if (GameManager.instance.grabbedCard != null && player.card[ii].trans != null) {
												GameManager.instance.DoMeld(true);
											}
										}
										yield return new WaitForSeconds(meldDelay);
										break;
									}
								}
							}
						}
					} else {
						break;
					}
				} else {
					break;
				}
			}
		}
		// Adds the hand's jokers to complete melds, one per meld unless "oneJoker" is 0.
		if (GameManager.instance.playersPlayedSequence[playerID] == 1 || PlayerPrefs.GetInt("sequenceRequired", 0) == 0) {
			List<GameObject> cardsJokersGO = new List<GameObject>();
			for (int i = 0; i < player.card.Count; i++) {
				if (player.card[i].valueJoker == Card.CardValue.Joker) {
					cardsJokersGO.Add(player.card[i].gameObject);
				}
			}
			// Reversed so the last element is the first joker in hand order, matching cardsJokers,
			// since both lists are used from the end.
			cardsJokersGO.Reverse();
			List<Card> cardsJokers = new List<Card>();
			foreach (GameObject but in cardsJokersGO) {
				cardsJokers.Add(but.GetComponent<Card>());
			}
			for (int i = 0; i < 20; i++) {
				int noOfJokers = 0;
				for (int j = 0; j < GameManager.instance.meld[i].cardList.Count; j++) {
					if (GameManager.instance.meld[i].cardList[j].valueJoker == Card.CardValue.Joker) {
						noOfJokers++;
					}
				}
				if (GameManager.instance.meld[i].isComplete && cardsJokersGO.Count > 0) {
					if ((PlayerPrefs.GetInt("oneJoker", 1) == 0) || (noOfJokers == 0)) {
						string type = GameManager.instance.meld[i].meldType;
						if (cardsJokersGO[cardsJokersGO.Count - 1].GetComponent<Card>().valueJoker == Card.CardValue.Joker) {
							// A set under four cards gets the joker as a missing suit at the value
							// of its last card. If that card is an A, the first card's value is
							// used instead, provided it is not 0.
							if (type == "Value" && GameManager.instance.meld[i].cardList.Count < 4) {

								if (GameManager.instance.meld[i].cardList[GameManager.instance.meld[i].cardList.Count - 1].value != Card.CardValue.A) {
									// Picks a suit not yet in the set by walking Heart, Spade,
									// Diamond, Club in turn: each loop moves on from the suit
									// picked so far when the set holds it.
									Card.Suit j = Card.Suit.Heart;
									foreach (Card card in GameManager.instance.meld[i].cardList) {
										if ((int)card.suit == 0) {
											j = Card.Suit.Spade;
										}
									}
									foreach (Card card in GameManager.instance.meld[i].cardList) {
										if (card.suit == j) {
											j = Card.Suit.Diamond;
										}
									}
									foreach (Card card in GameManager.instance.meld[i].cardList) {
										if (card.suit == j) {
											j = Card.Suit.Club;
										}
									}
									Debug.Log((int)j + " " + Card.returnPositionOfValue(GameManager.instance.meld[i].cardList[GameManager.instance.meld[i].cardList.Count - 1].value));
									Card cardT = cardsJokers[cardsJokers.Count - 1];
									// The joker is turned into that suit and value before it is
									// grabbed, so DoMeld sees a real card.
									replaceJoker((int)j, Card.returnPositionOfValue(GameManager.instance.meld[i].cardList[GameManager.instance.meld[i].cardList.Count - 1].value), cardsJokers);
									GameManager.instance.grabbedCard = cardsJokersGO[cardsJokersGO.Count - 1].GetComponent<Card>().trans;
									GameManager.instance.meldCurrentID = i;
									// With one card left the move is skipped and the converted
									// joker goes back on cardsJokers. cardsJokersGO still holds
									// it.
									if (GameManager.instance.playerList[playerID].card.Count > 1) {
										GameManager.instance.DoMeld(true);
										cardsJokersGO.RemoveAt(cardsJokersGO.Count - 1);
										yield return new WaitForSeconds(meldDelay);
									} else {
										cardsJokers.Add(cardT);
									}
								} else if ((int)GameManager.instance.meld[i].cardList[0].value != 0) {
									Card.Suit j = Card.Suit.Heart;
									foreach (Card card in GameManager.instance.meld[i].cardList) {
										if ((int)card.suit == 0) {
											j = Card.Suit.Spade;
										}
									}
									foreach (Card card in GameManager.instance.meld[i].cardList) {
										if (card.suit == j) {
											j = Card.Suit.Diamond;
										}
									}
									foreach (Card card in GameManager.instance.meld[i].cardList) {
										if (card.suit == j) {
											j = Card.Suit.Club;
										}
									}
									Debug.Log("2adding a joker");
									Debug.Log((int)j + " " + Card.returnPositionOfValue(GameManager.instance.meld[i].cardList[0].value));
									Card cardT = cardsJokers[cardsJokers.Count - 1];
									replaceJoker((int)j, Card.returnPositionOfValue(GameManager.instance.meld[i].cardList[0].value), cardsJokers);
									GameManager.instance.grabbedCard = cardsJokersGO[cardsJokersGO.Count - 1].GetComponent<Card>().trans;
									GameManager.instance.meldCurrentID = i;
									if (GameManager.instance.playerList[playerID].card.Count > 1) {
										GameManager.instance.DoMeld(true);
										cardsJokersGO.RemoveAt(cardsJokersGO.Count - 1);
										yield return new WaitForSeconds(meldDelay);
									} else {
										cardsJokers.Add(cardT);
									}
								}
							} else if (type == "Suit" && GameManager.instance.meld[i].cardList.Count < 12) {
								if (GameManager.instance.meld[i].cardList[GameManager.instance.meld[i].cardList.Count - 1].value != Card.CardValue.A) {
									GameManager.instance.playersPlayedSequence[playerID] = 1;
									Debug.Log("3adding a joker");
									if (Card.returnPositionOfValue(GameManager.instance.meld[i].cardList[GameManager.instance.meld[i].cardList.Count - 1].value) + 1 < 13) {
										Card cardT = cardsJokers[cardsJokers.Count - 1];
										replaceJoker((int)GameManager.instance.meld[i].cardList[0].suit, Card.returnPositionOfValue(GameManager.instance.meld[i].cardList[GameManager.instance.meld[i].cardList.Count - 1].value) + 1, cardsJokers);
										GameManager.instance.grabbedCard = cardsJokersGO[cardsJokersGO.Count - 1].GetComponent<Card>().trans;
										GameManager.instance.meldCurrentID = i;
										if (GameManager.instance.playerList[playerID].card.Count > 1) {
											GameManager.instance.DoMeld(true);
											cardsJokersGO.RemoveAt(cardsJokersGO.Count - 1);
											yield return new WaitForSeconds(meldDelay);
										} else {
											cardsJokers.Add(cardT);
										}
									}
								} else if ((int)GameManager.instance.meld[i].cardList[0].value != 0) {

									GameManager.instance.playersPlayedSequence[playerID] = 1;
									Debug.Log("4adding a joker");
									Debug.Log((int)GameManager.instance.meld[i].cardList[0].suit + " " + (Card.returnPositionOfValue(GameManager.instance.meld[i].cardList[0].value) - 1));
									Card cardT = cardsJokers[cardsJokers.Count - 1];
									replaceJoker((int)GameManager.instance.meld[i].cardList[0].suit, Card.returnPositionOfValue(GameManager.instance.meld[i].cardList[0].value) - 1, cardsJokers);
									GameManager.instance.grabbedCard = cardsJokersGO[cardsJokersGO.Count - 1].GetComponent<Card>().trans;
									GameManager.instance.meldCurrentID = i;
									if (GameManager.instance.playerList[playerID].card.Count > 1) {
										GameManager.instance.DoMeld(true);
										cardsJokersGO.RemoveAt(cardsJokersGO.Count - 1);
										yield return new WaitForSeconds(meldDelay);
									} else {
										cardsJokers.Add(cardT);
									}
								}
							}
						}
					}
				}
			}
		}
		isInTheMainLoop = true;
		yield break;
	}
	/// <summary>
	/// Builds optionToDiscard and puts one card in GameManager.selectedCard for DoDiscard. It
	/// prefers isolated cards and never picks a card listed in meldOption or one no longer under a
	/// "Player" parent.
	/// </summary>
	private void Discard()
	{
		if (!Data.instance.playingTheGame) {
			return;
		}
		optionToDiscard = new List<Card>();
		// A card is isolated if no other hand card shares its value and no same-suit card is one
		// value above or below it. Jokers and cards already moved out of the hand are left out.
		for (int i = 0; i < player.card.Count; i++) {
			int suit = (int)player.card[i].suit;
			int value = (int)player.card[i].value;
			bool goodCard = false;
			int j = 0;
			for (j = 0; j < player.card.Count; j++) {
				if (i == j) {
					continue;
				}
				int suit2 = (int)player.card[j].suit;
				int value2 = (int)player.card[j].value;

				if (value == value2) {
					goodCard = true;
					break;
				} else if (suit == suit2) {
					int up = (int)player.card[i].value - 1;
					int down = (int)player.card[i].value + 1;
					if (value2 == up || value2 == down) {
						goodCard = true;
						break;
					}
				}
			}
			if (!goodCard) {
				if (player.card[i].value != Card.CardValue.Joker) {
					if (player.card[i].transform.parent.name.Contains("Player")) {
						optionToDiscard.Add(player.card[i]);
					}
				}
			}
		}
		int pos = 0;
		int highest = 0;
		for (int i = 0; i < optionToDiscard.Count; i++) {
			if (optionToDiscard[i].valueJoker != Card.CardValue.Joker && player.card[i].value != Card.CardValue.Joker) {
				int value = (int)optionToDiscard[i].value;
				if (value > highest) {
					pos = i;
					highest = value;
				}
			}
		}
		highest = 0;
		//no cards to discard
		//try the card with the highest value
		if (optionToDiscard.Count == 0) {
			MonoBehaviour.print("No cards to choose from");
			// Appends each non-joker that beats the running high, so the list ends with the first
			// card of the highest value. Example: values 3, 9, 5, 12 append 3, 9, 12.
			for (int i = 0; i < player.card.Count; i++) {
				if (player.card[i].valueJoker != Card.CardValue.Joker && player.card[i].value != Card.CardValue.Joker) {
					int value = (int)player.card[i].value;
					if (value > highest) {
						pos = i;
						highest = value;
						optionToDiscard.Add(player.card[i]);
					}
				}
			}
		}
		highest = -1;
		//yet no cards to discard
		//try to discard a joker but one with
		//the least score
		if (optionToDiscard.Count == 0) {
			MonoBehaviour.print("Still no cards, discarding the jokers");
			// Appends each card whose score beats the running maximum, starting from -1, so the
			// last entry is the first card with the top score.
			for (int i = 0; i < player.card.Count; i++) {
				int score = player.card[i].score;
				if (score > highest) {
					pos = i;
					highest = score;
					optionToDiscard.Add(player.card[i]);
				}
			}
		}
		bool removeToooo = false;
		// Removes one bad candidate at a time and rescans from the start, since RemoveAt shifts
		// the indexes. It repeats until a full pass removes nothing.
		do {
			removeToooo = false;
			for (int i = 0; i < optionToDiscard.Count; i++) {
				if (!optionToDiscard[i].transform.parent.name.Contains("Player")) {
					print("removed a card" + optionToDiscard[i].value + " " + optionToDiscard[i].suit);
					removeToooo = true;
					optionToDiscard.RemoveAt(i);
					break;
				}
				foreach (MeldOption meldOptionTemp in meldOption) {
					if (meldOptionTemp.card.Contains(optionToDiscard[i])) {
						print("removed a card" + optionToDiscard[i].value + " " + optionToDiscard[i].suit);
						removeToooo = true;
						optionToDiscard.RemoveAt(i);
						break;
					}
				}
			}
		}
		while (removeToooo);
		// When the drawn discard card was melded, or nothing came from the discard pile, the last
		// candidate is thrown. Otherwise, with "meldFromDiscard" on and that card still in hand,
		// it is thrown back.
		if (drawnCardWasMelded || GameManager.instance.cardDrawnFromTheDiscardPile == null) {
			GameManager.instance.selectedCard.Add(optionToDiscard[optionToDiscard.Count - 1]);
		} else if (PlayerPrefs.GetInt("meldFromDiscard") == 1 && GameManager.instance.cardDrawnFromTheDiscardPile.transform.parent.name.Contains("Player")) {
			//cant discard last card
			print("Discarding a card from the discard pile");
			GameManager.instance.selectedCard.Add(GameManager.instance.cardDrawnFromTheDiscardPile.GetComponent<Card>());
		} else {
			//discard the last card
			print("Discard the last card in the pile");
			GameManager.instance.selectedCard.Add(optionToDiscard[optionToDiscard.Count - 1]);
		}
		bool wasJoker = false;
		// Jokers are taken out of the candidates. If none are left, the highest-positioned
		// non-joker in the hand is used instead, or a joker when the hand holds nothing else.
		if (PlayerPrefs.GetInt("meldFromDiscard") == 0 || (PlayerPrefs.GetInt("meldFromDiscard") == 1 && (drawnCardWasMelded || GameManager.instance.cardDrawnFromTheDiscardPile == null))) {
			for (int i = 0; i < optionToDiscard.Count; i++) {
				if (optionToDiscard[i].valueJoker == Card.CardValue.Joker) {
					wasJoker = true;
					Debug.Log("Found a JOKER - remove the joker");
					optionToDiscard.RemoveAt(i);
					i--;
				}
			}
			if (optionToDiscard.Count == 0) {
				print(GameManager.instance.playerID);
				foreach (Card card in GameManager.instance.playerList[GameManager.instance.playerID].card) {
					if (card.valueJoker != Card.CardValue.Joker || optionToDiscard.Count == 0) {
						print("Added the other cards");
						print("Value Joker:  " + card.valueJoker);
						optionToDiscard.Add(card);
					}
				}
				// The list is replaced, not appended to, so only this choice reaches DoDiscard.
				GameManager.instance.selectedCard = new List<Card>();
				GameManager.instance.selectedCard.Add(optionToDiscard[optionToDiscard.Count - 1]);
			} else {
				GameManager.instance.selectedCard = new List<Card>();
				GameManager.instance.selectedCard.Add(optionToDiscard[optionToDiscard.Count - 1]);
			}
		}
		// wasJoker tells GameManager that a joker was found among the candidates.
		GameManager.instance.DoDiscard(false, wasJoker);
	}
	/// <summary>
	/// Does nothing outside a running game. false draws from the stock through
	/// GameManager.DrawCard(true), and true takes the discard top.
	/// </summary>
	private void DrawCard(bool fromDiscard)
	{
		if (!Data.instance.playingTheGame) {
			return;
		}
		if (!fromDiscard) {
			GameManager.instance.DrawCard(true);
		} else {
			GameManager.instance.DrawCardDiscardPile();
		}
	}
	/// <summary>
	/// Rebuilds the grid for this turn from the hand. It must run before CheckMeld, which reads and
	/// changes it.
	/// </summary>
	private void GetCard()
	{
		cardOption = new CardOption[4, 14];
		for (int i = 0; i < 4; i++) {
			for (int j = 0; j < 14; j++) {
				cardOption[i, j] = new CardOption();
			}
		}
		int suit = 0;
		int value = 0;
		for (int i = 0; i < player.card.Count; i++) {
			suit = (int)player.card[i].suit;
			value = (int)player.card[i].value;
			cardOption[suit, value].available = true;
		}
		// Below Expert, the discard top is counted as held and flagged isFromDiscard, so a run or
		// set using it makes CheckMeld draw it. A joker top keeps suit 0 and the Joker column.
		if (dif != Difficulty.Expert && !drawFromDiscard) {
			Card cardRef = new Card();
			cardRef.id = GameManager.instance.discardPile[GameManager.instance.discardPile.Count - 1];

			int suit2 = 0;
			int value2 = (int)Card.CardValue.Joker;
			if (cardRef.id < 52) {
				suit2 = cardRef.id / 13;
			}
			if (cardRef.id < 52) {
				value2 = cardRef.id%13;
			}
			cardOption[suit2, value2].available = true;
			cardOption[suit2, value2].isFromDiscard = true;
		}
	}
	/// <summary>
	/// Lays down the candidates from CheckMeld once the turn and points rules allow. It clears
	/// meldOption after playing, or when points fall short, so Discard no longer protects those
	/// cards.
	/// </summary>
	IEnumerator Meld()
	{
		if (PlayerPrefs.GetInt("turnsToMeld", 0) >= GameManager.instance.turnAmount) {
			isInTheMainLoop = true;
			UnityEngine.Debug.Log("Not enough turns");
			yield break;
		}
		int tempSum = 0;
		for (int i = 0; i < meldOption.Count; i++) {
			foreach (Card card in meldOption[i].card) {
				tempSum += card.score;
			}
		}
		// Meets the threshold (default 51 here) or has already made a first meld. Example:
		// candidates scoring 30 and 25 give 55, which passes.
		if (tempSum >= PlayerPrefs.GetInt("pointsToMeld", 51) || GameManager.instance.playerWhoSucceededTheFistMeld[GameManager.instance.playerID] == 1) {
			float meldDelay = 0.3f;
			drawnCardWasMelded = false;
			// With "meldFromDiscard" on, a card taken from the discard pile must be part of a
			// candidate before anything is laid down.
			if (PlayerPrefs.GetInt("meldFromDiscard", 0) == 1) {
				if (GameManager.instance.drawnFromTheDiscardPile) {
					for (int i = 0; i < meldOption.Count; i++) {
						foreach (Card card in meldOption[i].card) {
							if (card.gameObject.Equals(GameManager.instance.cardDrawnFromTheDiscardPile)) {
								drawnCardWasMelded = true;
							}
						}
					}
				}
			}
			if (GameManager.instance.grabbedCard == GameManager.instance.cardDrawnFromTheDiscardPile) {
				drawnCardWasMelded = true;
			}
			// Without that rule, or when nothing came from the discard pile, melding goes ahead.
			if (PlayerPrefs.GetInt("meldFromDiscard", 0) == 0 || !GameManager.instance.drawnFromTheDiscardPile) {
				drawnCardWasMelded = true;
			}
			if (drawnCardWasMelded) {
				for (int i = 0; i < meldOption.Count; i++) {
					GameManager.instance.meldTestType = meldOption[i].type;
					GameManager.instance.selectedCard = meldOption[i].card;
					// DoMeld reads selectedCard and meldTestType. It is skipped once the hand is
					// down to one card.
					if (GameManager.instance.playerList[playerID].card.Count > 1) {
						GameManager.instance.DoMeld(false);
						yield return new WaitForSeconds(meldDelay);
					}
				}
				meldOption.Clear();
			} else {
				UnityEngine.Debug.Log("Discard the card that you just drew.");
			}
		} else {
			meldOption.Clear();
			UnityEngine.Debug.Log("Ai not enough points");
		}
		isInTheMainLoop = true;
		yield break;
	}
	/// <summary>
	/// Draws the first 13 columns of the grid in the editor: black for held, white for absent, red
	/// for claimed. Column j sits at x = -9 + 1.5j, so j = 12 gives x = 9.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (test) {
			for (int i = 0; i < 4; i++) {
				for (int j = 0; j < 13; j++) {
					Color col = cardOption[i, j].available ? Color.black : Color.white;
					if (cardOption[i, j].inUse) {
						col = Color.red;
					}
					Gizmos.color = col;
					Vector3 pos = new Vector3(-9 + 1.5f * j, -8 + -1.5f * i, 0);
					Gizmos.DrawSphere(pos, 0.7f);
				}
			}
		}
	}
	/// <summary>
	/// Turns a joker into the card at position pos of the given suit. The old ids are kept in
	/// idJoker and idAltJoker, and valueJoker is left unchanged, so the card stays marked as a
	/// joker.
	/// </summary>
	public void _short1Joker(Card jokerPosition, int pos, Card.Suit suit)
	{
		int ptest = pos;
		jokerPosition.value = (Card.CardValue)ptest;
		jokerPosition.suit = suit;
		jokerPosition.idJoker = jokerPosition.id;
		jokerPosition.idAltJoker = jokerPosition.idAlt;
		if ((int)jokerPosition.suit == 0) {
			ptest = ptest;
		}
		// Suit offsets rebuild the normal id. Example: Diamond at pos 4 gives id 30, then idAlt
		// 4*4+2 = 18.
		if (jokerPosition.suit == Card.Suit.Spade) {
			ptest += 13;
		}
		if (jokerPosition.suit == Card.Suit.Diamond) {
			ptest += 26;
		}
		if (jokerPosition.suit == Card.Suit.Club) {
			ptest += 39;
		}
		jokerPosition.id = ptest;
		int suit_ = 0;
		int value = 0;
		if (jokerPosition.id < 52) {
			suit_ = jokerPosition.id / 13;
		}
		if (jokerPosition.id < 52) {
			value = jokerPosition.id%13;
		}
		int altID = value * 4 + suit_;
		if (jokerPosition.id >= 52) {
			altID = jokerPosition.id;
		}
		jokerPosition.idAlt = altID;
		jokerPosition.score = 0;
		// Score stays 0 unless "jokerIsZero" is 0. Then it is value + 2, capped at 10, with an A
		// worth 11. Example: pos 3 scores 5.
		if (PlayerPrefs.GetInt("jokerIsZero", 1) == 0) {
			int score = (int)jokerPosition.value + 2;
			jokerPosition.score = score;
			if (score > 10) {
				jokerPosition.score = 10;
			}
			if (jokerPosition.value == Card.CardValue.A) {
				jokerPosition.score = 11;
			}
		}
		jokerPosition.name = "Card " + jokerPosition.id + " " + jokerPosition.idAlt;
	}
	/// <summary>
	/// Turns the last joker in the list into suit i, value j, marks that cell available so the meld
	/// scans include it, and removes the joker from the list. It returns with no change if that
	/// joker is no longer under a "Player" parent.
	/// </summary>
	public void replaceJoker(int i, int j, List<Card> availableJokers)
	{
		if (!availableJokers[availableJokers.Count - 1].transform.parent.name.Contains("Player")) {
			return;
		}
		Card.Suit suit = Card.Suit.Heart;
		if (i == 1) {
			suit = Card.Suit.Spade;
		}
		if (i == 2) {
			suit = Card.Suit.Diamond;
		}
		if (i == 3) {
			suit = Card.Suit.Club;
		}
		cardOption[i, j].available = true;
		_short1Joker(availableJokers[availableJokers.Count - 1], j, suit);
		availableJokers.RemoveAt(availableJokers.Count - 1);
	}
}
