using System;

/// <summary>
/// One row of a ranking.
/// </summary>
[Serializable]
public class pRanking
{
    public int Rank;
    public string UserID;
    public string Name;
    public long Score;
}
