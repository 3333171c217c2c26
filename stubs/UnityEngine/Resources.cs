// Stand-in for UnityEngine.Resources: loads from AppContext.BaseDirectory/Resources (src/Resources copied
// to the output). A TextAsset is any file path.*; a ScriptableObject is path.json (its serialized fields);
// a GameObject is a prefab path.json (see Engine.BuildPrefab); other assets (Texture, AudioClip, ...) are
// plain named stand-ins when a file path.* exists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static void ClearCache() { s_Cache.Clear(); }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + "|" + path;
            if (s_Cache.TryGetValue(key, out Object cached) && cached != null) return cached;
            Object asset = LoadFile(path, systemTypeInstance);
            if (asset != null) s_Cache[key] = asset;
            return asset;
        }

        static Object LoadFile(string path, Type t)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            string file = null;
            foreach (string f in Directory.GetFiles(dir, name + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == name) { file = f; break; }
            if (file == null) return null;
            bool json = file.EndsWith(".json", StringComparison.OrdinalIgnoreCase);
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

            Object asset;
            if (t == typeof(GameObject))
            {
                if (!json) return null;
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
                    asset = Engine.BuildPrefab(doc.RootElement, name);
                return asset;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                if (!json) return null;
                var so = (ScriptableObject)Engine.CreateInstanceRaw(t);
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
                    Engine.SetFields(so, doc.RootElement, null);
                so.name = name;
                Engine.CallMessage(so, "Awake");
                Engine.CallMessage(so, "OnEnable");
                return so;
            }
            if (t == typeof(TextAsset)) asset = new TextAsset(File.ReadAllBytes(file));
            else if (t.IsAbstract) return null;
            else asset = Engine.CreateInstanceRaw(t);
            asset.name = name;
            return asset;
        }

        /// <summary>Nothing to free here.</summary>
        public static void UnloadUnusedAssets() { }
    }
}
