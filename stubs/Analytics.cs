// Stand-in for the analytics SDK (TalkingDataGA, TDGAMission, TDGAAccount): each call is written to
// the log and kept in Calls, and nothing is sent anywhere.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TalkingDataGA
{
    public static readonly List<string> Calls = new List<string>();

    internal static void Record(string call)
    {
        Calls.Add(call);
        Debug.Log("analytics: " + call);
    }

    /// <summary>
    /// The app id is dropped here; the real SDK needs it to start.
    /// </summary>
    public static void OnStart(string appId, string channelId) => Record("OnStart " + channelId);
    public static void OnEnd() => Record("OnEnd");

    public static void OnEvent(string actionId, Dictionary<string, object> parameters) =>
        Record("OnEvent " + actionId + " " + string.Join(",", parameters.Select(p => p.Key + "=" + p.Value)));
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) => TalkingDataGA.Record("OnBegin " + missionId);
    public static void OnCompleted(string missionId) => TalkingDataGA.Record("OnCompleted " + missionId);
    public static void OnFailed(string missionId, string cause) => TalkingDataGA.Record("OnFailed " + missionId + " " + cause);
}

public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId)
    {
        TalkingDataGA.Record("SetAccount " + accountId);
        return new TDGAAccount();
    }

    public void SetLevel(int level) => TalkingDataGA.Record("SetLevel " + level);
}
