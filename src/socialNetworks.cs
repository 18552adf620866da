/*
 * Draws a social-link panel with OnGUI while socialActive is true, at one of nine screen anchors
 * chosen by the bool fields and scaled to the screen size and its physical diagonal. socialActive
 * is never set true in this class. On the first Update after it turns on, the panel can freeze
 * time and, with rayban, place a large box collider in front of the camera and disable every
 * enabled GraphicRaycaster. Four invisible buttons open a link or fetch a redirect; cancel or
 * Escape restores time and the raycasters and hides the panel a moment later.
 */
using UnityEngine;
using System.Collections;

public class socialNetworks : MonoBehaviour
{
	public Texture2D imageBackground;
	private float guiRatio;
	private float placingx;
	private float placingy;
	private float sWidth;
	private float sHeight;
	
	[Space(20)]
	public bool LeftTop;
	public bool MiddleTop;
	public bool RightTop;
	public bool LeftMiddle;
	public bool Middle;
	public bool RightMiddle;
	public bool LeftBottom;
	public bool MiddleBottom;
	public bool RightBottom;
	
	[Space(20)]
	public int marginOverall;
	public int marginLeft;
	public int marginRight;
	public int marginTop;
	public int marginBottom;
	
	[Space(20)]
	public float imageSizeLandscape;
	public float imageSizePortrait;
	private float imageSize;
	private float myProportion ;
	private float adX;
	private float adY;
	private float imageSizeY;
	private float imageSizeX;
	
	public int gotoQuitLevel;

	//ray
	
	private Camera m_Camera;
	private bool amActive;
	private GameObject myContainer;
	private float savedTimeScale;
	
	[Space(20)]
	public bool rayban;
	public bool SimulatePhoneInEditor = true;
	public float raybanDistance = 5f;
	
	private bool setTimeFreeze;
	public bool timeFreeze = true;
	
	public bool socialActive;
	public int setToFront = -1500000;
	
	private bool firstTime;
	
	[Space(20)]
	public GameObject GlobalVariables;
	
	UnityEngine.UI.GraphicRaycaster[] grObjects;
	
	/// <summary>
	/// Picks the landscape or portrait size from the screen shape at wake-up; a square screen
	/// counts as portrait. Start then divides this size by a factor.
	/// </summary>
	void Awake ()
	{
		
		sWidth = Screen.width;
		sHeight = Screen.height;
		placingx = sWidth / 2;
		placingy = sHeight / 2;
		
		if(sWidth > sHeight){
			imageSize = imageSizeLandscape;
		} else {
			imageSize = imageSizePortrait;
		}
	}
	
	void Start ()
	{
		
		sWidth = Screen.width;
		sHeight = Screen.height;
		
		float dpi = Screen.dpi;
		if (dpi == 0)
			dpi = 300;	//Using a default of 300dpi, since it could be a windows device/emulator
		
		placingx = sWidth / 2;
		placingy = sHeight / 2;
		
		// Screen diagonal in millimetres from pixels and dpi; for example 1080 by 1920 at 400 dpi
		// gives about 68.6 by 121.9 mm, a diagonal near 140, so no divisor applies.
		float diagonal = (Mathf.Sqrt (Mathf.Pow (sWidth * 25.4f / dpi, 2) + Mathf.Pow (sHeight * 25.4f / dpi, 2)));
		
		float ms = imageSize;
		
		// The checks run in rising order and each overrides the last, so the largest matching
		// threshold wins: a 450 mm diagonal divides by 1.9.
		if(diagonal > 200) ms = imageSize/1.5f;
		if(diagonal > 250) ms = imageSize/1.7f;
		if(diagonal > 300) ms = imageSize/1.8f;
		if(diagonal > 400) ms = imageSize/1.9f;
		if(diagonal > 500) ms = imageSize/2f;
		if(diagonal > 600) ms = imageSize/2.2f;
		if(diagonal > 800) ms = imageSize/2.5f;
		
		// In the Windows or macOS editor the undivided size is restored when SimulatePhoneInEditor
		// is set.
		if(SimulatePhoneInEditor){
			if ((Application.platform == RuntimePlatform.WindowsEditor) || (Application.platform == RuntimePlatform.OSXEditor)){
				ms = imageSize;
			}
		}
		
		imageSize = ms;
		
		// myProportion is the smaller of the two screen-to-texture ratios; a 512 by 256 background
		// on a 1024 by 768 screen gives 3 vertically and 2 horizontally, so 2.
		float yaxis = (float)Screen.height/imageBackground.height;
		float xaxis = (float)Screen.width/imageBackground.width;
		
		// The drawn size in texture pixels is half the background times imageSize, before
		// myProportion scales it to screen pixels.
		imageSizeY = (imageBackground.height/2f)*imageSize;
		imageSizeX = (imageBackground.width/2f)*imageSize;
		
		if (yaxis<xaxis) { 
			myProportion = yaxis;
		}else {
			myProportion = xaxis;
		}
				
		createImage();
	}
	
