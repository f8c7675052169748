// Stand-in for the game's Facebook/Twitter wrapper (SocialUtils): no social network is reachable,
// the user is never signed in and nothing is shared, so m_OnShareSucceed is never called.
using System;
using UnityEngine;

public class SocialUtils
{
    static SocialUtils instance;

    /// <summary>Called after a successful share (never, here).</summary>
    public Action m_OnShareSucceed;

    static SocialUtils()
    {
        Engine.OnReset += () => instance = null;
    }

    public static SocialUtils Instance
    {
        get
        {
            if (instance == null) instance = new SocialUtils();
            return instance;
        }
    }

    public static void Login()
    {
        Debug.Log("SocialUtils: login failed (no social network reachable), not signed in");
    }

    public static void ShareMatchWon(int scoreLeft, int scoreRight)
    {
        Debug.Log("SocialUtils: Facebook share of " + scoreLeft + " - " + scoreRight + " failed (not signed in)");
    }

    public static void TwittMatchWon(int scoreLeft, int scoreRight)
    {
        Debug.Log("SocialUtils: Twitter share of " + scoreLeft + " - " + scoreRight + " failed (not signed in)");
    }
}
