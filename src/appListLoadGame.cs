/*
 * Opens the store page for an app id, using this Image's sprite name when the id is empty.
 */
using UnityEngine;
using UnityEngine.UI;

using com.flurry.android;
using com.flurry.android.impl.ads;
using QualatraWeb; 

public class appListLoadGame : MonoBehaviour
{
	
	public void onClick (string app)
	{
		
		if (app == string.Empty)
			app	= GetComponent<Image>().sprite.name;
		Application.OpenURL ("market://details?id=" + app);
	}
}
