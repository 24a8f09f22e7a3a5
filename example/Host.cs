using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Does what the engine's player does for a player: runs the frames and delivers taps, pedal
/// presses, keys, swipes and trigger contacts, by object name; `show` prints what is on screen.
/// </summary>
public static class Host
{
    static readonly CultureInfo inv = CultureInfo.InvariantCulture;
    static bool registered;

    /// <summary>Registers the scenes by name and build index and opens the splash scene.</summary>
    public static void Start()
    {
        EngineLoop.Reset();
        if (!registered)
            Scenes.Register();
        registered = true;
        SceneManager.LoadScene("splash");
        EngineLoop.Frame();
    }

    /// <summary>Runs one input line and returns what it prints.</summary>
    public static string Execute(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        string Arg(int i) => i < w.Length ? w[i] : throw new ArgumentException("missing a name or number: " + line);
        switch (w[0])
        {
            case "wait":
                EngineLoop.Run(float.Parse(Arg(1), inv));
                return "";
            case "click":
                Button button = Find<Button>(Arg(1));
                // A screen transition lies over the whole screen and takes the taps while it is up.
                if (button.interactable && button.isActiveAndEnabled && GameObject.Find("Transition") == null && GameObject.Find("LevelTransition") == null)
                    button.onClick.Invoke();
                break;
            case "press":
                Find<PointerEvents>(Arg(1)).down.Invoke();
                break;
            case "release":
                Find<PointerEvents>(Arg(1)).up.Invoke();
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(Arg(1)));
                break;
            case "swipe":
                Find<HorizontalScrollSnap>(Arg(1)).GoToScreen(int.Parse(Arg(2)));
                break;
            case "hit":
                Find(Arg(1)).SendMessage("OnTriggerEnter2D", Find<Collider2D>(Arg(2)));
                break;
            case "show":
                return Show();
            default:
                return "unknown input: " + line + "\n";
        }
        EngineLoop.Frame();
        return "";
    }

    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);
    static T Find<T>(string name) where T : Component => Find(name).GetComponent<T>() ?? throw new ArgumentException(name + " has no " + typeof(T).Name);

    static string Show()
    {
        var sb = new StringBuilder("scene: " + SceneManager.GetActiveScene().name + "\n");
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            Show(root.transform, sb);
        return sb.ToString();
    }

    static void Show(Transform t, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf) return;
        var text = t.GetComponent<TextMeshProUGUI>();
        if (text != null && text.enabled && text.text != "")
            sb.Append(t.name + ": " + text.text + "\n");
        var image = t.GetComponent<Image>();
        if (image != null && image.enabled && image.fillAmount < 1f)
            sb.Append(t.name + ": fill " + image.fillAmount.ToString("0.00", inv) + "\n");
        float angle = t.localEulerAngles.z;
        if (t is RectTransform && Mathf.Abs(Mathf.DeltaAngle(0, angle)) > 0.05f)
            sb.Append(t.name + ": angle " + Mathf.DeltaAngle(0, angle).ToString("0.0", inv) + "\n");
        for (int i = 0; i < t.childCount; i++)
            Show(t.GetChild(i), sb);
    }
}
