// Stand-in for UnityEngine.Resources: Load<T>(path) reads <output>/Resources/<path>.json into a new asset of type T
// (once; later loads of the same path give the same asset, as in Unity). The JSON object's members are the asset's
// public and [SerializeField] fields by name: enums by name, arrays and List<T>, [Serializable] classes/structs and
// nested ScriptableObjects as JSON objects; a field holding another engine object (Sprite, AudioClip, Texture, ...)
// takes a name string and gets a blank placeholder of that name. A missing file gives null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (s_Loaded.TryGetValue((path, systemTypeInstance), out Object cached) && cached) return cached;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file)) return null;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				Object asset = NewAsset(systemTypeInstance, Path.GetFileName(path), doc.RootElement);
				s_Loaded[(path, systemTypeInstance)] = asset;
				return asset;
			}
		}

		internal static void Clear() => s_Loaded.Clear();

		static Object NewAsset(Type type, string name, JsonElement json)
		{
			if (typeof(Component).IsAssignableFrom(type))
			{
				// A prefab holding the component.
				GameObject prefab = EngineLoop.NewPrefab(name);
				Component c = prefab.AddComponent(type);
				Fill(c, json);
				return c;
			}
			var asset = (Object)New(type);
			asset.name = name;
			Fill(asset, json);
			if (asset is ScriptableObject)
			{
				// As for a loaded asset in Unity, Awake and OnEnable follow its fields.
				EngineLoop.Send(asset, "Awake");
				EngineLoop.Send(asset, "OnEnable");
			}
			return asset;
		}

		static object New(Type type)
		{
			if (type.IsValueType) return Activator.CreateInstance(type);
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
		}

		static void Fill(object target, JsonElement json)
		{
			if (json.ValueKind != JsonValueKind.Object) return;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			Type type = target.GetType();
			foreach (JsonProperty member in json.EnumerateObject())
			{
				FieldInfo field = FindField(type, member.Name);
				if (field != null)
				{
					field.SetValue(target, Read(member.Value, field.FieldType));
					continue;
				}
				// Engine structs such as Rect or Bounds keep their values behind properties.
				PropertyInfo prop = type.Assembly == typeof(Object).Assembly ? type.GetProperty(member.Name, flags) : null;
				if (prop != null && prop.CanWrite)
					prop.SetValue(target, Read(member.Value, prop.PropertyType));
			}
		}

		static FieldInfo FindField(Type type, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, flags);
				if (f != null && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)) return f;
			}
			return null;
		}

		static object Read(JsonElement value, Type type)
		{
			if (value.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsEnum)
				return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt64());
			if (type == typeof(string)) return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
			if (type == typeof(bool)) return value.GetBoolean();
			if (type.IsPrimitive) return Convert.ChangeType(value.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				var array = Array.CreateInstance(element, value.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in value.EnumerateArray())
					array.SetValue(Read(item, element), i++);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in value.EnumerateArray())
					list.Add(Read(item, element));
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (value.ValueKind == JsonValueKind.Object) return NewAsset(type, type.Name, value);
				if (value.ValueKind != JsonValueKind.String) return null;
				string name = value.GetString();
				if (typeof(ScriptableObject).IsAssignableFrom(type)) return Load(name, type);
				if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
				var placeholder = (Object)New(type);
				placeholder.name = name;
				return placeholder;
			}
			object nested = New(type);
			Fill(nested, value);
			return nested;
		}
	}
}
