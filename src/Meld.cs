/*
 * Serializable meld record: its cards, a type string and a completion flag.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Meld
{
    public bool isComplete;
    public List<Card> cardList;
    public string meldType;
}
