// Starts the game as the host does, on a server stand-in and data folder of the test's own, and runs host commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class TestGame
{
    public static GameServer.Server Server;
    public static string Folder;

    // a new world: an empty server and data folder
    public static void NewWorld(string serverVersion = null)
    {
        Server?.Stop();
        // Each world gets a fresh, uniquely named temp folder, so no two worlds share saved data.
        Folder = Path.Combine(Path.GetTempPath(), "idlehero-test-" + Guid.NewGuid().ToString("N"));
        UnityPlayer.DataFolder = Folder;
        StartServer(serverVersion);
    }

    public static void StartServer(string serverVersion = null)
    {
        // The server is restarted over the same folder, so files written there meanwhile are read
        // by the new server.
        Server?.Stop();
        Server = GameServer.Server.Start(Path.Combine(Folder, "server"));
        if (serverVersion != null) Server.Version = serverVersion;
        // The server's address is handed over through this variable; Launch reads it into
        // DataManager.URL.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
    }

    // the app starts anew, as a new process would: no objects, the game's statics at their first values, the Start scene
    public static void Launch()
    {
        UnityPlayer.Reset();
        // Statics are reset to their first values, then every Singleton's private instance is
        // cleared, so the next access builds a new manager.
        foreach (var first in FirstStatics()) first.Key.SetValue(null, first.Value());
        foreach (Type t in typeof(GameManager).Assembly.GetTypes().Where(t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.Name.StartsWith("Singleton")))
            t.BaseType.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        DataManager.URL = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        Scenes.Register();
        UnityPlayer.LoadScene("Start");
    }

    static Dictionary<FieldInfo, Func<object>> firstStatics;

    // the game's static fields as a new process has them: read once before the game runs, then made anew on each launch
    static Dictionary<FieldInfo, Func<object>> FirstStatics()
    {
        // This is read once and cached. It must first be called before the game has run, or the
        // "first values" would be those of a played game; Launch calls it before loading any
        // scene.
        if (firstStatics != null) return firstStatics;
        firstStatics = new Dictionary<FieldInfo, Func<object>>();
        // Open generic types are skipped, since their static fields cannot be read without type
        // arguments.
        foreach (Type t in typeof(GameManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
            {
                object value = f.GetValue(null);
                // Arrays are cloned and collections replaced by new empty ones of the same type,
                // so no launch sees another's contents. Any other value is kept as it was read.
                if (value is Array array) firstStatics[f] = () => array.Clone();
                else if (value is System.Collections.ICollection) firstStatics[f] = () => Activator.CreateInstance(value.GetType());
                else firstStatics[f] = () => value;
            }
        return firstStatics;
    }

    // launch, tap start and run until the Game scene has its player
    public static void StartGame()
    {
        Launch();
        // This waits up to 30 seconds for the touch prompt, which only shows once loading is done.
        RunUntil(() => UnityPlayer.FindActive<StartManager>()?.touch.gameObject.activeSelf == true, 30);
        Run("click StartManager.OnClick_Start");
        RunUntil(() => GameManager.inited, 60);
    }

    // a new player's prologue: each line is tapped twice (the first ends its typing), until the stages begin
    public static void PlayPrologue()
    {
        // Up to 20 rounds. The first tap ends a line's typing and the second moves on.
        for (int i = 0; i < 20 && !Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue(); i++)
            Run("seconds 5\nclick Prologue.OnClick_Dialog\nclick Prologue.OnClick_Dialog");
        RunUntil(() => Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue(), 60);
    }

    public static void RunUntil(Func<bool> done, float seconds)
    {
        // Time advances one fixed step per frame and the condition is checked after each frame.
        // The timeout lists the game's logged errors.
        for (float t = 0; t < seconds && !done(); t += UnityPlayer.FixedStep) UnityPlayer.RunFrames(1);
        if (!done()) throw new TimeoutException("not done after " + seconds + " s; errors: " + string.Join(" | ", UnityPlayer.Errors.Select(e => e.Message)));
    }

    // host commands, one a line; returns what they print
    public static string Run(string commands)
    {
        // Console output is captured while the commands run and restored even when a command
        // throws.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            // Lines are trimmed and blank ones skipped.
            foreach (string line in commands.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0)) Program.Run(line);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
