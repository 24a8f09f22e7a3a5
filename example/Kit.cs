using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds scene objects in code, as a scene file would hold them: no art, only the objects,
/// components, values and references the scripts use.
/// </summary>
public static class Kit
{
    public static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>A UI object at an anchored position.</summary>
    public static RectTransform UI(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        var rt = (RectTransform)Obj(name, parent, typeof(RectTransform)).transform;
        rt.anchoredPosition = new Vector2(x, y);
        rt.gameObject.SetActive(active);
        return rt;
    }

    public static T UI<T>(string name, Transform parent, float x = 0, float y = 0, bool active = true) where T : Component
    {
        RectTransform rt = UI(name, parent, x, y, active);
        return rt.gameObject.AddComponent<T>();
    }

    public static TextMeshProUGUI Text(string name, Transform parent, string text = "") 
    {
        var t = UI<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    public static Button Button(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        var b = UI<Button>(name, parent, 0, 0, active);
        b.gameObject.AddComponent<Image>();
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>An image that starts hidden, as faders and popups do.</summary>
    public static Image Hidden(string name, Transform parent, float x = 0, float y = 0) => UI<Image>(name, parent, x, y, false);

    public static Sprite Sprite(string name) => new Sprite { name = name };
}

/// <summary>The pointer down and up events of a pedal, as the engine's event trigger holds them.</summary>
public class PointerEvents : MonoBehaviour
{
    public UnityEvent down = new UnityEvent();
    public UnityEvent up = new UnityEvent();
}
