using System;

/// <summary>
/// Nothing reads a friend's fields yet.
/// </summary>
[Serializable]
public class pFriend
{
}
