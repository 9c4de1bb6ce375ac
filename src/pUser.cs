/*
 * User fields sent as JSON; the strings start empty rather than null.
 */
using System;

[Serializable]
public class pUser
{
    public string UserID = string.Empty;
    public string Name = string.Empty;
    public long Score;
    public string GoogleID = string.Empty;
}
