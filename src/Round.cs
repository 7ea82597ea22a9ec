using System;

/// <summary>
/// One finished round: the points of each seat and the seat that scored the fewest.
/// </summary>
[Serializable]
public class Round
{
    public int[] score;
    public int winner;
}
