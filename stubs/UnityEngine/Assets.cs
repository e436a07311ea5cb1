// Stand-in of the Unity engine: asset types, Resources with its JSON prefab format, and the plain
// text stand-in for asset bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    /// <summary>A texture asset (no pixels are kept).</summary>
    public class Texture : Object
    {
    }

    /// <summary>A mesh asset (no geometry is kept).</summary>
    public class Mesh : Object
    {
    }

    /// <summary>An audio clip asset (no samples are kept).</summary>
    public class AudioClip : Object
    {
    }

    /// <summary>An animation clip asset (no curves are kept).</summary>
    public class AnimationClip : Object
    {
    }

    /// <summary>A shader, shared per name.</summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name gives a shader here, made on first request and shared after, whereas Unity's
        /// Shader.Find returns null for a shader it does not know.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!s_shaders.TryGetValue(name, out Shader shader))
            {
                s_shaders[name] = shader = new Shader { name = name };
            }
            return shader;
        }
    }

    /// <summary>A shader plus named texture slots.</summary>
    public class Material : Object
    {
        private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public Material(Shader shader) => this.shader = shader;

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public void SetTexture(string propertyName, Texture texture) => m_textures[propertyName] = texture;

        public Texture GetTexture(string propertyName) => m_textures.TryGetValue(propertyName, out Texture texture) ? texture : null;

        internal override Object CloneCore()
        {
            Material copy = (Material)base.CloneCore();
            copy.m_textures = new Dictionary<string, Texture>(m_textures);
            return copy;
        }
    }

    /// <summary>A text file asset.</summary>
    public class TextAsset : Object
    {
        internal byte[] m_bytes = new byte[0];

        public string text => WWW.DecodeUtf8(m_bytes);

        public byte[] bytes => m_bytes;
    }

    /// <summary>
    /// Loads assets from RootPath: JSON prefabs (.prefab) and text files (.json, .txt), cached per file.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        private static bool s_scannedBaseDirectory;
        private static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        public static string RootPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>Null when no file matches or the asset is not of the requested type.</summary>
        public static Object Load(string path, Type type)
        {
            // Only these three extensions are tried, so other text assets such as .bytes, .xml or
            // .csv files, and images or audio, are never found, unlike Unity's Resources.
            foreach (string extension in new[] { ".prefab", ".json", ".txt" })
            {
                string file = Path.GetFullPath(Path.Combine(RootPath, path + extension));
                if (!(s_cache.TryGetValue(file, out Object asset) && asset) && File.Exists(file))
                {
                    try
                    {
                        s_cache[file] = asset = extension == ".prefab" ? LoadPrefab(file) : LoadText(file);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Resources.Load failed on " + file + ": " + e.Message);
                        return null;
                    }
                }
                if (asset)
                {
                    // The first matching file decides the result, so a prefab of the wrong type
                    // gives null even when a .json or .txt with the same path exists, whereas
                    // Unity's type filter would return the asset of the requested type.
                    return type.IsInstanceOfType(asset) ? asset : null;
                }
            }
            return null;
        }

        private static TextAsset LoadText(string file)
        {
            TextAsset asset = new TextAsset { name = Path.GetFileNameWithoutExtension(file), m_bytes = File.ReadAllBytes(file) };
            asset.m_memorySize = asset.m_bytes.Length;
            return asset;
        }

        private static GameObject LoadPrefab(string file)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                List<(Component, JsonElement)> pending = new List<(Component, JsonElement)>();
                GameObject root = Build(doc.RootElement, Path.GetFileNameWithoutExtension(file), null, pending);
                foreach ((Component component, JsonElement fields) in pending)
                {
                    foreach (JsonProperty p in fields.EnumerateObject())
                    {
                        SetField(component, p.Name, p.Value, root);
                    }
                }
                return root;
            }
        }

        private static GameObject Build(JsonElement e, string defaultName, Transform parent, List<(Component, JsonElement)> pending)
        {
            GameObject go = new GameObject(Text(e, "name") ?? defaultName, false);
            go.transform.SetParentCore(parent);
            go.SetActive(!e.TryGetProperty("active", out JsonElement active) || active.ValueKind != JsonValueKind.False);
            go.layer = e.TryGetProperty("layer", out JsonElement layer) ? layer.GetInt32() : 0;
            go.transform.localPosition = e.TryGetProperty("pos", out JsonElement pos) ? ReadVector(pos) : Vector3.zero;
            go.transform.localScale = e.TryGetProperty("scale", out JsonElement scale) ? ReadVector(scale) : Vector3.one;
            foreach (JsonElement c in Items(e, "components"))
            {
                Type type = FindComponentType(Text(c, "type"));
                Component component = type == null ? null : go.AddComponentCore(type, false);
                if (component == null)
                {
                    Debug.LogError("Prefab component type not usable: " + Text(c, "type"));
                }
                else if (c.TryGetProperty("fields", out JsonElement fields))
                {
                    pending.Add((component, fields));
                }
            }
            foreach (JsonElement child in Items(e, "children"))
            {
                Build(child, "GameObject", go.transform, pending);
            }
            return go;
        }

        private static IEnumerable<JsonElement> Items(JsonElement e, string key) =>
            e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.Array ? v.EnumerateArray() : Enumerable.Empty<JsonElement>();

        private static string Text(JsonElement e, string key) =>
            e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        private static Vector3 ReadVector(JsonElement e)
        {
            float[] v = e.Deserialize<float[]>();
            return new Vector3(v.ElementAtOrDefault(0), v.ElementAtOrDefault(1), v.ElementAtOrDefault(2));
        }

        private static void SetField(Component component, string fieldName, JsonElement value, GameObject root)
        {
            FieldInfo field = null;
            for (Type t = component.GetType(); field == null && t != null; t = t.BaseType)
            {
                field = t.GetField(fieldName, GameObject.AnyMember);
            }
            if (field == null)
            {
                Debug.LogWarning("Prefab field " + fieldName + " not found on " + component.GetType().Name);
                return;
            }
            Type ft = field.FieldType;
            Type element = ft.IsArray ? ft.GetElementType() : null;
            if (typeof(Object).IsAssignableFrom(ft))
            {
                field.SetValue(component, Reference(value, ft, root));
            }
            else if (element != null && typeof(Object).IsAssignableFrom(element) && value.ValueKind == JsonValueKind.Array)
            {
                Object[] refs = value.EnumerateArray().Select(item => Reference(item, element, root)).ToArray();
                Array items = Array.CreateInstance(element, refs.Length);
                Array.Copy(refs, items, refs.Length);
                field.SetValue(component, items);
            }
            else
            {
                field.SetValue(component, value.Deserialize(ft, s_json));
            }
        }

        /// <summary>
        /// A path relative to the prefab root, resolved to the GameObject or its component of the
        /// wanted type; for a Material, a shader name and named blank textures.
        /// </summary>
        private static Object Reference(JsonElement value, Type type, GameObject root)
        {
            if (typeof(Material).IsAssignableFrom(type) && value.ValueKind == JsonValueKind.Object)
            {
                Material material = new Material(Shader.Find(Text(value, "shader") ?? ""));
                if (value.TryGetProperty("textures", out JsonElement textures))
                {
                    foreach (JsonProperty p in textures.EnumerateObject())
                    {
                        material.SetTexture(p.Name, new Texture { name = p.Value.GetString() });
                    }
                }
                return material;
            }
            if (value.ValueKind != JsonValueKind.String)
            {
                return null;
            }
            string path = value.GetString();
            Transform target = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (target == null)
            {
                Debug.LogWarning("Prefab path not found: " + path + " under " + root.name);
                return null;
            }
            return type.IsAssignableFrom(typeof(GameObject)) ? target.gameObject : target.GetComponent(type);
        }

        /// <summary>
        /// A Component type by simple or full name over the loaded assemblies; on the first miss the
        /// application's own assemblies are loaded too.
        /// </summary>
        private static Type FindComponentType(string typeName)
        {
            Type found = null;
            if (typeName == null || s_types.TryGetValue(typeName, out found))
            {
                return found;
            }
            found = SearchLoaded(typeName);
            if (found == null && !s_scannedBaseDirectory)
            {
                s_scannedBaseDirectory = true;
                HashSet<string> loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetName().Name));
                foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    string assemblyName = Path.GetFileNameWithoutExtension(file);
                    if (!assemblyName.StartsWith("System") && !assemblyName.StartsWith("Microsoft") && loaded.Add(assemblyName))
                    {
                        try
                        {
                            Assembly.Load(AssemblyName.GetAssemblyName(file));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                found = SearchLoaded(typeName);
            }
            if (found != null)
            {
                s_types[typeName] = found;
            }
            return found;
        }

        private static Type SearchLoaded(string typeName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                Type match = types.FirstOrDefault(t => t != null && (t.FullName == typeName || t.Name == typeName) && typeof(Component).IsAssignableFrom(t));
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A stand-in bundle: a text file whose first line names the type of its one main asset, which
    /// is named after the file.
    /// </summary>
    public class AssetBundle : Object
    {
        private static readonly Type[] s_assetTypes = { typeof(Texture), typeof(GameObject), typeof(AudioClip), typeof(Mesh), typeof(AnimationClip), typeof(Object) };

        private Type m_assetType;
        private Object m_mainAsset;

        /// <summary>Null when the bytes are not a stand-in bundle.</summary>
        internal static AssetBundle FromBytes(byte[] bytes, string assetName)
        {
            string firstLine = WWW.DecodeUtf8(bytes).Split('\n')[0].Trim();
            Type type = s_assetTypes.FirstOrDefault(t => t.Name == firstLine);
            return type == null ? null : new AssetBundle { name = assetName, m_assetType = type, m_memorySize = bytes.Length };
        }

        public Object mainAsset
        {
            get
            {
                if (ReferenceEquals(m_mainAsset, null))
                {
                    // A blank instance with only a name and memory size, while Unity would read
                    // the asset's content from the bundle.
                    m_mainAsset = m_assetType == typeof(GameObject) ? new GameObject(name, false) : (Object)Activator.CreateInstance(m_assetType);
                    m_mainAsset.name = name;
                    m_mainAsset.m_memorySize = m_memorySize;
                }
                return m_mainAsset;
            }
        }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            Object asset = mainAsset;
            // Only the main asset can be found here, whereas a Unity bundle may hold many named
            // assets and LoadAsync returns whichever matches the name and type.
            return new AssetBundleRequest(name == asset.name && type.IsAssignableFrom(asset.GetType()) ? asset : null);
        }

        /// <summary>Releases the bundle; with true the loaded main asset is destroyed as well.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                Destroy(m_mainAsset);
            }
            m_destroyed = true;
        }
    }

    /// <summary>Result of AssetBundle.LoadAsync; done at once.</summary>
    public class AssetBundleRequest
    {
        internal AssetBundleRequest(Object asset) => this.asset = asset;

        public Object asset { get; }

        public bool isDone => true;

        public float progress => 1f;
    }
}
