// The Unity player's part: starts the game server stand-in, boots the Start scene and runs the commands read from
// standard input (or from the file named as the first argument), one a line. See README.md for the commands.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Index into UnityPlayer.Errors of the first error not yet printed; it persists across
    /// commands so each recorded error is printed once.
    /// </summary>
    static int errorsShown;

    public static int Main(string[] args)
    {
        // With a file argument, commands are read from that file instead of standard input.
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        GameServer.Server server = null;
        // A server is started only when GAME_SERVER_URL is unset, and its URL is stored in that
        // variable; otherwise server stays null and the null-conditional Stop at the end does
        // nothing.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
        {
            server = GameServer.Server.Start(Path.Combine(UnityPlayer.DataFolder, "server"));
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        }
        // Scenes must be registered before LoadScene can build "Start".
        Scenes.Register();
        UnityPlayer.LoadScene("Start");
        Console.WriteLine("scene: " + UnityPlayer.ActiveSceneName);
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            // Lines are trimmed first, so blank lines and indented "#" lines are skipped without
            // being echoed.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            // A failing command does not end the loop; its message is printed, taking the inner
            // exception when there is one (as when a reflected call throws), and the next line is
            // read.
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
            // Errors that the player recorded while the command ran are printed after the
            // command's own output.
            PrintErrors();
            if (UnityPlayer.QuitRequested) { Console.WriteLine("the game quit"); break; }
        }
        UnityPlayer.Quit();
        server?.Stop();
        return 0;
    }

    static void PrintErrors()
    {
        for (; errorsShown < UnityPlayer.Errors.Count; errorsShown++)
        {
            Exception e = UnityPlayer.Errors[errorsShown];
            // The location shown is the first trimmed stack-trace line containing "/src/", or
            // nothing if the exception has no trace or no such line.
            string at = e.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Contains("/src/")) ?? "";
            Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message + " " + at);
        }
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // rest is the line from the third word on, with its spacing kept. For "input A.b  hi
        // there", the search starts at 5+3+1=9, finds "hi" at 11, and rest is "hi  there"; it is
        // empty with fewer than three words.
        string rest = words.Length > 2 ? line.Substring(line.IndexOf(words[2], words[0].Length + words[1].Length + 1)) : "";
        switch (words[0])
        {
            case "frames": UnityPlayer.RunFrames(int.Parse(words[1])); break;
            case "seconds": UnityPlayer.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            // One frame is run after the press so the game sees the key.
            case "key": UnityPlayer.PressKey(Enum.Parse<KeyCode>(words[1])); UnityPlayer.RunFrames(1); break;
            case "click": Click(words[1], words.Skip(2).ToArray()); break;
            case "input": Input(words[1], rest); break;
            case "show": Show(words[1]); break;
            case "scene": Console.WriteLine("scene: " + UnityPlayer.ActiveSceneName); break;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
    }

    // "Type#2.Member" -> the second active component of that class, and the member's name
    static Component Find(string target, out string member)
    {
        int dot = target.IndexOf('.');
        member = dot < 0 ? null : target.Substring(dot + 1);
        string type = dot < 0 ? target : target.Substring(0, dot);
        int index = 1;
        int hash = type.IndexOf('#');
        // For "HeroItem#2.OnClick" this gives type "HeroItem", index 2 and member "OnClick";
        // without '#' the first active one is used, and without '.' member is null.
        if (hash >= 0) { index = int.Parse(type.Substring(hash + 1)); type = type.Substring(0, hash); }
        Component c = UnityPlayer.FindActive(type, index);
        if (c == null) throw new Exception("no active " + type + (index > 1 ? " #" + index : ""));
        return c;
    }

    static void Click(string target, string[] args)
    {
        Component c = Find(target, out string name);
        MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
        if (m == null) throw new Exception(c.GetType().Name + " has no " + name + " taking " + args.Length + " argument(s)");
        object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        object result = m.Invoke(c, values);
        // A method returning an IEnumerator is run as a coroutine on the clicked component, which
        // must be a MonoBehaviour for the cast to succeed.
        if (result is IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
        UnityPlayer.RunFrames(1);
    }

    static object Convert(string text, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, text);
        if (type == typeof(string)) return text;
        if (type == typeof(GameObject)) return GameObject.Find(text); // the tapped object, by its path (NGUI hands it to the handler)
        // Invariant culture makes "0.5" parse the same whatever the machine's locale.
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static void Input(string target, string text)
    {
        Component c = Find(target, out string name);
        FieldInfo f = c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        object widget = f?.GetValue(c);
        // A missing field gives a null widget, which falls through to the exception below.
        if (widget is UIProgressBar slider) slider.value = float.Parse(text, CultureInfo.InvariantCulture); // a slider dragged to that value
        else if (widget is UIInput field) field.value = text;
        else throw new Exception(c.GetType().Name + " has no UIInput " + name);
        UnityPlayer.RunFrames(1);
    }

    static void Show(string target)
    {
        Component c = Find(target, out _);
        Console.WriteLine(c.GetType().Name + ":");
        ShowFields(c, "", 0);
    }

    // the component's labels, buttons and sprites, and those of the game's own components it holds (one level down)
    static void ShowFields(Component c, string prefix, int depth)
    {
        // Walking up to MonoBehaviour with DeclaredOnly lists each class's own fields once,
        // including private fields of base classes.
        for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                object v = f.GetValue(c);
                if (v is Array array)
                {
                    // Array elements are shown one by one, named like "tabLabel[2]".
                    for (int i = 0; i < array.Length; i++) ShowValue(prefix + f.Name + "[" + i + "]", array.GetValue(i), depth);
                }
                else ShowValue(prefix + f.Name, v, depth);
            }
        }
    }

    static void ShowValue(string name, object v, int depth)
    {
        switch (v)
        {
            // Most widgets are printed only while active in the hierarchy; a tk2dTextMesh is
            // printed regardless.
            case UILabel label: if (label.gameObject.activeInHierarchy) Console.WriteLine("  " + name + ": " + label.text); break;
            case UnityEngine.UI.Text text: if (text.gameObject.activeInHierarchy) Console.WriteLine("  " + name + ": " + text.text); break;
            case tk2dTextMesh mesh: Console.WriteLine("  " + name + ": " + mesh.text); break;
            case UIProgressBar bar: if (bar.gameObject.activeInHierarchy) Console.WriteLine("  " + name + ": " + bar.value.ToString("0.00", CultureInfo.InvariantCulture)); break;
            case UIButton button: if (button.gameObject.activeInHierarchy) Console.WriteLine("  " + name + ": " + (button.isEnabled ? "enabled" : "disabled")); break;
            case UIToggle toggle: if (toggle.gameObject.activeInHierarchy) Console.WriteLine("  " + name + ": " + (toggle.value ? "on" : "off")); break;
            case UISprite sprite:
                if (sprite.gameObject.activeInHierarchy)
                    Console.WriteLine("  " + name + ": " + sprite.spriteName + (sprite.fillAmount < 1f ? " fill " + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : ""));
                break;
            // A live, active component from the game's own assembly is expanded one level with its
            // field name as prefix; depth 1 stops further nesting, and values matching no case
            // print nothing.
            case MonoBehaviour game when depth == 0 && game && game.gameObject.activeInHierarchy && game.GetType().Assembly == typeof(GameManager).Assembly:
                ShowFields(game, name + ".", 1);
                break;
        }
    }
}
