/*
 * Serializable protocol payload holding rankings, friends, country code, ranking type and user
 * data.
 */
using UnityEngine;
using descent.poker.protocol;
using System;
using System.Collections.Generic;
using Ionic.Zlib;

[Serializable]
public class pBase : BaseProtocol
{
    public List<pRanking> Ranking;
    public List<pFriend> Friends;
    public string CountryCode;
    public int RankingType;
    /// <summary>
    /// Only User starts non-null; the lists stay null until assigned.
    /// </summary>
    public pUser User = new pUser();

    public pBase() { }
}
