// Stand-in for the Unity engine's Resources, written for this project. Resources.Load(path) reads
// "<ResourcesPath>/<path>.prefab", a text file with one line per object, root first:
//     <path relative to the root, "." for the root> [ComponentType ...] [Property=value ...]
// and returns an inactive template GameObject (Object.Instantiate clones it into the scene).
// A value with spaces is written in double quotes. Any other file "<path>.<ext>" (placeholder art)
// loads as a Texture. A path with no file returns null, as Unity does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static void ClearCache() { cache.Clear(); }

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out Object found)) return found;
            string basePath = Path.Combine(EngineHost.ResourcesPath, path.Replace('\\', '/'));
            Object loaded = null;
            if (File.Exists(basePath + ".prefab")) loaded = LoadPrefab(path, File.ReadAllLines(basePath + ".prefab"));
            else
            {
                string dir = Path.GetDirectoryName(basePath);
                if (Directory.Exists(dir) && Directory.GetFiles(dir, Path.GetFileName(basePath) + ".*").Length > 0)
                    loaded = new Texture { name = Path.GetFileName(path) };
            }
            if (loaded != null) cache[path] = loaded;
            return loaded;
        }
        /// <summary>
        /// This does nothing here. Unity frees assets that nothing references any more and returns
        /// an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        static GameObject LoadPrefab(string path, string[] lines)
        {
            GameObject root = null;
            foreach (string raw in lines)
            {
                List<string> tokens = Tokenize(raw);
                if (tokens.Count == 0 || tokens[0].StartsWith("#")) continue;
                GameObject go;
                if (tokens[0] == ".") go = root = new GameObject(Path.GetFileName(path), true);
                else
                {
                    int slash = tokens[0].LastIndexOf('/');
                    Transform parent = slash < 0 ? root.transform : root.transform.Find(tokens[0].Substring(0, slash));
                    if (parent == null) throw new FormatException(path + ": no parent for " + tokens[0]);
                    go = new GameObject(tokens[0].Substring(slash + 1), true);
                    go.transform.SetParentRaw(parent);
                }
                foreach (string t in tokens.Skip(1))
                {
                    int eq = t.IndexOf('=');
                    if (eq < 0) go.AddComponent(FindType(t));
                    else SetValue(go, t.Substring(0, eq), t.Substring(eq + 1));
                }
            }
            return root;
        }

        static List<string> Tokenize(string line)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                while (i < line.Length && char.IsWhiteSpace(line[i])) i++;
                if (i >= line.Length) break;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                bool quoted = false;
                for (; i < line.Length && (quoted || !char.IsWhiteSpace(line[i])); i++)
                {
                    if (line[i] == '"') quoted = !quoted;
                    else sb.Append(line[i]);
                }
                tokens.Add(sb.ToString());
            }
            return tokens;
        }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            HashSet<string> seen = new HashSet<string>();
            Queue<Assembly> queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0)
            {
                Assembly a = queue.Dequeue();
                if (!seen.Add(a.FullName)) continue;
                t = a.GetType(name);
                if (t == null && !a.IsDynamic)
                    try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)); }
                    catch (ReflectionTypeLoadException) { }
                if (t != null && typeof(Component).IsAssignableFrom(t)) { types[name] = t; return t; }
                foreach (AssemblyName r in a.GetReferencedAssemblies())
                    if (!seen.Contains(r.FullName)) try { queue.Enqueue(Assembly.Load(r)); } catch (IOException) { }
            }
            throw new TypeLoadException("No component type " + name);
        }

        /// <summary>Sets a starting value on the first component of the object that has that property or field.</summary>
        static void SetValue(GameObject go, string member, string text)
        {
            // Only public properties and fields can be set from a prefab line here. Unity prefabs
            // also set private fields marked SerializeField.
            foreach (Component c in go.components)
            {
                PropertyInfo p = c.GetType().GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.CanWrite) { p.SetValue(c, Convert(text, p.PropertyType)); return; }
                FieldInfo f = c.GetType().GetField(member, BindingFlags.Instance | BindingFlags.Public);
                if (f != null) { f.SetValue(c, Convert(text, f.FieldType)); return; }
            }
            if (member == "active") { go.SetActive(bool.Parse(text)); return; }
            throw new MissingMemberException(go.name + " has no member " + member);
        }

        static object Convert(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                float[] v = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                Vector3 vec = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
                return type == typeof(Vector2) ? (object)(Vector2)vec : vec;
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
