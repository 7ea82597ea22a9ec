/*
 * Sets up a playing card from its numeric id when it starts. Ids below 52 map to a suit and rank,
 * and higher ids are jokers. The id also picks a sprite from GameManager's graphic list and sets
 * the card's point score. The graphic stays hidden until one frame after setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour {

    public enum CardValue
    {
        C2,
        C3,
        C4,
        C5,
        C6,
        C7,
        C8,
        C9,
        C10,
        J,
        Q,
        K,
        A,
        Joker
    };

    public enum Suit
    {
        Heart,
        Spade,
        Diamond,
        Club
    };

    
    public int id;
    public int idAlt;
    public CardValue value;
    public Suit suit;

    public CardValue valueJoker;
    public Suit suitJoker;
    public int idJoker;
    public int idAltJoker;

    RectTransform rt;
    [HideInInspector]
    public Image myGraphic;
    
	public int score;
    [HideInInspector]
	public RectTransform trans;
	// Use this for initialization
	void Start()
	{
		
		rt = GetComponent<RectTransform> ();
		myGraphic = GetComponent<Image>();
		myGraphic.enabled = false;
        
        // There are thirteen ids per suit, in enum order, so id 27 gives suit 2 (Diamond) and rank
        // index 1 (C3). Jokers keep whatever suit was already set.
        if (id < 52) {suit = (Suit)(id / 13);}
        if (id < 52) {value = (CardValue)(id % 13);} else {value = CardValue.Joker;}

        int _s = (int)suit;
	    int _v = (int)value;
        if (id < 52) {myGraphic.sprite = GameManager.instance.graphicList[_s].card[_v];}
        else
        {
            // The joker sprite alternates by id parity within that suit's graphics.
            if (id % 2 == 0) { myGraphic.sprite = GameManager.instance.graphicList[_s].joker; }
            else { myGraphic.sprite = GameManager.instance.graphicList[_s].joker2; }
        }

        if (id >= 52) { valueJoker = CardValue.Joker; }
        // 2,3,4,5,6,7,8,9,10,J,Q,K,A
        // 2,3,4,5,6,7,8,9,10,11,12,13,14
        score = ((int)value + 2);
        if (score > 10) { score = 10; }
        if (value == CardValue.A) { score = 11; }
        if (value == CardValue.Joker) { score = 0; }
        StartCoroutine("Activate");
	}

	IEnumerator Activate()
	{
		yield return null;
		myGraphic.enabled = true;
	}

    public static int returnPositionOfValue(CardValue v)
    {
        int c = 0;

        for (c = 0; c < 14; c++)
        {
            if (c == (int)v)
            {
                return c;
            }
        }

        return c;
    }
}