	/// <summary>
	/// Sets adX and adY, the panel's top-left corner in GUI pixels, from the anchor flags. When
	/// several flags are true, the last one checked below wins; with none, both stay 0.
	/// </summary>
	private void createImage(){		
		
		if(LeftTop){
			adX = (marginOverall+marginLeft) * myProportion; 
		 	adY = (marginOverall+marginTop) * myProportion; 
		}	
		
		if(MiddleTop){
			// Moving left by half the drawn width from the screen centre centres the panel
			// horizontally; margins are scaled by myProportion like the size.
			adX = placingx - (imageSizeX/2)*myProportion;
		 	adY = (marginOverall+marginTop) * myProportion; 
		}	

		if(RightTop){
			// Right and bottom anchors subtract the drawn size plus the margins, all scaled by
			// myProportion, from the screen edge.
			adX = sWidth - (imageSizeX+marginOverall+marginRight) * myProportion;
		 	adY = (marginOverall+marginTop) * myProportion; 
		}	

		if(LeftMiddle){
			adX = (marginOverall+marginLeft) * myProportion; 
		 	adY = placingy - (imageSizeY/2) * myProportion;
		}	
		
		if(Middle){
			adX = placingx - (imageSizeX/2)*myProportion;
 			adY = placingy - (imageSizeY/2) * myProportion; 
		}	
		
		if(RightMiddle){
			adX = sWidth - (imageSizeX+marginOverall+marginRight) * myProportion; 
 			adY = placingy - (imageSizeY/2) * myProportion; 
		}
		
		if(LeftBottom){
			adX = (marginOverall+marginLeft) * myProportion; 
 			adY = sHeight - (imageSizeY+marginOverall+marginBottom) * myProportion; 
		}
		
		if(MiddleBottom){
			adX = placingx - (imageSizeX/2)*myProportion; 
 			adY = sHeight - (imageSizeY+marginOverall+marginBottom) * myProportion; 
		}
		
		if(RightBottom){ 
			adX = sWidth - (imageSizeX+marginOverall+marginRight) * myProportion; 
 			adY = sHeight - (imageSizeY+marginOverall+marginBottom) * myProportion; 
		}
	}
	
