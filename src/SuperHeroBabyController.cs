using UnityEngine;

public class SuperHeroBabyController : MonoBehaviour
{
	// The costume name; stored as HeroType when a run starts and given back in the end scene.
	public string HeroName;
}
