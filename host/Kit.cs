// Host (Unity's part, engine not rebuilt): helpers that make scene objects in code and set what the editor's inspector would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SmartLocalization.Editor;
using ScreenLib;

#pragma warning disable SYSLIB0050 // Unity's serializer reads the [Serializable]/[NonSerialized] flags

/// <summary>Objects, UI controls and inspector values for the scene builders.</summary>
public static class Kit
{
    public const float CanvasWidth = 1080f, CanvasHeight = 1920f;

    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // ---------------------------------------------------------------- objects

    public static GameObject Go(string name, Transform parent = null, Vector3 position = default(Vector3))
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    public static T Child<T>(string name, Transform parent, Vector3 position = default(Vector3)) where T : Component
    {
        return Go(name, parent, position).AddComponent<T>();
    }

    /// <summary>Sets a field (serialized or not, of the type or a base type) as the inspector would.</summary>
    public static T Set<T>(T target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Fields);
            if (f == null) continue;
            f.SetValue(target, value);
            return target;
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static object Get(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Fields);
            if (f != null) return f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static Material Mat(string name, Color color)
    {
        var m = new Material(name);
        m.color = color;
        return m;
    }

    /// <summary>An object with a MeshRenderer holding its own material.</summary>
    public static MeshRenderer Mesh(string name, Transform parent, string material, Vector3 position = default(Vector3))
    {
        var r = Child<MeshRenderer>(name, parent, position);
        r.sharedMaterial = Mat(material, Color.white);
        return r;
    }

    public static SphereCollider Sphere(GameObject go, float radius, bool trigger)
    {
        var c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }

    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        var c = go.AddComponent<BoxCollider>();
        c.size = size;
        c.isTrigger = trigger;
        return c;
    }

    // ---------------------------------------------------------------- UI

    /// <summary>A UI object (RectTransform) at anchoredPosition (x, y), of size (w, h).</summary>
    public static RectTransform Ui(string name, Transform parent, float x = 0, float y = 0, float w = 200, float h = 100)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        if (parent != null) rt.SetParent(parent, false);
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    public static T Ui<T>(string name, Transform parent, float x = 0, float y = 0, float w = 200, float h = 100) where T : Component
    {
        return Ui(name, parent, x, y, w, h).gameObject.AddComponent<T>();
    }

    /// <summary>A Text; a "[Key]" text gets a LocalizedText with that key. Labels do not take the pointer.</summary>
    public static Text Txt(string name, Transform parent, string text, float x = 0, float y = 0, float w = 400, float h = 80)
    {
        var t = Ui<Text>(name, parent, x, y, w, h);
        t.raycastTarget = false;
        if (text != null && text.StartsWith("[") && text.EndsWith("]"))
            t.gameObject.AddComponent<LocalizedText>().localizedKey = text;
        else if (text != null)
            t.text = text;
        return t;
    }

    public static Image Img(string name, Transform parent, float x = 0, float y = 0, float w = 200, float h = 100)
    {
        return Ui<Image>(name, parent, x, y, w, h);
    }

    /// <summary>A Button (with its Image) whose onClick calls the given method, as a persistent listener would.</summary>
    public static Button Btn(string name, Transform parent, UnityAction onClick, string label = null, float x = 0, float y = 0, float w = 300, float h = 120)
    {
        var b = Img(name, parent, x, y, w, h).gameObject.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        if (label != null) Txt("Label", b.transform, label, 0, 0, w, h);
        return b;
    }

    public static Toggle Tgl(string name, Transform parent, bool isOn, UnityAction<bool> onChanged, string label = null, float x = 0, float y = 0)
    {
        var t = Img(name, parent, x, y, 300, 120).gameObject.AddComponent<Toggle>();
        t.isOn = isOn;
        if (onChanged != null) t.onValueChanged.AddListener(onChanged);
        if (label != null) Txt("Label", t.transform, label);
        return t;
    }

    /// <summary>A canvas root: Canvas, CanvasScaler (1080 x 1920) and, for a scene with screens, the ScreenManager;
    /// the EventSystem is its own root object.</summary>
    public static Transform Canvas(string name, bool screens)
    {
        var root = Ui(name, null, 0, 0, CanvasWidth, CanvasHeight);
        root.gameObject.AddComponent<Canvas>();
        root.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(CanvasWidth, CanvasHeight);
        if (screens)
        {
            var sm = root.gameObject.AddComponent<ScreenManager>();
            sm.m_EventSystem = Go("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        }
        return root;
    }

    /// <summary>A screen: a direct child of the canvas root, full size (its CanvasGroup comes with it).</summary>
    public static T Screen<T>(Transform canvas, string name = null) where T : Component
    {
        return Ui<T>(name ?? typeof(T).Name, canvas, 0, 0, CanvasWidth, CanvasHeight);
    }

    // ---------------------------------------------------------------- inspector defaults

    /// <summary>
    /// What Unity's serializer gives a scene's components: every serialized string, array, list or serializable class
    /// left null gets an empty value, and every engine reference left unset (GameObject, Transform, a component,
    /// a material) a fresh child object of that type. References between the game's own components are set by hand;
    /// those left unset are reported when HOST_DEBUG is set.
    /// </summary>
    public static void AutoFill(string sceneName)
    {
        Assembly game = typeof(Game).Assembly;
        foreach (GameObject root in SceneManager.GetSceneByName(sceneName).GetRootGameObjects())
        {
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (mb.GetType().Assembly != game) continue;
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                        if (IsSerialized(f)) Fill(mb, f, game);
            }
        }
    }

    static bool IsSerialized(FieldInfo f)
    {
        if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
        return f.Name != "m_FirstSelectedControl";
    }

    static void Fill(MonoBehaviour mb, FieldInfo f, Assembly game)
    {
        Type ft = f.FieldType;
        object value = f.GetValue(mb);
        if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
        {
            if ((UnityEngine.Object)value != null || f.GetCustomAttribute<HideInInspector>() != null) return;
            if (ft.Assembly == game)
            {
                if (Environment.GetEnvironmentVariable("HOST_DEBUG") != null)
                    Debug.LogWarning("host: " + mb.GetType().Name + "." + f.Name + " on " + mb.name + " is not set");
                return;
            }
            object fresh = Fresh(mb, f.Name, ft);
            if (fresh != null) f.SetValue(mb, fresh);
            return;
        }
        if (value != null) return;
        if (ft == typeof(string)) f.SetValue(mb, "");
        else if (ft.IsArray) f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), 0));
        else if (ft.IsClass && !typeof(Delegate).IsAssignableFrom(ft) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null
                 && ((ft.Attributes & TypeAttributes.Serializable) != 0 || typeof(IList).IsAssignableFrom(ft)
                     || (ft.Namespace != null && ft.Namespace.StartsWith("UnityEngine"))))
            f.SetValue(mb, Activator.CreateInstance(ft));
    }

    static object Fresh(MonoBehaviour owner, string field, Type type)
    {
        string name = field.StartsWith("m_") ? field.Substring(2) : field;
        name = char.ToUpperInvariant(name[0]) + name.Substring(1);
        if (type == typeof(Material)) return new Material(name);
        if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return null;
        if (type.IsAbstract) return null;
        GameObject go = owner.transform is RectTransform ? Ui(name, owner.transform, 0, 0, 100, 100).gameObject : Go(name, owner.transform);
        if (type == typeof(GameObject)) return go;
        return go.AddComponent(type);
    }
}
