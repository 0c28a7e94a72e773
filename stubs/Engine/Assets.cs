// Stand-in for the Unity engine's art and sound. Nothing is drawn: textures, materials, meshes and sprites keep their
// names and values; an audio source prints one line when it is heard.
using System;

namespace UnityEngine {
	public class Texture2D : Object {
		public Texture2D(int width, int height) { }
	}

	public class Sprite : Object { }

	public class Material : Object {
		public Texture2D mainTexture;
		internal Renderer owner;		// The renderer that made this copy for itself

		public Material() { }
		public Material(Material source) { name = source.name; mainTexture = source.mainTexture; }
	}

	public class Mesh : Object {
		public Bounds bounds;
		internal MeshFilter owner;		// The filter that made this copy for itself
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;

		// The first read gives this object its own copy; a copy of the object shares it until it reads its own
		public Mesh mesh {
			get {
				if (sharedMesh.owner != this)
					sharedMesh = new Mesh { name = sharedMesh.name + " (Instance)", bounds = sharedMesh.bounds, owner = this };
				return sharedMesh;
			}
		}
	}

	public class Renderer : Component {
		public Material sharedMaterial;

		// The first read gives this renderer its own copy; a copy of the object shares it until it reads its own
		public Material material {
			get {
				if (sharedMaterial.owner != this)
					sharedMaterial = new Material(sharedMaterial) { owner = this };
				return sharedMaterial;
			}
		}

		// The mesh's box in world space
		public Bounds bounds {
			get {
				Bounds local = GetComponent<MeshFilter>().sharedMesh.bounds;
				var world = new Bounds(transform.position + transform.rotation * local.center, Vector3.zero);
				for (int i = 0; i < 8; i++) {
					Vector3 e = local.extents;
					var corner = new Vector3((i & 1) == 0 ? e.x : -e.x, (i & 2) == 0 ? e.y : -e.y, (i & 4) == 0 ? e.z : -e.z);
					world.Encapsulate(new Bounds(world.center + transform.rotation * corner, Vector3.zero));
				}
				return world;
			}
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1;
		private bool paused;

		public void Play() {
			paused = false;
			Say("plays " + clip.name + (loop ? " (loop)" : ""));
		}

		public void Pause() {
			paused = true;
			Say("pauses " + clip.name);
		}

		public void UnPause() {
			if (!paused) return;
			paused = false;
			Say("resumes " + clip.name);
		}

		public void PlayOneShot(AudioClip sound) { Say("plays " + sound.name); }

		void Say(string what) {
			if (!mute) Console.WriteLine("[sound] " + gameObject.name + " " + what);
		}
	}
}
