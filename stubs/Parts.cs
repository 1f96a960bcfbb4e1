// Stand-in for Unity's rendering, particles, sound, UI text and Resources: plain state that the project reads and writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Color color = new Color(1f, 1f, 1f);
		public Vector2 mainTextureOffset;
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats[name];
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		// This renderer's own copies, never shared with the prefab or other renderers.
		public Material[] materials { get; } = { new Material() };
		public Material material => materials[0];
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time = 5f;
		public void Clear() { }
	}

	public sealed class ParticleSystem : Component
	{
		public float lifetime = 1f;
		float stoppedAt = float.MaxValue;
		public EmissionModule emission => new EmissionModule { system = this };
		public int particleCount => Time.time < stoppedAt + lifetime ? 1 : 0;

		public struct EmissionModule
		{
			internal ParticleSystem system;
			public bool enabled { set => system.stoppedAt = value ? float.MaxValue : Time.time; }
		}
	}

	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	/// <summary>Loads from the Resources folder beside the program: a .prefab file (JSON) or a sound, whose file's content isn't read.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			if (!loaded.TryGetValue(path, out Object asset))
			{
				string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
				asset = loaded[path] = file == null ? null : file.EndsWith(".prefab") ? Prefab(file) : new AudioClip { name = Path.GetFileName(path) };
			}
			return asset as T ?? (asset as GameObject)?.GetComponent<T>();
		}

		// The keys are component type names; a string value that names another of them links to that component.
		static GameObject Prefab(string file)
		{
			GameObject asset = Engine.Asset(Path.GetFileNameWithoutExtension(file));
			JsonElement root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
			var parts = root.EnumerateObject().ToDictionary(p => p.Name, p => asset.AddComponent(Type.GetType(p.Name, true)));
			foreach (JsonProperty p in root.EnumerateObject())
				foreach (JsonProperty f in p.Value.EnumerateObject())
				{
					var field = Engine.Field(parts[p.Name].GetType(), f.Name);
					field.SetValue(parts[p.Name], f.Value.ValueKind == JsonValueKind.String && parts.TryGetValue(f.Value.GetString(), out Component c) ? c : f.Value.Deserialize(field.FieldType));
				}
			return asset;
		}
	}
}

namespace UnityEngine.UI
{
	public sealed class Text : Component
	{
		public string text;
	}
}
