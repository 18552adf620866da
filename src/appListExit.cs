/*
 * Each frame, pressing Escape, which is also the Android back key, runs the onClick handlers of
 * this object's Button.
 */
using UnityEngine;
using UnityEngine.UI;

using com.flurry.android;
using com.flurry.android.impl.ads;
using QualatraWeb;

public class appListExit : MonoBehaviour {

	public void Update () {
	    
	        if (Input.GetKeyDown(KeyCode.Escape)) {
		        Button btn = GetComponent<Button> ();
		        btn.onClick.Invoke ();
	        }
	    
	}
}
