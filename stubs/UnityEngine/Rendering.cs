// Stand-in for UnityEngine's rendering types (the engine cannot be had here): shaders, materials,
// sprites, renderers and particle systems as plain state; nothing is drawn. As in Unity,
// reading Renderer.material first gives the renderer its own copy of the shared material.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		Shader()
		{
		}

		// Every shader name exists here; the same name gives the same shader.
		public static Shader Find(string name)
		{
			if (!found.TryGetValue(name, out Shader shader) || shader == null) found[name] = shader = new Shader { name = name };
			return shader;
		}

		// Global shader values only change how things are drawn, and nothing is drawn.
		public static void SetGlobalVectorArray(string name, Vector4[] values)
		{
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors;
		readonly Dictionary<string, float> floats;

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			colors = new Dictionary<string, Color>();
			floats = new Dictionary<string, float>();
		}

		// A copy with the source's shader, name and property values.
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
		}

		public Color color
		{
			get => GetColor("_Color");
			set => SetColor("_Color", value);
		}

		public void SetColor(string name, Color value) => colors[name] = value;
		public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
		public void SetFloat(string name, float value) => floats[name] = value;
	}

	public class Sprite : Object
	{
		Sprite()
		{
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		bool ownsMaterial;

		public bool enabled
		{
			get => m_Enabled;
			set => m_Enabled = value;
		}

		public Material sharedMaterial
		{
			get => m_Material;
			set
			{
				m_Material = value;
				ownsMaterial = false;
			}
		}

		public Material material
		{
			get
			{
				if (!ownsMaterial && m_Material != null)
				{
					m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
					ownsMaterial = true;
				}
				return m_Material;
			}
			set => sharedMaterial = value;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public Color startColor = Color.white;
	}

	public class ParticleSystem : Component
	{
		[SerializeField] MinMaxGradient m_StartColor = Color.white;
		[SerializeField] bool m_Looping = true;

		public MainModule main => new MainModule(this);

		// A view on the system's settings, as in Unity: setting a property of a copy sets the system.
		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public MinMaxGradient startColor
			{
				get => system.m_StartColor;
				set => system.m_StartColor = value;
			}

			public bool loop
			{
				get => system.m_Looping;
				set => system.m_Looping = value;
			}
		}

		[Serializable]
		public struct MinMaxGradient
		{
			public Color color;

			public MinMaxGradient(Color color)
			{
				this.color = color;
			}

			public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
		}
	}
}
