// Does the engine's part and no more: opens a scene, runs frames, hands typed lines to the speech recognizer,
// keys and microphone, and prints what the player would see and hear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

var said = new List<string>();
Engine.Output = said.Add;
Scenes.Register();
SceneManager.LoadScene(args.Length > 0 ? args[0] : "MenuScene");
Step(0.1f);
for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
{
    var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    Console.WriteLine("> " + line.Trim());
    float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
    try
    {
        switch (words[0].ToLowerInvariant())
        {
            case "wait": Step(Number(1)); continue;
            case "press": Engine.Press(Enum.Parse<KeyCode>(words[1], true)); break;
            case "axis": Engine.SetAxis(words[1], Number(2)); break;
            case "mic": Engine.microphoneLevel = Number(1); break;
            default: Engine.Hear(line); break;
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
    {
        Console.WriteLine("usage: wait SECONDS | press KEY | axis NAME VALUE | mic LEVEL | a phrase");
        continue;
    }
    Step(0.1f);
}

// Runs frames, then prints what was seen and heard in them, each line once with its count, and the status.
void Step(float seconds)
{
    Engine.Run(seconds);
    foreach (var group in said.GroupBy(s => s))
        Console.WriteLine(group.Count() > 1 ? $"  {group.Key} x{group.Count()}" : "  " + group.Key);
    said.Clear();
    var open = Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name);
    var status = $"[{string.Join(", ", open)}] time scale {Time.timeScale}";
    var player = GameObject.Find("Player");
    if (player != null)
    {
        var health = GameObject.Find("HealthUi").transform;
        var stage = Enumerable.Range(0, 3).Select(health.GetChild).FirstOrDefault(t => t.gameObject.activeSelf);
        status += $" | player {player.transform.position} | health stage {(stage == null ? "-" : stage.name)}"
            + $" | power {UnityEngine.Object.FindObjectOfType<Bar>().powerUpBar.value:0.00} | shield {(player.GetComponent<PlayerHealth>().shield ? "on" : "off")}"
            + $" | monsters {GameObject.FindGameObjectsWithTag("Monster").Length}";
    }
    Console.WriteLine(status);
}
