/*
 * Serializable player record: a name, a card list and a hand Transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Player  {
    public string name;
    public List<Card> card;
    public Transform hand;
}
