// Stand-in for the Unity engine's Resources and TextAsset (not the real engine): text views (.prefab) and text files (.txt) under <output>/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // A view → a template GameObject (not in the scene, gets no messages); a .txt → a TextAsset; null when missing.
        public static Object Load(string path)
        {
            if (!loaded.TryGetValue(path, out Object result))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                if (File.Exists(file + ".prefab"))
                {
                    result = LoadView(path, File.ReadAllLines(file + ".prefab"));
                }
                else if (File.Exists(file + ".txt"))
                {
                    result = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
                }
                loaded[path] = result;
            }
            return result;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        // Lines "<path under the root> <ComponentType>..."; "." is the root; a segment ending in "!" starts inactive;
        // a type may carry field values: TweenAlpha{from=1,to=0}.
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
                    // "Type{field=value,...}" sets the component's fields as a prefab's inspector does.
                    string[] type = parts[i].TrimEnd('}').Split('{');
                    Component component = target.AddComponent(FindType(type[0]));
                    foreach (string setting in type.Length > 1 ? type[1].Split(',') : new string[0])
                    {
                        string[] pair = setting.Split('=');
                        FieldInfo field = component.GetType().GetField(pair[0]);
                        field.SetValue(component, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, pair[1])
                            : Convert.ChangeType(pair[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
            return root;
        }

        // A component type of that name from the loaded assemblies.
        static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out Type found))
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = found ?? Array.Find(assembly.GetTypes(), t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                }
                types[name] = found;
            }
            return found;
        }
    }
}
