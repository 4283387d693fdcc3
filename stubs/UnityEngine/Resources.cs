// Stand-in for the Unity engine's Resources and TextAsset (not the real engine): text views (.prefab) and text files (.txt) under <output>/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
        {
        }

        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
            text = new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
        }

        public string text { get; private set; }
        public byte[] bytes { get; private set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        // A view → a template GameObject (not in the scene, gets no messages); a .txt → a TextAsset; null when missing.
        public static Object Load(string path)
        {
            if (!loaded.TryGetValue(path, out Object result))
            {
                string file = Path.Combine(Root, path);
                if (File.Exists(file + ".prefab"))
                {
                    result = LoadView(path, File.ReadAllLines(file + ".prefab"));
                }
                else if (File.Exists(file + ".txt"))
                {
                    result = new TextAsset(File.ReadAllBytes(file + ".txt")) { name = Path.GetFileName(path) };
                }
                loaded[path] = result;
            }
            return result;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        // Lines "<path under the root> <ComponentType>..."; "." is the root; a segment ending in "!" starts inactive.
        static GameObject LoadView(string path, string[] lines)
        {
            var root = new GameObject(Path.GetFileName(path), false);
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                GameObject target = root;
                if (parts[0] != ".")
                {
                    foreach (string segment in parts[0].Split('/'))
                    {
                        string name = segment.TrimEnd('!');
                        Transform child = target.transform.Find(name);
                        if (child == null)
                        {
                            child = new GameObject(name, false).transform;
                            child.parent = target.transform;
                        }
                        if (segment.EndsWith("!"))
                        {
                            child.gameObject.mActiveSelf = false;
                        }
                        target = child.gameObject;
                    }
                }
                for (int i = 1; i < parts.Length; i++)
                {
                    Type type = FindType(parts[i]);
                    if (type == null)
                    {
                        Debug.LogError("Resources.Load(" + path + "): unknown component type " + parts[i]);
                    }
                    else
                    {
                        target.AddComponent(type);
                    }
                }
            }
            return root;
        }

        static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out Type found))
            {
                found = Scan(name);
                if (found == null)
                {
                    LoadReferences();
                    found = Scan(name);
                }
            }
            return found;
        }

        // Assemblies load lazily: a view may name a component type from one not loaded yet.
        static void LoadReferences()
        {
            var seen = new HashSet<string>();
            for (int count = -1; count != seen.Count;)
            {
                count = seen.Count;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                    {
                        if (seen.Add(reference.FullName))
                        {
                            try
                            {
                                Assembly.Load(reference);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

        static Type Scan(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try
                {
                    all = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    all = e.Types;
                }
                Type found = Array.Find(all, t => t != null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
                if (found != null)
                {
                    types[name] = found;
                    return found;
                }
            }
            return null;
        }
    }
}
