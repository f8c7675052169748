// Shared setup of the tests: each test gets a fresh engine, its own profile folder and a seed, and starts the game
// through the host as the program does; commands go through HostRunner, and the game's objects are read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Sdk;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Rig
{
    public static HostRunner Host { get; private set; }
    /// <summary>Exceptions the game logged since the test began.</summary>
    public static readonly List<string> Exceptions = new List<string>();
    static string dir;

    static Rig()
    {
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) Exceptions.Add(text + "\n" + stack); };
    }

    /// <summary>A fresh engine with no scene, an empty profile in a folder of the test's own, a seeded Random.</summary>
    public static void Fresh(int seed = 1)
    {
        if (dir != null && Directory.Exists(dir)) Directory.Delete(dir, true); // the previous test's
        dir = Path.Combine(Path.GetTempPath(), "kitten-tests", Guid.NewGuid().ToString("N"));
        Engine.Reset();
        Application.persistentDataPath = dir;
        UnityEngine.Random.InitState(seed);
        Exceptions.Clear();
        // IAPHandler keeps its store in static fields, kept by Unity for the whole process: a new test is a new process.
        foreach (string f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(IAPHandler).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    /// <summary>Drops every object and reads the profile back from its file, as a new run of the game would.</summary>
    public static void Reload()
    {
        Engine.Reset();
        Application.persistentDataPath = dir;
    }

    /// <summary>The program's start on a new profile (the tutorials seen unless asked, and some gems), up to the main menu.</summary>
    public static void Start(int seed = 1, bool tutorialSeen = true, int gems = 0)
    {
        Fresh(seed);
        UserProfile.Instance.TutorialDone = tutorialSeen;
        UserProfile.Instance.IngameTutorialDone = tutorialSeen;
        if (gems > 0) UserProfile.Instance.IncrementGemsWon(gems);
        Host = HostRunner.Start(seed, dir);
        Do("wait 2.5");
    }

    /// <summary>Runs typed commands; one the host refuses fails the test.</summary>
    public static string Do(params string[] commands)
    {
        string all = "";
        foreach (string c in commands)
        {
            string output = Host.Execute(c);
            foreach (string line in output.Split('\n'))
                if (line.StartsWith("click: ") || line.StartsWith("usage") || line.StartsWith("unknown command"))
                    throw new XunitException("'" + c + "' refused: " + line);
            all += output;
        }
        return all;
    }

    /// <summary>Runs frames (a tenth of a second at a time) until the condition holds; fails after the limit.</summary>
    public static void WaitFor(Func<bool> condition, float seconds, string what)
    {
        for (float t = 0; !condition(); t += 0.1f)
        {
            if (t > seconds) throw new XunitException("still waiting, after " + seconds + " s, for " + what + "\n" + Host.Show());
            Host.Execute("wait 0.1");
        }
    }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
    public static Game Game { get { return Find<Game>(); } }
    public static Ball Ball { get { return Find<Ball>(); } }
    public static Kitten Kitten(string name) { return GameObject.Find(name).GetComponent<Kitten>(); }
    public static string Screens { get { return Line(Host.Show(), "screens: "); } }
    public static string Clickable { get { return Line(Host.Show(), "clickable: "); } }
    public static string Texts { get { return Line(Host.Show(), "texts: "); } }

    /// <summary>A field or property the game keeps to itself (what a debugger would show).</summary>
    public static T Get<T>(object target, string member)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            FieldInfo f = t.GetField(member, all);
            if (f != null) return (T)f.GetValue(target);
            PropertyInfo p = t.GetProperty(member, all);
            if (p != null) return (T)p.GetValue(target);
        }
        throw new MissingMemberException(target.GetType().Name, member);
    }

    static string Line(string show, string prefix)
    {
        foreach (string l in show.Split('\n')) if (l.StartsWith(prefix)) return l.Substring(prefix.Length);
        return "";
    }

    // ---------------------------------------------------------------- the ways into a match, as a player goes

    /// <summary>Main menu to a single-player match against the CPU, the player's kitten picked in the grid (a power
    /// skin from the power tab), up to the first Move phase.</summary>
    public static void SinglePlayer(string skin = "Blue")
    {
        Do("click Play", "wait 0.5", "click SinglePlayer");
        WaitFor(() => Clickable.Contains("Check"), 5, "the skin grid");
        if (UserProfile.Instance.GetSkinInfo(skin).Power != PowerType.NonPower) Do("click PowerTab", "wait 1");
        Do("click " + skin, "click Check");
        WaitFor(() => Game != null && Game.Phase == GamePhase.Move && Game.PoolKittens != null, 15, "the match");
        Do("wait 4"); // the CPU places its kittens
    }

    /// <summary>Main menu to a hot-seat match: the options step (target score and kittens, each set by pressing its
    /// plus or minus), then each side's pick, up to the first Move phase.</summary>
    public static void HotSeat(int targetScore = 5, int kittens = 4, string left = "Blue", string right = "Pink")
    {
        Do("click Play", "wait 0.5", "click Multiplayer", "wait 1", "click HotSeat", "wait 0.5");
        for (int i = 5; i != targetScore; i += Math.Sign(targetScore - i)) Do(targetScore > i ? "click TargetScorePlus" : "click TargetScoreMinus");
        for (int i = 4; i > kittens; i--) Do("click KittensMinus");
        Do("click Next");
        WaitFor(() => Clickable.Contains("Check"), 5, "the skin grid");
        Do("click " + left, "click Check", "wait 0.5", "click " + right, "click Play");
        WaitFor(() => Game != null && Game.Phase == GamePhase.Move && Game.PoolKittens != null, 15, "the match");
    }

    /// <summary>Taps the ball (the kick-off) and plays until the score changes.</summary>
    public static void KickOffUntilGoal(float seconds = 60)
    {
        int before = Game.scoreLeftTeam + Game.scoreRightTeam;
        Do("tap 0 0");
        WaitFor(() => Game.scoreLeftTeam + Game.scoreRightTeam > before, seconds, "a goal");
    }

    /// <summary>Plays on as a patient player: once the game is Ready, kicks off (the Kick off button after the
    /// player's goal, the ball after the CPU's), until the condition holds.</summary>
    public static void PlayUntil(Func<bool> condition, float seconds, string what)
    {
        WaitFor(() =>
        {
            if (condition()) return true;
            if (Game.Phase == GamePhase.Ready)
                Host.Execute(Clickable.Contains("KickOff") ? "click KickOff" : "tap 0 0");
            return false;
        }, seconds, what);
    }

    /// <summary>Taps the field where the object stands.</summary>
    public static void TapOn(Component c)
    {
        Vector3 p = c.transform.position;
        Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.z));
    }

    public static FixedVector2 V(double x, double z) { return new FixedVector2((FixMath.NET.Fix64)x, (FixMath.NET.Fix64)z); }
}
