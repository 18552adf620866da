/*
 * Shows the first two child objects only when the active scene's build index appears in
 * ActivatesOnLevel and the screen is not portrait. OnSceneWasSwitched recomputes that flag after
 * every active-scene change, Start computes it for the scene already loaded, and Update applies it
 * to the children every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SidePlanesUI : MonoBehaviour
{

	[SerializeField]
	public int[] ActivatesOnLevel;
	bool ActivatePlanes = false;
	
	public bool DoNotDestroy = true;
	public bool OnDebug = false;
	
	void Awake()
	{
		// A duplicate is destroyed; OnDestroy ends the subscription it makes below.
		var objs = FindObjectsOfType(GetType());
		if (objs.Length >= 2)
		{
			Destroy(gameObject);
		}
		SceneManager.activeSceneChanged += OnSceneWasSwitched;
	}

	void Start()
	{
		DontDestroyOnLoad(gameObject);
		OnMyLevelWasLoaded(SceneManager.GetActiveScene().buildIndex);
	}


	void Update()
	{
		if(ActivatePlanes){
			// A square screen counts as landscape here, so the planes show.
			if (Screen.height > Screen.width){
				transform.GetChild(0).gameObject.SetActive(false);
				transform.GetChild(1).gameObject.SetActive(false);
			} else {
				transform.GetChild(0).gameObject.SetActive(true);
				transform.GetChild(1).gameObject.SetActive(true);
			}
		} else {
			transform.GetChild(0).gameObject.SetActive(false);
			transform.GetChild(1).gameObject.SetActive(false);
		}

	}
	
	void OnSceneWasSwitched (Scene t0, Scene t1)
	{
		OnMyLevelWasLoaded(t1.buildIndex);
	}

	void OnDestroy()
	{
		SceneManager.activeSceneChanged -= OnSceneWasSwitched;
	}

	void OnMyLevelWasLoaded(int level)
	{
		ActivatePlanes = false;
		if(OnDebug == true) Debug.Log("Actual Level: "+level);
		// An empty array leaves the flag false, so the planes stay hidden in every scene.
		foreach (int x in ActivatesOnLevel)
		{
			if (level == x)
			{
				ActivatePlanes = true;
			}
		}
	}

}
