// Host (Unity's part, engine not rebuilt): registers the scene builders, loads "Boot" and runs frames on typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ScreenLib;

/// <summary>
/// The game run by commands, as a player would on a device:
///   wait S              run S seconds of frames (60 a second)
///   click NAME          a button, toggle, skin thumbnail or GUI button, by name or by a path suffix ("Options/Home")
///   key Escape          the back key, during one frame
///   tap X Z             press and release at field point (X, Z)
///   drag X1 Z1 X2 Z2    press at (X1, Z1), move to (X2, Z2), release
///   show                scenes, screens, what can be clicked, visible texts, the match, the gems
///   quit                end
/// Only one runner lives at a time (the engine stand-in is static).
/// </summary>
public sealed class HostRunner
{
    /// <summary>What the start printed (the load of "Boot").</summary>
    public string StartOutput { get; private set; }

    /// <summary>True after `quit` or Application.Quit.</summary>
    public bool Quit { get { return quit || Application.isQuitRequested; } }

    bool quit;

    HostRunner() { }

    /// <summary>Resets the engine, registers the scene builders, sets the profile folder and the random seed, loads "Boot".</summary>
    public static HostRunner Start(int? seed = null, string dataDir = null)
    {
        var runner = new HostRunner();
        runner.StartOutput = Capture(() =>
        {
            Engine.Reset();
            if (dataDir != null)
            {
                Directory.CreateDirectory(dataDir);
                Application.persistentDataPath = Path.GetFullPath(dataDir);
            }
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            // Script Execution Order: the screens take the back key before the match does, so the Escape
            // that opens the pause screen is not also the one that closes it.
            Engine.SetExecutionOrder(typeof(ScreenLib.ScreenManager), -100);
            SceneManager.RegisterScene("Boot", MenuScenes.Boot);
            SceneManager.RegisterScene("MainMenu", MenuScenes.MainMenu);
            SceneManager.RegisterScene("game", GameScenes.Field);
            SceneManager.RegisterScene(GameScenes.UIScene, GameScenes.UI);
            SceneManager.RegisterScene("Shop", MenuScenes.Shop);
            SceneManager.LoadScene("Boot");
        });
        return runner;
    }

    /// <summary>Runs one command; returns what was printed meanwhile (the game's log and the command's answer).</summary>
    public string Execute(string command)
    {
        return Capture(() => Console.Out.Write(Run(command.Trim())));
    }

    public string Show()
    {
        return Capture(() => Console.Out.Write(ShowText()));
    }

