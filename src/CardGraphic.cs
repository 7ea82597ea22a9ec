/*
 * Serializable sprite set: a name, a back, two jokers and a card array.
 */
using System;
using UnityEngine;

[Serializable]
public class CardGraphic  {
    public string name;
    public Sprite back;
    public Sprite joker;
    public Sprite joker2;
    public Sprite[] card;
}
