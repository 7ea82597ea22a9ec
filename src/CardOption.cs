/*
 * Serializable holder for three flags on a card choice, with no behaviour.
 */
using UnityEngine;
using System;

[Serializable]
public class CardOption
{
		public bool available;
		public bool inUse;
		public bool isFromDiscard;

}
