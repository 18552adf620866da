using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Settings and preloaded promo data shared by all scenes; lives on "_KC Global Variable - do not
/// destroy", which is kept over scene loads.
/// </summary>
public class GlobalVariables : MonoBehaviour
{
	// Pairs "a=b&c=d" sent with every promo request.
	public string global_app_query;
	// "postad" once the post-ad has run.
	public string global_postpread;
	public bool familyApp;
	public bool premiumApp;

	public string[] appSpotlistArrayAndroid;
	public string[] appSpotlistArrayIOS;
	public string[] appSpotlistArrayIOSPremium;
	public string[] appSpotlistArrayWindows;
	public int appSpotNumberAndroid;
	public int appSpotNumberIOS;
	public int appSpotNumberIOSPremium;
	public int appSpotNumberWindows;
	public List<Texture2D> appSpotsImgAndroid;
	public List<Texture2D> appSpotsImgIOS;
	public List<Texture2D> appSpotsImgIOSPremium;
	public List<Texture2D> appSpotsImgWindows;

	public string[] shopSpotlistArrayAndroid;
	public string[] shopSpotlistArrayIOS;
	public string[] shopSpotlistArrayWindows;
	public int shopSpotNumberAndroid;
	public int shopSpotNumberIOS;
	public int shopSpotNumberWindows;
	public List<Texture2D> shopSpotsImgAndroid;
	public List<Texture2D> shopSpotsImgIOS;
	public List<Texture2D> shopSpotsImgWindows;

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}
}