	void OnGUI ()
	{
		if(socialActive == true){
			// A lower GUI.depth draws on top, so the large negative default puts this panel above
			// other OnGUI layers.
			GUI.depth = setToFront;
			
			GUI.DrawTexture(new Rect(adX, adY, imageSizeX*myProportion, imageSizeY*myProportion),imageBackground);
			
			// Alpha 0 makes the buttons below invisible but still clickable, so only the
			// background texture shows where they are.
			GUI.color = new Color(1f,1f,1f,0);
			
			// Button rectangles use texture-pixel offsets scaled by myProportion and imageSize, so
			// they follow the drawn panel: two cells on the top row and three on the bottom.
			if (GUI.Button(new Rect(adX+88*myProportion*imageSize, adY+7*myProportion*imageSize, 80*myProportion*imageSize, 56*myProportion*imageSize),"google")){
				// Each link button restores time and the raycasters as resumeAgain does, then
				// hides the panel at once rather than after a delay.
				if(savedTimeScale > 0) Time.timeScale = savedTimeScale;
				setTimeFreeze = false;
				amActive = false;
				if(rayban == true){
					Destroy (myContainer);
					if(grObjects != null){
						if(grObjects.Length > 0){
							foreach (UnityEngine.UI.GraphicRaycaster g in grObjects){
								if(g != null) g.enabled = true;
							}
						}
					}
				}
				socialActive = false;
				firstTime = false;
				Application.OpenURL("https://plus.google.com/100000000000000000000/posts");
			}

			if (GUI.Button(new Rect(adX+8*myProportion*imageSize, adY+7*myProportion*imageSize, 80*myProportion*imageSize, 56*myProportion*imageSize),"facebook")){
				if(savedTimeScale > 0) Time.timeScale = savedTimeScale;
				setTimeFreeze = false;
				amActive = false;
				if(rayban == true){
					Destroy (myContainer);
					if(grObjects != null){
						if(grObjects.Length > 0){
							foreach (UnityEngine.UI.GraphicRaycaster g in grObjects){
								if(g != null) g.enabled = true;
							}
						}
					}
				}
				socialActive = false;
				firstTime = false;
				Application.OpenURL("http://www.facebook.com/examplestudio");
			}
		
			if (GUI.Button(new Rect(adX+8*myProportion*imageSize, adY+68*myProportion*imageSize, 80*myProportion*imageSize, 56*myProportion*imageSize),"twitter")){
				if(savedTimeScale > 0) Time.timeScale = savedTimeScale;
				setTimeFreeze = false;
				amActive = false;
				if(rayban == true){
					Destroy (myContainer);
					if(grObjects != null){
						if(grObjects.Length > 0){
							foreach (UnityEngine.UI.GraphicRaycaster g in grObjects){
								if(g != null) g.enabled = true;
							}
						}
					}
				}
				socialActive = false;
				firstTime = false;
				Application.OpenURL("http://www.twitter.com/examplestudio");
			}		
			
			if (GUI.Button(new Rect(adX+88*myProportion*imageSize, adY+68*myProportion*imageSize, 80*myProportion*imageSize, 56*myProportion*imageSize),"more")){
				if(savedTimeScale > 0) Time.timeScale = savedTimeScale;
				setTimeFreeze = false;
				amActive = false;
				if(rayban == true){
					Destroy (myContainer);
					if(grObjects != null){
						if(grObjects.Length > 0){
							foreach (UnityEngine.UI.GraphicRaycaster g in grObjects){
								if(g != null) g.enabled = true;
							}
						}
					}
				}
				socialActive = false;
				firstTime = false;
				// This button does not open its URL directly; getRedirect posts to it and opens
				// the text it returns.
				StartCoroutine(getRedirect("https://wp.appvendor.example/android/ad/quit/more_apps.pl?socialnetworks"));
			}
						
			// Cancel hides the panel through doSocialActive after a short real-time wait rather
			// than at once.
			if (GUI.Button(new Rect(adX+168*myProportion*imageSize, adY+68*myProportion*imageSize, 81*myProportion*imageSize, 56*myProportion*imageSize),"cancel")){
				resumeAgain();
				StartCoroutine(doSocialActive());
			} else {
				// On every GUI pass without a cancel click, a positive time scale is remembered
				// and then set to 0 once setTimeFreeze is on. A scale already at 0 is never saved,
				// so resuming never restores 0.
				if(Time.timeScale > 0){
					savedTimeScale = Time.timeScale;
					if(setTimeFreeze) Time.timeScale = 0;
				}
				
			}
			
		}
			
	}
	
