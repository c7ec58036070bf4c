// Stand-in for Unity's rendering types: UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, TrailRenderer,
// Material, Shader, Texture, Texture2D, RenderTexture, TextureFormat, Camera, Light, RenderSettings
// (engine stand-in; not the real engine). Nothing is drawn; each keeps the state the game sets and reads back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		internal bool mEnabled = true;
		internal Material[] mMaterials = new Material[0];
		internal bool mMaterialInstanced;
		[NonSerialized] internal bool mWasVisible;

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }

		// Nothing is culled: visible while enabled on an active object.
		public bool isVisible { get { return mEnabled && !mIsDestroyed && mGameObject != null && mGameObject.activeInHierarchy; } }

		// A unit box at the transform, scaled by its lossyScale.
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		public Material sharedMaterial
		{
			get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
			set
			{
				if (mMaterials.Length == 0) mMaterials = new Material[1];
				mMaterials[0] = value;
				mMaterialInstanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])mMaterials.Clone(); }
			set { mMaterials = value == null ? new Material[0] : (Material[])value.Clone(); mMaterialInstanced = false; }
		}

		// As Unity: reading it gives this renderer its own copy of the shared materials (once).
		public Material material
		{
			get { InstanceMaterials(); return sharedMaterial; }
			set { sharedMaterial = value; mMaterialInstanced = true; }
		}

		public Material[] materials
		{
			get { InstanceMaterials(); return sharedMaterials; }
			set { sharedMaterials = value; mMaterialInstanced = true; }
		}

		private void InstanceMaterials()
		{
			if (mMaterialInstanced) return;
			mMaterialInstanced = true;
			for (int i = 0; i < mMaterials.Length; i++)
				if (mMaterials[i] != null) mMaterials[i] = new Material(mMaterials[i]);
		}

		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public int sortingOrder { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		internal Transform[] mBones = new Transform[0];

		public Transform[] bones { get { return mBones; } set { mBones = value ?? new Transform[0]; } }
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}

	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();

		public Shader() { }

		// A shader with that name (the same object for the same name).
		public static Shader Find(string name)
		{
			// Any name gives a shader here, made and cached on first request; Unity gives null for
			// a name it has no shader for.
			Shader s;
			if (!sShaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.name = name;
				sShaders[name] = s;
			}
			return s;
		}

		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		internal Shader mShader;
		internal Dictionary<string, object> mProperties = new Dictionary<string, object>();

		public Material() { mProperties["_Color"] = Color.white; mProperties["_MainTex"] = null; }
		public Material(Shader shader) : this() { mShader = shader; }

		public Material(Material source)
		{
			mShader = source.mShader;
			mProperties = new Dictionary<string, object>(source.mProperties);
			name = source.name + " (Instance)";
		}

		public Shader shader { get { return mShader; } set { mShader = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetProperty("_MainTex") as Texture; } set { mProperties["_MainTex"] = value; } }

		public bool HasProperty(string propertyName) { return mProperties.ContainsKey(propertyName); }
		public void SetColor(string propertyName, Color color) { mProperties[propertyName] = color; }
		public Color GetColor(string propertyName) { object v = GetProperty(propertyName); return v is Color ? (Color)v : Color.white; }
		public void SetVector(string propertyName, Vector4 vector) { mProperties[propertyName] = vector; }
		public void SetFloat(string propertyName, float value) { mProperties[propertyName] = value; }

		private object GetProperty(string propertyName)
		{
			object v;
			return mProperties.TryGetValue(propertyName, out v) ? v : null;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat
	{
		RGB24 = 3,
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }

		/// <summary>
		/// The format and mipmap arguments are ignored here; Unity creates the texture in that
		/// format, with mipmaps if asked.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// ReadPixels copies nothing and Apply uploads nothing in this stub; in Unity ReadPixels
		/// copies pixels from the active render target into the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture() { }

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture active { get; set; }
	}

	// Orthographic mapping between the world and the screen (Screen.width × Screen.height pixels).
	public class Camera : Behaviour
	{
		internal float mOrthographicSize = 5f;
		internal bool mOrthographic = true;
		internal float mFieldOfView = 60f;
		internal Color mBackgroundColor = Color.black;
		internal int mCullingMask = -1;
		internal RenderTexture mTargetTexture;

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.LiveComponents<Camera>())
					if (c.mEnabled && c.mGameObject.activeInHierarchy && c.mGameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public float orthographicSize { get { return mOrthographicSize; } set { mOrthographicSize = value; } }
		public bool orthographic { get { return mOrthographic; } set { mOrthographic = value; } }
		public float fieldOfView { get { return mFieldOfView; } set { mFieldOfView = value; } }
		public Color backgroundColor { get { return mBackgroundColor; } set { mBackgroundColor = value; } }
		public int cullingMask { get { return mCullingMask; } set { mCullingMask = value; } }
		public RenderTexture targetTexture { get { return mTargetTexture; } set { mTargetTexture = value; } }

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// Renders nothing here; in Unity it renders the camera's view at once.
		/// </summary>
		public void Render() { }

		/// <summary>
		/// This and the three mappings below use the orthographic size even when orthographic is
		/// false; Unity uses the field of view for a perspective camera.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 viewport)
		{
			Transform t = transform;
			float halfH = mOrthographicSize, halfW = mOrthographicSize * aspect;
			return t.position + t.right * ((viewport.x - 0.5f) * 2f * halfW) + t.up * ((viewport.y - 0.5f) * 2f * halfH) + t.forward * viewport.z;
		}

		public Vector3 WorldToViewportPoint(Vector3 world)
		{
			Transform t = transform;
			Vector3 d = world - t.position;
			float halfH = mOrthographicSize, halfW = mOrthographicSize * aspect;
			return new Vector3(Vector3.Dot(d, t.right) / (2f * halfW) + 0.5f, Vector3.Dot(d, t.up) / (2f * halfH) + 0.5f, Vector3.Dot(d, t.forward));
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 v = WorldToViewportPoint(world);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			return ViewportToWorldPoint(new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z));
		}
	}

	public class Light : Behaviour
	{
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
