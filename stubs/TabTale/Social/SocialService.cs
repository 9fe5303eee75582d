// Stand-in for the publisher framework's social (game-service sign-in) service: there is no game service on this machine, so the player is never signed in.
using System;
using UnityEngine;

public interface ISocialService
{
    event Action<bool> onAuthenticateEvent;

    bool IsAuthenticated { get; }

    void Init();

    void Authenticate();

    void ReportProgress(string id, int progress);

    void SetPlayerScore(string id, int score);
}

/// <summary>
/// Sign-in without a game service: every attempt fails (onAuthenticateEvent gets false), and
/// achievement progress and scores are written to the log and dropped.
/// </summary>
public class SocialService : ISocialService
{
    public event Action<bool> onAuthenticateEvent;

    public bool IsAuthenticated
    {
        get { return false; }
    }

    /// <summary>Starts the service, which signs the player in.</summary>
    public void Init()
    {
        Authenticate();
    }

    public void Authenticate()
    {
        Debug.Log("[SocialService] sign-in: no game service here, not signed in");
        Action<bool> handler = onAuthenticateEvent;
        if (handler != null)
        {
            handler(false);
        }
    }

    public void ReportProgress(string id, int progress)
    {
        Debug.Log("[SocialService] achievement '" + id + "' progress " + progress + " dropped: not signed in");
    }

    public void SetPlayerScore(string id, int score)
    {
        Debug.Log("[SocialService] leaderboard '" + id + "' score " + score + " dropped: not signed in");
    }
}
