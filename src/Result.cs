using System;
using System.Collections.Generic;

/// <summary>
/// One player's score sheet: the ids of the cards left in hand at the end of the last round, the
/// points of that round and the running total.
/// </summary>
[Serializable]
public class Result
{
    public List<int> cards;
    public int scoreLastRound;
    public int scoreTotal;
}
