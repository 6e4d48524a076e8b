// Stand-in for UnityEngine.Resources and UnityEngine.TextAsset: loads prefabs (<path>.prefab.json) and text assets from the Resources folder next to the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(string name, byte[] bytes) { m_Name = name; m_Bytes = bytes; }

		public string text => Encoding.UTF8.GetString(m_Bytes);
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.Ordinal);
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		/// <summary>
		/// Only these four extensions are read as text assets, while Unity also accepts others such
		/// as .csv and .yaml.
		/// </summary>
		static readonly string[] TextExtensions = { ".txt", ".json", ".xml", ".bytes" };

		/// <summary>The Resources folder: &lt;program folder&gt;/Resources (src/Resources copied by the build).</summary>
		internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static void ClearCache() { s_Cache.Clear(); }

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = LoadAsset(path, systemTypeInstance);
			if (asset is GameObject go && systemTypeInstance != typeof(GameObject) && systemTypeInstance != typeof(Object))
				return go.GetComponent(systemTypeInstance);
			if (asset != null && !systemTypeInstance.IsInstanceOfType(asset)) return null;
			return asset;
		}

		static Object LoadAsset(string path, Type type)
		{
			string file = Path.Combine(Root, path.Replace('\\', '/'));
			string prefabFile = file + ".prefab.json";
			bool wantsPrefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);

			if (wantsPrefab && File.Exists(prefabFile))
			{
				if (s_Cache.TryGetValue("prefab:" + path, out Object cached) && cached) return cached;
				return BuildPrefab(path, prefabFile);
			}
			if (type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type))
			{
				foreach (string ext in TextExtensions)
				{
					if (!File.Exists(file + ext)) continue;
					if (s_Cache.TryGetValue("text:" + path, out Object cached) && cached) return cached;
					TextAsset t = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file + ext));
					s_Cache["text:" + path] = t;
					return t;
				}
			}
			// A sprite, texture or audio clip is never looked up on disk, so any path gives a
			// named placeholder, cached by type and path. Unity instead returns null for a path
			// with no asset.
			if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(AudioClip))
			{
				string key = type.Name + ":" + path;
				if (s_Cache.TryGetValue(key, out Object cached) && cached) return cached;
				Object placeholder;
				if (type == typeof(Sprite)) placeholder = new Sprite();
				else if (type == typeof(AudioClip)) placeholder = new AudioClip();
				else placeholder = new Texture2D(2, 2);
				placeholder.m_Name = Path.GetFileName(path);
				s_Cache[key] = placeholder;
				return placeholder;
			}
			return null;
		}

		// ---- prefabs ----

		sealed class PrefabNode
		{
			public string name;
			public bool active = true;
			public List<PrefabComponent> components = new List<PrefabComponent>();
			public List<PrefabNode> children = new List<PrefabNode>();
		}

		sealed class PrefabComponent
		{
			public string type;
			public JObject fields;
		}

		static GameObject BuildPrefab(string path, string file)
		{
			PrefabNode root = JsonConvert.DeserializeObject<PrefabNode>(File.ReadAllText(file));
			bool was = Player.BuildingAsset;
			Player.BuildingAsset = true;
			List<(Component, JObject)> fills = new List<(Component, JObject)>();
			GameObject go;
			try
			{
				go = BuildNode(root, null, Path.GetFileName(path), fills);
			}
			finally { Player.BuildingAsset = was; }
			s_Cache["prefab:" + path] = go;
			foreach (var (component, fields) in fills)
				Populate(component, fields);
			return go;
		}

		static GameObject BuildNode(PrefabNode node, Transform parent, string defaultName, List<(Component, JObject)> fills)
		{
			GameObject go = new GameObject(node.name ?? defaultName, true);
			go.m_ActiveSelf = node.active;
			if (parent != null) go.transform.AttachRaw(parent);
			HashSet<Component> listed = new HashSet<Component>();
			foreach (PrefabComponent pc in node.components ?? new List<PrefabComponent>())
			{
				Type t = FindComponentType(pc.type);
				if (t == null) throw new InvalidOperationException("Prefab '" + defaultName + "': unknown component type '" + pc.type + "'");
				// A component already added by a [RequireComponent] (or the Transform) is the one listed.
				Component c = go.m_Components.Find(x => x.GetType() == t && !listed.Contains(x)) ?? go.AddComponent(t);
				listed.Add(c);
				if (pc.fields != null) fills.Add((c, pc.fields));
			}
			foreach (PrefabNode child in node.children ?? new List<PrefabNode>())
				BuildNode(child, go.transform, "GameObject", fills);
			return go;
		}

		static Type FindComponentType(string name)
		{
			lock (s_Types)
			{
				if (s_Types.TryGetValue(name, out Type cached)) return cached;
				Type found = null;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = a.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
					foreach (Type t in types)
					{
						if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) continue;
						if (t.FullName == name) { found = t; break; }
						if (t.Name == name && found == null) found = t;
					}
					if (found != null && found.FullName == name) break;
				}
				s_Types[name] = found;
				return found;
			}
		}

		// ---- JsonUtility.FromJsonOverwrite-like field population ----

		static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityFieldsResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Converters = { new StringEnumConverter(), new ResourceReferenceConverter() },
		};

		/// <summary>Applies the JSON to the object's public and [SerializeField] fields (enum values by name; "res:&lt;path&gt;" for UnityEngine.Object fields).</summary>
		internal static void Populate(object target, JObject fields)
		{
			JsonSerializer serializer = JsonSerializer.Create(s_Settings);
			using (JsonReader reader = fields.CreateReader())
				serializer.Populate(reader, target);
		}

		sealed class UnityFieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				if (typeof(Object).IsAssignableFrom(objectType) || objectType.IsDefined(typeof(SerializableAttribute), false))
				{
					for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
								members.Add(f);
					return members;
				}
				return base.GetSerializableMembers(objectType);
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				if (member is FieldInfo)
				{
					p.Readable = true;
					p.Writable = true;
				}
				return p;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract c = base.CreateObjectContract(objectType);
				if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface && !typeof(Object).IsAssignableFrom(objectType))
					c.DefaultCreator = () => Cloner.CreateInstance(objectType);
				return c;
			}
		}

		/// <summary>UnityEngine.Object fields: "res:&lt;path&gt;" loads that resource; other values leave the field empty.</summary>
		sealed class ResourceReferenceConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
			public override bool CanWrite => false;

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				JToken token = JToken.Load(reader);
				if (token.Type == JTokenType.String)
				{
					string s = (string)token;
					if (s.StartsWith("res:", StringComparison.Ordinal))
					{
						Object o = Load(s.Substring(4), objectType);
						if (o == null) Debug.LogError("Resources: '" + s + "' not found for a field of type " + objectType.Name);
						return o;
					}
				}
				return null;
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
		}
	}
}
