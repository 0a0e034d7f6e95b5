// Stand-in for the Unity engine (UnityEngine): Resources read from the Resources folder next to the program, TextAsset and JsonUtility.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset(string text)
		{
			this.text = text;
		}

		public override string ToString()
		{
			return text;
		}
	}

	public static class Resources
	{
		/// <summary>The Resources folder, next to the program unless the host says otherwise.</summary>
		internal static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(root, path);
			Object loaded = null;
			if (typeof(TextAsset).IsAssignableFrom(systemTypeInstance) || systemTypeInstance == typeof(Object))
			{
				foreach (string extension in new string[] { ".json", ".txt" })
				{
					if (File.Exists(file + extension))
					{
						loaded = new TextAsset(File.ReadAllText(file + extension));
						break;
					}
				}
			}
			else if (systemTypeInstance == typeof(Sprite) && File.Exists(file + ".png"))
			{
				// The image file is never read. Any existing .png gives a sprite over a blank 4×4
				// texture, unlike Unity, which loads the picture itself.
				loaded = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
			}
			if (loaded != null)
			{
				loaded.name = Path.GetFileName(path);
			}
			return loaded;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// This finishes at once: progress is 1 and isDone is true on return, whereas Unity
			// unloads over later frames.
			AsyncOperation op = new AsyncOperation();
			op.progress = 1f;
			op.isDone = true;
			return op;
		}
	}

	/// <summary>Unity's JSON rules: public fields and [SerializeField] ones, no properties, enums as numbers.</summary>
	public static class JsonUtility
	{
		private static readonly JsonSerializerOptions options = CreateOptions(false);
		private static readonly JsonSerializerOptions prettyOptions = CreateOptions(true);

		private static JsonSerializerOptions CreateOptions(bool pretty)
		{
			JsonSerializerOptions result = new JsonSerializerOptions();
			result.WriteIndented = pretty;
			result.AllowTrailingCommas = true;
			result.NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals;
			DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(UnityFields);
			result.TypeInfoResolver = resolver;
			return result;
		}

		private static void UnityFields(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object)
			{
				return;
			}
			info.Properties.Clear();
			for (Type type = info.Type; type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsNotSerialized || !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					{
						continue;
					}
					FieldInfo f = field;
					JsonPropertyInfo property = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
					property.Get = o => f.GetValue(o);
					property.Set = (o, v) => f.SetValue(o, v);
					info.Properties.Add(property);
				}
			}
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			return JsonSerializer.Deserialize(json, type, options);
		}

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? prettyOptions : options);
		}
	}
}
