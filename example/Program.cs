// The start: does the engine's part for the game's scenes from commands on standard input (see README).
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

const float frame = 1 / 60f;
Scenes.Register();
// LoadScene only queues the scene, given as the first argument or Menu by default; the Frame call
// below loads it and runs Awake and Start.
SceneManager.LoadScene(args.Length > 0 ? args[0] : "Menu");
Engine.Frame(frame);
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    try
    {
        switch (words[0])
        {
            case "load": SceneManager.LoadScene(words[1]); break;
            case "wait":
                // Starting at 1 leaves the last frame to the one after the switch, so about
                // seconds × 60 frames pass in all.
                for (int i = 1; i < float.Parse(words[1], CultureInfo.InvariantCulture) / frame; i++) Engine.Frame(frame);
                break;
            case "click": Engine.Click(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)); break;
            // Words after the method are rejoined with single spaces into one argument; with none,
            // null asks for a method without parameters.
            case "press": Engine.Press(words[1], words[2], words.Length > 3 ? string.Join(' ', words.Skip(3)) : null); break;
            case "hover": Engine.Pointer(words[1], true); break;
            case "leave": Engine.Pointer(words[1], false); break;
            // These only set input state, which the next Frame clears after Update, so it lasts
            // one frame.
            case "mouse": Engine.Hold(int.Parse(words[1])); break;
            case "touch": Engine.Touch(int.Parse(words[1])); break;
            case "show":
                Console.WriteLine("Scene " + SceneManager.GetActiveScene().name);
                Show(null, "  ");
                break;
            default: Console.WriteLine("Unknown command: " + line); break;
        }
    }
    catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
    {
        // A missing word or a bad number skips the command, and continue skips its frame too.
        Console.WriteLine("Cannot read: " + line);
        continue;
    }
    Engine.Frame(frame);
}

// Every active object under its parent: name, position, sprite, text and particles.
static void Show(Transform parent, string indent)
{
    // Starts from null, the root objects; an inactive parent hides its whole subtree, because
    // Active drops its children.
    foreach (var g in Engine.Active.Where(g => g.transform.parent == parent))
    {
        // A SpriteRenderer's sprite is preferred over an Image's; the positions printed below are
        // world positions.
        var sprite = g.GetComponent<SpriteRenderer>()?.sprite ?? g.GetComponent<Image>()?.sprite;
        var text = g.GetComponent<Text>()?.text ?? g.GetComponent<TMP_Text>()?.text;
        var particles = g.GetComponent<ParticleSystem>();
        var line = indent + g.name + " " + g.transform.position + (sprite ? " sprite " + sprite.name : "") + (text != null ? $" \"{text}\"" : "");
        if (particles)
        {
            var all = new ParticleSystem.Particle[particles.particleCount];
            particles.GetParticles(all);
            line += " particles " + string.Join(" ", all.Select(p => p.position));
        }
        Console.WriteLine(line);
        Show(g.transform, indent + "  ");
    }
}
