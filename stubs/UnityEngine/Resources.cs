// Stand-in for Unity's Resources and asset types (UnityEngine): text assets read from ResourcesFolder, blank art/sound placeholders, prefabs built from the component class named like the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_bytes = new byte[0];

        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }

        public override string ToString() { return text; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length;    // a blank placeholder lasts no time
    }

    public class Font : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        internal static void ClearCache() { s_prefabs.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        // A file under ResourcesFolder is a TextAsset, another path a prefab; art and sound (Sprite, AudioClip) a blank placeholder.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string leaf = Path.GetFileName(path);
            if (systemTypeInstance != typeof(Object))
                return Placeholder(systemTypeInstance, leaf);
            string file = FindFile(path);
            if (file != null)
                return new TextAsset { name = leaf, m_bytes = File.ReadAllBytes(file) };
            return Prefab(path, leaf);
        }

        // Art folders that are not shipped, by the names the game picks from them (GameManager: BG sprites "bg1".."bg7", "pvpbg1", "worldmapbg1".."6", "dungeonbg1".."3").
        static readonly Dictionary<string, string[]> s_artFolders = new Dictionary<string, string[]>
        {
            { "BG", new[] { "bg1", "bg2", "bg3", "bg4", "bg5", "bg6", "bg7", "pvpbg1", "worldmapbg1", "worldmapbg2", "worldmapbg3", "worldmapbg4", "worldmapbg5", "worldmapbg6", "dungeonbg1", "dungeonbg2", "dungeonbg3" } },
        };

        // One asset per file of the folder (sorted by name); for an art folder that is not shipped, one placeholder per known name.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            string dir = Path.Combine(UnityPlayer.ResourcesFolder, path);
            var names = new SortedSet<string>(StringComparer.Ordinal);
            if (Directory.Exists(dir))
            {
                foreach (string f in Directory.GetFiles(dir))
                    if (!f.EndsWith(".meta"))
                        names.Add(Path.GetFileNameWithoutExtension(f));
            }
            else if (s_artFolders.TryGetValue(path.Trim('/'), out string[] known))
            {
                names.UnionWith(known);
            }
            foreach (string n in names)
                list.Add((T)Load(path.TrimEnd('/') + "/" + n, typeof(T)));
            return list.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

        static string FindFile(string path)
        {
            string full = Path.Combine(UnityPlayer.ResourcesFolder, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                return null;
            string[] files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
                if (!f.EndsWith(".meta") && Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
                    return f;
            return null;
        }

        static Object Placeholder(Type t, string name)
        {
            var o = (Object)Activator.CreateInstance(t);
            o.name = name;
            return o;
        }

        // A template that is never part of a scene: a GameObject holding the component class named like the path's last part.
        static GameObject Prefab(string path, string leaf)
        {
            if (s_prefabs.TryGetValue(path, out GameObject prefab) && prefab)
                return prefab;
            prefab = new GameObject(leaf, false);
            prefab.m_asset = true;
            Type type = ComponentType(leaf);
            if (UnityPlayer.PrefabBuilders.TryGetValue(path, out Action<GameObject> build))
                build(prefab);
            else if (type != null)
                prefab.AddComponent(type);
            s_prefabs[path] = prefab;
            return prefab;
        }

        static Type ComponentType(string name)
        {
            if (s_types.TryGetValue(name, out Type found))
                return found;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == name && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(Component).IsAssignableFrom(t) && t != typeof(Transform))
                    {
                        found = t;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            s_types[name] = found;
            return found;
        }
    }
}
