// The host program: starts a scene (0, or the index given first; "url=..." and "seed=..." may
// follow), then reads the player's commands on standard input: tap, press <button label>,
// wait <seconds>. After each it prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static readonly HashSet<FloatingLabel> Reported = new HashSet<FloatingLabel>();
    static readonly List<string> Labels = new List<string>();

    public static void Main(string[] args)
    {
        foreach (var arg in args.Skip(1))
        {
            if (arg.StartsWith("url=")) Application.absoluteURL = arg.Substring(4);
            if (arg.StartsWith("seed=")) UnityEngine.Random.InitState(int.Parse(arg.Substring(5)));
        }
        Scenes.Register();
        EngineHost.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
        Wait(0.1f);
        Console.WriteLine(Describe());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var words = line.Trim().Split(' ', 2);
            if (words[0] == "tap") EngineHost.Tap();
            else if (words[0] == "press") Press(words.Length > 1 ? words[1] : "");
            else if (words[0] == "wait" && words.Length > 1) Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
            else if (words[0].Length > 0) Console.WriteLine("commands: tap, press <button label>, wait <seconds>");
            Console.WriteLine(Describe());
        }
    }

    /// <summary>Runs the frames of these seconds, noting each floating label that appears.</summary>
    static void Wait(float seconds) => EngineHost.Run(seconds, NoteLabels);

    static void NoteLabels() =>
        Labels.AddRange(EngineHost.FindAll<FloatingLabel>().Where(l => l.gameObject.activeInHierarchy && Reported.Add(l)).Select(l => l.Text.text));

    /// <summary>Clicks a visible button of the open window, else an IMGUI button with that label.</summary>
    public static void Press(string label)
    {
        var button = EngineHost.FindAll<Button>().FirstOrDefault(b => b.name == label && b.gameObject.activeInHierarchy);
        if (button == null)
        {
            EngineHost.Click(label);
            return;
        }
        button.onClick.Invoke();
        EngineHost.Frame();
    }

    /// <summary>The open window with its visible texts, fills and buttons, and the labels that appeared.</summary>
    public static string Describe()
    {
        var lines = new List<string>();
        var ui = EngineHost.FindAll<UIManager>().FirstOrDefault();
        if (ui != null) lines.Add(ui.CurrentOpenedUI + ": " + string.Join(" | ", Visible(ui.GetUi(ui.CurrentOpenedUI).transform)));
        NoteLabels();
        if (Labels.Count > 0) lines.Add("labels: " + string.Join(", ", Labels));
        Labels.Clear();
        if (EngineHost.Gui.Count > 0) lines.Add(string.Join(" ", EngineHost.Gui));
        return string.Join(Environment.NewLine, lines);
    }

    static IEnumerable<string> Visible(Transform t)
    {
        if (!t.gameObject.activeSelf) yield break;
        if (t.gameObject.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text) yield return text.text;
        if (t.gameObject.GetComponent<Image>() is Image image)
            yield return image.sprite != null ? image.name + ": " + image.sprite.name : image.name + " " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        if (t.gameObject.GetComponent<Button>() != null) yield return "[" + t.name + "]";
        for (int i = 0; i < t.childCount; i++)
            foreach (var item in Visible(t.GetChild(i))) yield return item;
    }
}
