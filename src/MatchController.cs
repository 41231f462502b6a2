/*
 * Holds the shared state of one match: the member list, a score per member name and the names that
 * have declared themselves ready. Membership changes arrive through AddMember and RemoveMember,
 * and the methods marked Replicable are the ones meant to run on every copy of the match.
 * SyncGameScoreTo pushes the full score table to one member, whose SyncGameScore replaces its own
 * table with it.
 */
using System;
using System.Collections.Generic;
using Badumna;
using Badumna.Autoreplication.Serialization;
using Badumna.Match;

public class MatchController
{
    private List<MemberIdentity> members = new List<MemberIdentity>();
    private Dictionary<string, int> playerScores = new Dictionary<string, int>();
    private List<string> readyMembers = new List<string>();

    public bool MatchReady
    {
        // Compares counts only, so it is also true when there are no members and no ready names.
        get { return readyMembers.Count == members.Count; }
    }
    
    public bool IsReady
    {
        get;
        set;
    }

    public IEnumerable<MemberIdentity> Members
    {
        get { return members; }
    }

    public event StartMatchHandler OnMatchStarted;
    public event EndMatchHandler OnMatchEnded;
    public event StateChangedHandler OnStateChanged;

    public string GameScore
    {
        get
        {
            return GenerateGameScore();
        }
    }

	[Replicable]
    public void AddScore(string playerName)
    {
        if (!playerScores.ContainsKey(playerName))
        {
            UnityEngine.Debug.LogError("Trying to add a score for unknown player");
            return;
        }

        playerScores[playerName]++;
    }

    public string GenerateGameScore()
    {
        string score = string.Empty;

        foreach (KeyValuePair<string, int> player in playerScores)
        {
            // One line per player, with name and score separated by two tabs, in the dictionary's
            // enumeration order.
            score += string.Format("{0}\t\t{1}\n", player.Key, player.Value);
        }

        return score;
    }

    public void ResetGameScore()
    {
        // Keys are copied first because assigning through the indexer while enumerating the
        // dictionary's own key collection would throw.
        var players = new List<string>(playerScores.Keys);
        foreach (string player in players)
        {
            playerScores[player] = 0;
        }
    }

    public void SyncGameScoreTo(Badumna.Match.Match<MatchController> match, Badumna.Match.MemberIdentity member)
    {
        match.CallMethodOnMember<Dictionary<string, int>>(member, SyncGameScore, playerScores);
    }

	public void AddMember(Badumna.Match.Match match, MatchMembershipEventArgs e)
    {
        members.Add(e.Member);
        // Dictionary.Add throws on a name already present, so two members with the same name
        // cannot both be added.
        playerScores.Add(e.Member.Name, 0);
    }

	public void RemoveMember(Badumna.Match.Match match, MatchMembershipEventArgs e)
    {
        members.Remove(e.Member);
        readyMembers.Remove(e.Member.Name);
        playerScores.Remove(e.Member.Name);
    }

    [Replicable]
    public void StartMatch()
    {
        if (OnMatchStarted != null)
        {
            OnMatchStarted();
        }
    }

    [Replicable]
    public void EndMatch()
    {
        if (OnMatchEnded != null)
        {
            OnMatchEnded();
        }
    }

    [Replicable]
    public void Ready(string name)
    {
		UnityEngine.Debug.Log("Ready");
        if (!readyMembers.Contains(name))
        {
            readyMembers.Add(name);
        }
    }

    [Replicable]
    public void Unready(string name)
    {
        if (readyMembers.Contains(name))
        {
            readyMembers.Remove(name);
        }
    }

    [Replicable]
    public void SetGameState(int state)
    {
        if (OnStateChanged != null)
        {
            OnStateChanged((GameState)state);
        }
    }

    [Replicable]
    public void SyncGameScore(Dictionary<string, int> scores)
    {
        // The received table replaces the local one outright, so local entries missing from it are
        // lost.
        playerScores = scores;
    }

    public void OnGUI()
    {
        UnityEngine.GUILayout.Label(GameScore);
    }
}
