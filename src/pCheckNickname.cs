/*
 * Request and answer of the checkname call, carried as JSON through JsonUtility.
 */
using System;

[Serializable]
public class pCheckNickname
{
    public string Nickname;
    public bool Exists;
}
