// Stand-in for Unity: animator, audio, renderers, materials, blend shapes, camera and collider.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return name == state || name == "Base." + state; }
	}

	/// <summary>Bool parameters; the current state is what the host set with Play (controllers are not written).</summary>
	public class Animator : Behaviour
	{
		public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		string state = string.Empty;
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void Play(string stateName) { state = stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() { Host.Print("AudioSource: " + name + " plays " + (clip ? clip.name : "nothing")); }
	}

	public class Material : Object
	{
		public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material(string name) { this.name = name; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
	}

	public class Renderer : Component
	{
		public Material[] sharedMaterials { get; set; }
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public readonly SortedDictionary<int, float> weights = new SortedDictionary<int, float>();
		public float GetBlendShapeWeight(int index) { float w; return weights.TryGetValue(index, out w) ? w : 0; }
		public void SetBlendShapeWeight(int index, float value) { weights[index] = value; }
	}

	public class Camera : Behaviour
	{
		public float nearClipPlane = 0.3f;
		public static Camera main { get { return (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(); } }
	}

	public class BoxCollider : Component { }
}