    static string Capture(Action action)
    {
        TextWriter previous = Console.Out;
        var writer = new StringWriter(CultureInfo.InvariantCulture);
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(previous); }
        return writer.ToString();
    }

    // ---------------------------------------------------------------- commands

    string Run(string line)
    {
        if (line.Length == 0 || line.StartsWith("#")) return "";
        if (Quit) return "the game has ended\n";
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(w[0].Length).Trim();
        float[] n = Numbers(w);
        switch (w[0].ToLowerInvariant())
        {
            case "wait":
                if (n == null || n.Length != 1 || n[0] < 0) return "usage: wait SECONDS\n";
                Frames((int)Math.Round(n[0] * 60));
                return "";
            case "click":
                return rest.Length == 0 ? "usage: click NAME\n" : Click(rest);
            case "key":
                if (!string.Equals(rest, "Escape", StringComparison.OrdinalIgnoreCase)) return "usage: key Escape\n";
                Input.PressKey(KeyCode.Escape);
                Frames(1);
                return "";
            case "tap":
                if (n == null || n.Length != 2) return "usage: tap X Z\n";
                Input.SetMouse(new Vector3(n[0], n[1], 0), true);
                Input.SetMouse(new Vector3(n[0], n[1], 0), false);
                Frames(2);
                return "";
            case "drag":
                if (n == null || n.Length != 4) return "usage: drag X1 Z1 X2 Z2\n";
                Drag(new Vector3(n[0], n[1], 0), new Vector3(n[2], n[3], 0));
                return "";
            case "show":
                return ShowText();
            case "quit":
                quit = true;
                return "";
            default:
                return "unknown command: " + w[0] + " (wait S, click NAME, key Escape, tap X Z, drag X1 Z1 X2 Z2, show, quit)\n";
        }
    }

    static float[] Numbers(string[] w)
    {
        var n = new float[w.Length - 1];
        for (int i = 1; i < w.Length; i++)
            if (!float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i - 1])) return null;
        return n;
    }

    void Frames(int count)
    {
        for (int i = 0; i < count && !Application.isQuitRequested; i++) Engine.Frame();
    }

    /// <summary>The pointer moves at most half a unit a frame, as a finger does, then rests a frame before it lifts.</summary>
    void Drag(Vector3 from, Vector3 to)
    {
        int steps = Math.Max(4, (int)Math.Ceiling(Vector3.Distance(from, to) / 0.5f));
        Input.SetMouse(from, true);
        for (int i = 1; i <= steps; i++) Input.SetMouse(Vector3.Lerp(from, to, (float)i / steps), true);
        Input.SetMouse(to, true);
        Input.SetMouse(to, false);
        Frames(steps + 3);
    }

    // ---------------------------------------------------------------- clicking

    string Click(string name)
    {
        foreach (GUI.Entry e in GUI.drawnLastFrame)
        {
            if (!e.isButton || !string.Equals(e.text, name, StringComparison.OrdinalIgnoreCase)) continue;
            GUI.Click(e.text);
            Frames(1);
            return "";
        }
        List<GameObject> named = Targets().Where(go => Matches(go, name)).ToList();
        if (named.Count == 0) return "click: there is no '" + name + "' here\n";
        List<GameObject> seen = named.Where(Visible).ToList();
        if (seen.Count == 0) return "click: '" + name + "' is hidden\n";
        GameObject target = seen.FirstOrDefault(UIInput.IsClickable);
        if (target == null) return "click: '" + name + "' is not interactable\n";
        UIInput.Click(target);
        Frames(1);
        return "";
    }

    /// <summary>What the pointer can act on: buttons, toggles and skin thumbnails of the loaded scenes.</summary>
    static IEnumerable<GameObject> Targets()
    {
        foreach (GameObject go in Engine.AllObjects)
            if (go.GetComponent<Selectable>() != null || go.GetComponent<KittenThumbnail>() != null) yield return go;
    }

    static string PathOf(GameObject go)
    {
        var parts = new List<string>();
        for (Transform t = go.transform; t != null; t = t.parent) parts.Insert(0, t.name);
        return string.Join("/", parts);
    }

    /// <summary>By name, or by names of the object and some of its parents in order ("Options/Home" is Options/Content/Home).</summary>
    static bool Matches(GameObject go, string name)
    {
        string[] parts = name.Split('/');
        Transform t = go.transform;
        if (!Same(t.name, parts[parts.Length - 1])) return false;
        for (int i = parts.Length - 2; i >= 0; i--)
        {
            do t = t.parent; while (t != null && !Same(t.name, parts[i]));
            if (t == null) return false;
        }
        return true;
    }

    static bool Same(string a, string b)
    {
        return string.Equals(a, b.Trim(), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// On screen and not covered: active, under no faded-out CanvasGroup, inside the 1080 x 1920 canvas, not under the
    /// loading screen, and, while screens are stacked, on the top one (a screen covers what is below it).
    /// </summary>
    static bool Visible(GameObject go)
    {
        if (!go.activeInHierarchy) return false;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.enabled && group.alpha <= 0f) return false;
        }
        if (!OnCanvas(go.transform as RectTransform)) return false;
        LoadingScreen loading = LoadingScreen.Instance;
        if (loading != null && loading.gameObject.activeInHierarchy) return go.GetComponentInParent<LoadingScreen>() == loading;
        IScreen top = ScreenManager.Instance != null ? ScreenManager.CurrentActive() : null;
        IScreen owner = go.GetComponentInParent<AbstractScreen>();
        return top == null || ReferenceEquals(owner, top);
    }

    static bool OnCanvas(RectTransform rt)
    {
        if (rt == null) return true;
        Vector2 p = rt.anchoredPosition, half = rt.sizeDelta * 0.5f;
        for (Transform t = rt.parent; t != null && t.parent != null; t = t.parent)
        {
            Vector3 s = t.localScale;
            p = new Vector2(p.x * s.x, p.y * s.y);
            half = new Vector2(half.x * Math.Abs(s.x), half.y * Math.Abs(s.y));
            var prt = t as RectTransform;
            if (prt != null) p += prt.anchoredPosition;
        }
        return p.x + half.x > -Kit.CanvasWidth / 2 && p.x - half.x < Kit.CanvasWidth / 2
            && p.y + half.y > -Kit.CanvasHeight / 2 && p.y - half.y < Kit.CanvasHeight / 2;
    }

    // ---------------------------------------------------------------- show

    string ShowText()
    {
        var sb = new StringBuilder();
        sb.Append("scenes: ").Append(string.Join(", ", SceneManager.GetAllLoadedSceneNames())).Append('\n');
        sb.Append("screens: ").Append(Stack()).Append('\n');

        List<GameObject> seen = Targets().Where(Visible).ToList();
        var clickable = new List<string>();
        foreach (GameObject go in seen.Where(UIInput.IsClickable))
        {
            string label = ShortName(go, seen);
            var toggle = go.GetComponent<Toggle>();
            var thumb = go.GetComponent<KittenThumbnail>();
            if (toggle != null) label += toggle.isOn ? " (on)" : " (off)";
            if (thumb != null && thumb.Info.Name != null && thumb.IsLocked()) label += " (locked)";
            clickable.Add(label);
        }
        foreach (GUI.Entry e in GUI.drawnLastFrame) if (e.isButton) clickable.Add(e.text);
        sb.Append("clickable: ").Append(clickable.Count == 0 ? "-" : string.Join(", ", clickable)).Append('\n');

        var texts = new List<string>();
        foreach (GameObject go in Engine.AllObjects)
        {
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrWhiteSpace(text.text) && Visible(go))
                texts.Add(text.text.Replace("\n", " "));
        }
        foreach (GUI.Entry e in GUI.drawnLastFrame) if (!e.isButton) texts.Add(e.text);
        sb.Append("texts: ").Append(texts.Count == 0 ? "-" : string.Join(" | ", texts)).Append('\n');

        var pictures = new List<string>();
        foreach (GameObject go in Engine.AllObjects)
        {
            var image = go.GetComponent<KittenImage>();
            var thumb = go.GetComponent<KittenThumbnail>();
            if (image != null && Visible(go)) pictures.Add(go.transform.parent.name + ": " + image.CurrentSkin);
            if (thumb != null && thumb.Info.Name != null && go.GetComponentInParent<ScrollRect>() == null && Visible(go)) pictures.Add(go.name + ": " + thumb.SkinName);
        }
        if (pictures.Count > 0) sb.Append("pictures: ").Append(string.Join(", ", pictures)).Append('\n');

        Game game = UnityEngine.Object.FindObjectOfType<Game>();
        if (game != null && game.PoolKittens != null) Match(sb, game);
        sb.Append("gems: ").Append(UserProfile.Instance.GetGemsWon()).Append('\n');
        return sb.ToString();
    }

    static string Stack()
    {
        if (ScreenManager.Instance == null) return "-";
        var stack = (Stack<IScreen>)Kit.Get(ScreenManager.Instance, "m_ActiveScreens");
        if (stack.Count == 0) return "-";
        return string.Join(" > ", stack.Reverse().Select(s => s.GetScreenGameObject().name));
    }

    /// <summary>The name, or a parent's name and the name, that tells the object from the other ones listed.</summary>
    static string ShortName(GameObject go, List<GameObject> among)
    {
        var labels = new List<string> { go.name };
        for (Transform t = go.transform.parent; t != null; t = t.parent) labels.Add(t.name + "/" + go.name);
        labels.Add(PathOf(go));
        foreach (string label in labels)
            if (among.Count(o => o != go && Matches(o, label)) == 0) return label;
        return PathOf(go);
    }

    static void Match(StringBuilder sb, Game game)
    {
        var time = (FixMath.NET.Fix64)Kit.Get(game, "gameTime");
        sb.AppendFormat(CultureInfo.InvariantCulture, "match: phase {0}, time {1:0.00}, score {2} - {3} (to {4}){5}\n",
            game.Phase, (float)time, game.scoreLeftTeam, game.scoreRightTeam, game.maxScore,
            game.isPlayingSimulation ? ", playing" : game.IsPaused ? ", paused" : "");
        Ball ball = UnityEngine.Object.FindObjectOfType<Ball>();
        if (ball != null)
            sb.AppendFormat(CultureInfo.InvariantCulture, "ball: ({0:0.00}, {1:0.00}) speed {2:0.00}{3}{4}\n",
                (float)ball.Position.x, (float)ball.Position.y,
                Math.Sqrt(Math.Pow((float)ball.Velocity.x, 2) + Math.Pow((float)ball.Velocity.y, 2)),
                ball.IsInteractive ? ", can be tapped" : "", ((GameObject)Kit.Get(ball, "iceBlock")).activeSelf ? ", frozen" : "");
        foreach (string wall in new[] { "StoneWallLeft", "StoneWallRight" })
        {
            GameObject w = GameObject.Find(wall);
            if (w != null && Math.Abs(w.transform.position.x) < 15)
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}: up at ({1:0.00}, {2:0.00})\n", wall, w.transform.position.x, w.transform.position.z);
        }
        foreach (Kitten k in game.PoolKittens)
        {
            if (k == null || !k.gameObject.activeInHierarchy) continue;
            Vector3 p = k.transform.position;
            bool mud = k.transform.Find("Mud").gameObject.activeSelf;
            sb.AppendFormat(CultureInfo.InvariantCulture, "  {0} {1} ({2:0.00}, {3:0.00}) angle {4:0}{5}{6}{7}\n",
                k.name, k.team, p.x, p.z, k.transform.eulerAngles.y,
                k.transparentToBall && !mud ? " burned" : "", k.Lianed ? " vines" : "", k.transparentToBall && mud ? " mud" : "");
        }
        foreach (Player p in new[] { game.LeftPlayer, game.RightPlayer })
            if (p.Team != null && p.Team.EnergyBar != null)
                sb.AppendFormat(CultureInfo.InvariantCulture, "energy {0}: {1:0.00} ({2})\n",
                    p.Team.Side, (float)p.Team.Energy, p.Team.Power == null ? "-" : p.Team.Power.PowerType.ToString());
        var fences = (List<GameObject>)Kit.Get(game.Voronoi, "fencesPool");
        var handler = (PostRenderHandler)Kit.Get(game.Voronoi, "postRenderHandler");
        sb.AppendFormat("fences: {0} shown{1}\n", fences.Count(f => f != null && f.activeSelf),
            handler != null && handler.mustCallPostRender ? ", a kitten's region drawn" : "");
    }
}
