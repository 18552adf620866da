// Stand-in for the video-ad service: no advert is shown; the caller is told at once that it finished.
using UnityEngine;

public class QualatraVideoAds : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void QualatraShowVideoAd(GameObject caller)
	{
		Host.Print("QualatraVideoAds: advert shown");
		caller.SendMessage("QualatraVideoAdFinished", true);
	}
}