	/// <summary>
	/// Builds the blocker only if no object with its name exists, so opening again while it lives
	/// adds none. It is a 1000 by 1000 box collider placed nearClipPlane plus raybanDistance in
	/// front of the camera.
	/// </summary>
	void RayBanObject()
	{
		if(GameObject.Find("RayBan Object (Social Menu)") == false){
			if(Camera.main){
				m_Camera = Camera.main;
			} else {
				m_Camera = UnityEngine.GameObject.FindObjectOfType<Camera>().GetComponent<Camera>();
			}
			amActive = true;
			myContainer = new GameObject();
			myContainer.name = "RayBan Object (Social Menu)";
			myContainer.transform.localScale = new UnityEngine.Vector3(1000f, 1000f, 0.1f);
			myContainer.transform.position = transform.position;
			myContainer.AddComponent<BoxCollider>();
			myContainer.transform.position = m_Camera.transform.position;
			myContainer.transform.position += m_Camera.transform.forward * (m_Camera.nearClipPlane + raybanDistance);
			
			// Raycasters that were already disabled are nulled in grObjects, so resuming
			// re-enables only the ones this call turned off.
			grObjects = UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.UI.GraphicRaycaster)) as UnityEngine.UI.GraphicRaycaster[];
			if(grObjects != null){
				if(grObjects.Length > 0){
					int gc = 0;
					foreach (UnityEngine.UI.GraphicRaycaster g in grObjects){
						if(g.enabled==true){
							g.enabled=false;
						} else {
							grObjects[gc] = null;
						}
						gc++;
					}
				}
			}
		}
	}
	
	void Update ()
	{
		if(socialActive == true){
			// firstTime makes the freeze and blocker set up once per opening; closing resets it.
			if(firstTime == false){
				if(rayban == true) RayBanObject();
				if(timeFreeze == true) setTimeFreeze = true;
				firstTime = true;
			}
			if (Input.GetKeyUp(KeyCode.Escape)){
				resumeAgain();
				StartCoroutine(doSocialActive());
			}
		}
		if(amActive == true){
			// Each frame the blocker is turned to face the camera with the camera's up, keeping
			// its thin axis along the line of sight as the camera rotates.
			var forward = myContainer.transform.position + m_Camera.transform.rotation * Vector3.back;
			var up = m_Camera.transform.rotation * Vector3.up;
			myContainer.transform.LookAt (forward, up);
		}

	}
	
	
	/// <summary>
	/// Restores the saved time scale if one was saved, ends freezing and the blocker's per-frame
	/// turning, and with rayban destroys the blocker and re-enables the recorded raycasters.
	/// </summary>
	void resumeAgain(){
		if(savedTimeScale > 0) Time.timeScale = savedTimeScale;
		setTimeFreeze = false;
		amActive = false;
		if(rayban == true){
			Destroy (myContainer);
			if(grObjects != null){
				if(grObjects.Length > 0){
					foreach (UnityEngine.UI.GraphicRaycaster g in grObjects){
						if(g != null) g.enabled = true;
					}
				}
			}
		}
	}
		

	IEnumerator doSocialActive(){
		// Real time, so a time scale that stays 0 after closing does not hold the panel open.
		yield return new WaitForSecondsRealtime(0.02f);
		socialActive = false;
		firstTime = false;
	}
	
	/// <summary>
	/// Posts the global query fields, when the global object exists, plus three fixed fields to
	/// url. On success the reply is opened with "/?" replaced by "?", so "path/?x=1" becomes
	/// "path?x=1"; on error nothing opens.
	/// </summary>
	IEnumerator getRedirect (string url)
	{
	    string postQuery;

		var form = new WWWForm ();
		if(GameObject.Find("_KC Global Variable - do not destroy")){
		    postQuery = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().global_app_query;
		    string[] pairs = postQuery.Split ('&');
		    for (int j = 0; j < pairs.Length; j++) {
				// As in the list request, a pair without "=" throws and ends this coroutine before
				// the request is sent.
				var keyValue = pairs [j].Split ('=');
				if (keyValue [0] != "") {
				    form.AddField (keyValue [0], keyValue [1]);
				}
		    }
		}
		form.AddField("pl","y");
		form.AddField("os","android");
		form.AddField("appquitmenu","appquitmenu");
		
		var www = QualatraWeb.KCWeb.Instance;
		www.retrieveText(url, form, 5f, 15f);
		
		while(!www.status){ 
			yield return null; 
		}

		if ((www.error == null)) {
			Application.OpenURL(www.textResult.Replace("/?","?"));
		}
		www.destroyInstance();
		yield break;
	}
	
}
