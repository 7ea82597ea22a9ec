/*
 * Serializable record grouping cards, a meld index and position, an origin string, two jokers and
 * placement data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Step
{
    public List<Card> card;
    public int meldID;
    public string origin;
    public Card joker;
    public Card joker2;
    public int meldPos;
    public Vector3 posOfJoker;
    public int posInParent;
}
