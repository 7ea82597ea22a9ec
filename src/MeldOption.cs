/*
 * Serializable pairing of a card list with a string naming its type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class MeldOption
{
    public List<Card> card;
    public string type;
}
