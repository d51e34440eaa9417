// The start: builds the game's scene, runs frames and reads commands from standard input:
//   press X Y | move X Y | release     (screen pixels)
//   wait SECONDS | land NAME | look NAME
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // The prefs file comes from ZALMERA_PREFS when that is set; otherwise it is a fixed file
        // name in the system temp folder.
        PlayerPrefs.FilePath = Environment.GetEnvironmentVariable("ZALMERA_PREFS") ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "zalmera-example-prefs.txt");
        SceneManager.Register("Game", GameScene.Build);
        SceneManager.Load(0);
        // Half a second of frames runs before the first command is read.
        Engine.Run(0.5f);

        string line;
        // Input is read until it ends. Blank lines and lines starting with # are skipped without
        // being echoed.
        while ((line = Console.ReadLine()) != null)
        {
            var p = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0 || p[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            switch (p[0])
            {
                // The press and move commands do the same thing: put the pointer at X Y with the
                // button held, then step one frame. The release command keeps the last position
                // with the button up.
                case "press": Input.SetMouse(new Vector2(F(p[1]), F(p[2])), true); Engine.Step(); break;
                case "move": Input.SetMouse(new Vector2(F(p[1]), F(p[2])), true); Engine.Step(); break;
                case "release": Input.SetMouse(Input.mousePosition, false); Engine.Step(); break;
                case "wait": Engine.Run(F(p[1])); break;
                // A name may contain spaces, since Rest joins every word after the command.
                case "land": { var go = GameObject.Find(Rest(p)); if (go == null) Console.WriteLine("no " + p[1]); else Physics2D.Land(go); Engine.Step(); break; }
                case "look": Look(Rest(p)); break;
                default: Console.WriteLine("unknown command " + p[0]); break;
            }
        }
        Application.Quit();
    }

    static string Rest(string[] p) => string.Join(" ", p.Skip(1));

    /// <summary>
    /// Parsing uses the invariant culture, so 1.5 reads the same in any locale. A missing or
    /// malformed number throws, which ends the program.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Look(string name)
    {
        // When Find gives null, this scans all Transforms for an exact name match.
        var go = GameObject.Find(name) ?? UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
        if (go == null) { Console.WriteLine("look " + name + ": not found"); return; }
        var t = go.transform;
        var s = "look " + name + ": active=" + go.activeInHierarchy + " world=" + t.position;
        var cam = Camera.main;
        // A screen position is added only for objects that are not UI, converted through the main
        // camera.
        if (cam != null && !(t is RectTransform)) s += " screen=" + (Vector2)cam.WorldToScreenPoint(t.position);
        s += " parent=" + (t.parent != null ? t.parent.name : "none");
        var sr = go.GetComponent<SpriteRenderer>();
        if (sr != null) s += " sprite=" + (sr.sprite != null ? sr.sprite.name : "none") + " sorting=" + sr.sortingLayerName + "/" + sr.sortingOrder;
        var img = go.GetComponent<Image>();
        if (img != null) s += " image=" + img.enabled + (img.sprite != null ? "/" + img.sprite.name : "");
        var txt = go.GetComponent<Text>();
        if (txt != null) s += " text=\"" + txt.text + "\"";
        var rb = go.GetComponent<Rigidbody2D>();
        if (rb != null) s += " kinematic=" + rb.isKinematic;
        Console.WriteLine(s);
    }
}
