// The host's part: pumps frames of 1/60 s on typed commands, calls what a button would, and prints
// the screen as text.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static int Main(string[] args)
    {
        Scenes.Start(args.Length > 0 ? args[0] : Scenes.Level1);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            var output = Execute(line);
            if (output.Length > 0) Console.Write(output);
        }
        return 0;
    }

    /// <summary>Runs one command line; returns what it prints (state only), or an error line.</summary>
    public static string Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        try
        {
            switch (words[0])
            {
                case "hold":
                    bool counted = words.Length > 2 && int.TryParse(words[^1], out _);
                    var keys = words.Skip(1).Take(words.Length - (counted ? 2 : 1)).Select(Enum.Parse<KeyCode>).ToArray();
                    Run(counted ? int.Parse(words[^1]) : 1, keys);
                    break;
                case "mouse":
                    Run(words.Length > 3 ? int.Parse(words[3]) : 1, Array.Empty<KeyCode>(), Number(words[1]), Number(words[2]));
                    break;
                case "wait":
                    Run(int.Parse(words[1]), Array.Empty<KeyCode>());
                    break;
                case "click":
                    Click(words[1], words.Length > 2 ? words[2] : null);
                    Run(1, Array.Empty<KeyCode>());
                    break;
                case "state":
                    return State();
                default:
                    return $"unknown command: {line}\n";
            }
        }
        catch (Exception e) when (e is FormatException or ArgumentException or InvalidOperationException or IndexOutOfRangeException)
        {
            return $"error: {e.Message}\n";
        }
        return "";
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Run(int frames, KeyCode[] keys, float mouseX = 0, float mouseY = 0)
    {
        for (int i = 0; i < frames && !Application.quitRequested; i++)
        {
            Input.Set(keys, mouseX, mouseY);
            StandIn.Frame();
        }
        Input.Set(Array.Empty<KeyCode>());
    }

    static T Find<T>() where T : class => UnityEngine.Object.FindObjectOfType<T>() ?? throw new InvalidOperationException($"no {typeof(T).Name} on screen");

    /// <summary>What a click on a button or slider of the scene calls.</summary>
    static void Click(string name, string arg)
    {
        switch (name)
        {
            case "Resume": Find<PlayerMenuController>().Resume(); break;
            case "Options": Find<PlayerMenuController>().Options(); break;
            case "Quit": Find<PlayerMenuController>().Quit(); break;
            case "Apply": Find<OptionsController>().Apply(); break;
            case "Close": Find<OptionsController>().Close(); break;
            case "Volume": Find<OptionsController>().SetVolume(Number(arg)); break;
            case "Rebind":
                var action = Enum.Parse<ActionKey>(arg);
                UnityEngine.Object.FindObjectsOfType<OptionsKeyValuePairHandler>().First(h => h.actionKey == action).OnButtonPress();
                break;
            case "Slot": UnityEngine.Object.FindObjectsOfType<InventorySlot>()[int.Parse(arg)].OnClick(); break;
            case "Mutation":
                var slot = Enum.Parse<MutationSlotEnum>(arg);
                UnityEngine.Object.FindObjectsOfType<MutationSlot>().First(m => m.mutationSlot == slot).OnClick();
                break;
            case "SkipTutorial": Find<TutorialManager>().SkipTutorial(); break;
            case "QuitGame": Find<WinMenuScript>().QuitGame(); break;
            case "ShowPopup": Find<PopupController>().ShowPopup(); break;
            default: throw new ArgumentException($"nothing to click named {name}");
        }
    }

    /// <summary>The screen as text: a line per active object, then the scene and the player.</summary>
    public static string State()
    {
        var sb = new StringBuilder();
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            var go = t.gameObject;
            sb.Append($"{go.name} {t.position}");
            foreach (var c in go.GetComponents<Component>())
                sb.Append(Draw(c));
            sb.AppendLine();
        }
        sb.Append($"scene={SceneManager.GetActiveScene().name} timeScale={Time.timeScale} cursor={Cursor.lockState} visible={Cursor.visible}");
        var player = GameObject.Find("Player");
        if (player != null)
        {
            var inventory = player.GetComponent<InventorySystem>();
            sb.Append($" health={player.GetComponent<HealthSystem>().health:0.##} water={player.GetComponent<WaterSystem>().CurrentWater}");
            sb.Append($" keys=[{string.Join(",", inventory.GetKeys())}] augments=[{string.Join(",", inventory.GetMutations())}]");
        }
        return sb.AppendLine().ToString();
    }

    static string Draw(Component c) => c switch
    {
        Animator { enabled: true } a =>
            $" anim={a.CurrentState}@{a.GetCurrentAnimatorStateInfo(0).normalizedTime:0.00}" +
            (a.lastTrigger != null ? $" trigger={a.lastTrigger}" : "") +
            string.Concat(a.floats.Select(f => $" {f.Key}={f.Value}")),
        SpriteRenderer { enabled: true, sprite: not null } r => $" sprite={r.sprite.name}",
        Renderer { enabled: true } r => $" {r.GetType().Name}" + (r.material != null ? $"={r.material.name}" : ""),
        Image { enabled: true } i => $" image={(i.sprite != null ? i.sprite.name : "none")} alpha={i.color.a:0.##}",
        Text { enabled: true } x => $" text=\"{x.text}\"",
        TMP_Text { enabled: true } x => $" text=\"{x.text}\"",
        CanvasGroup g => $" alpha={g.alpha:0.##}",
        _ => "",
    };
}
