/*
 * Shows one promotional app icon on the Unity immediate-mode GUI, picked at random from a weighted
 * list of names, and opens a link fetched from a server when the icon is tapped. Awake picks the
 * list, image and redirect endpoints from words in the GameObject's name and reads any preloaded
 * list from the shared GlobalVariables object. Start decides whether the spot is active and
 * launches createIconList, which fills the weighted list, chooses a name, gets its texture, calls
 * placeImage and sets appSpotShow. OnGUI then draws and animates the icon, reruns createIconList
 * every waitTimeNextReload seconds, and starts getRedirect on a tap while a spinner shows.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using QualatraWeb;

public class appSpot : MonoBehaviour {

	
	float guiRatio;
	float placingx;
	float placingy;
	float sWidth;
	float sHeight;
	float dpi;
	/// <summary>
	/// Anchor flags are read one after another in placeImage and each overwrites adX and adY, so if
	/// several are set, the one checked last wins.
	/// </summary>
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
	public float iconSize;
	
	float myProportion;
	
	float adX;
	float adY;

	
	string myIconUrl;
	string myIconList;
	string myRedirectURL;
	
	Texture2D tempImage;

	string myPictureName;
	
	/// <summary>
	/// Set in Awake when the global object exists, then decided again in Start before any loading
	/// begins.
	/// </summary>
	bool appSpotActive = false;
	bool appSpotShow = false;

	bool loading = false;
	
	[Space(20)]
	public Texture2D loadImage;
	public Texture2D backgroundTexture;
	//
	// Global SettingManagement
	//
	public GameObject GlobalVariables;

	float rotAngle;
	float savedTime;
	float timerForReload;
	
	bool premiumApp = false;

	public bool SimulatePhoneInEditor = true;

	/// <summary>
	/// IconGrowLoad is the growing edge of the pop-in after each new image; iconGrow is the signed
	/// pulse offset subtracted from the icon edge.
	/// </summary>
	float IconGrowLoad;
	float iconGrow;
	bool IconGrowLoadON = true;
	
	float myPulseTime;
	
	Rect rectIcon;
	
	float rectIconSize;
	float rectIconX;
	float rectIconY;

	bool minusState = false;
	
	/// <summary>
	/// listArray holds raw names; listArrayPrioClean repeats them by rank so that a random pick
	/// favours earlier names.
	/// </summary>
	string[] listArray;
	string[] listArrayPrioClean;

	[Space(20)]
	public GUIStyle myGuiStyle;
	[Space(20)]
	public bool DeactivateOnFamilyApp = false;
	
	[Space(20)]
	public bool debugOn = false;
	
	float deltaTimeStamp;


	/// <summary>
	/// Millimetres per inch, used to turn pixels divided by dpi into millimetres.
	/// </summary>
	float inch = 25.4f;

	string myIconListAndroid = "https://android.promo-server.example/android/ad/appspot/appspot_list.pl";
	string myIconUrlAndroid = "https://android.promo-server.example/android/ad/appspot/";
	string myRedirectURLAndroid = "https://android.promo-server.example/android/ad/appspot/redirect.pl";
	
	string myIconListIosPremium = "https://iphone.promo-server.example/games/ad/appspot/appspot_list.pl";
	string myIconUrlIosPremium = "https://iphone.promo-server.example/games/ad/appspot/";
	string myRedirectURLIosPremium = "https://iphone.promo-server.example/games/ad/appspot/redirect.pl";
	
	string myIconListIosFree = "https://iphone.promo-server.example/games/ad/appspot/appspot_list.pl";
	string myIconUrlIosFree = "https://iphone.promo-server.example/games/ad/appspot/";
	string myRedirectURLIosFree = "https://iphone.promo-server.example/games/ad/appspot/redirect.pl";
	
	string myIconListWindowsPhone = "https://wp.promo-server.example/games/wp/ad/appspot/appspot_list.pl";
	string myIconUrlWindowsPhone = "https://wp.promo-server.example/games/wp/ad/appspot/";
	string myRedirectURLWindowsPhone = "https://wp.promo-server.example/games/wp/ad/appspot/redirect.pl";
	
	/// <summary>
	/// Seconds between icon reloads; a list number above 10, from the global object or the server,
	/// replaces it.
	/// </summary>
	public float waitTimeNextReload = 300f;

	int appSpotnumber;

	/// <summary>
	/// Assigned to GUI.depth; lower values are drawn over other OnGUI content.
	/// </summary>
	public int setToFront = -1000000;

	/// <summary>
	/// Added to or taken from iconGrow once per pulse step, and a step happens every
	/// PulseChangeTime seconds.
	/// </summary>
	public int growPerFrame = 1;
	[Space(20)]
	public bool IconPulseON = true;
	public float IconPulseSize = 2f;
	public float PulseChangeTime = 0.05f;
	void Awake() {
		if (debugOn)
			Debug.Log("Appspot: Awake");
		sWidth = Screen.width;
		sHeight = Screen.height;
		dpi = Screen.dpi;
		placingx = sWidth* 0.5f;
		placingy = sHeight* 0.5f;
		// Placeholder texture that LoadImage fills later; LoadImage resizes it to the loaded PNG.
		tempImage = new Texture2D(128,128, TextureFormat.RGBA32, false);

		// The first matching word decides the platform, and a preloaded list and number are only
		// taken when the global object exists; otherwise listArray stays null.
		if (gameObject.name.Contains ("Android")) {

				myIconList = myIconListAndroid;
				myIconUrl = myIconUrlAndroid;
				myRedirectURL = myRedirectURLAndroid;
				if (GameObject.Find ("_KC Global Variable - do not destroy")) {
					appSpotActive = true;
					listArray = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().appSpotlistArrayAndroid;
				appSpotnumber = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().appSpotNumberAndroid;
				}

		} else if (gameObject.name.Contains ("IOS Premium")) {

				myIconList = myIconListIosPremium;
				myIconUrl = myIconUrlIosPremium;
				myRedirectURL = myRedirectURLIosPremium;
				if (GameObject.Find ("_KC Global Variable - do not destroy")) {
					appSpotActive = true;
					listArray = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().appSpotlistArrayIOSPremium;
				appSpotnumber = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().appSpotNumberIOSPremium;
				}
		} else if (gameObject.name.Contains ("IOS Free")) {

				myIconList = myIconListIosFree;
				myIconUrl = myIconUrlIosFree;
				myRedirectURL = myRedirectURLIosFree;
				if (GameObject.Find ("_KC Global Variable - do not destroy")) {
					appSpotActive = true;
					listArray = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().appSpotlistArrayIOS;
				appSpotnumber = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().appSpotNumberIOS;
				}
		} else if (gameObject.name.Contains ("Windows Phone")) {

				myIconList = myIconListWindowsPhone;
				myIconUrl = myIconUrlWindowsPhone;
				myRedirectURL = myRedirectURLWindowsPhone;
				if (GameObject.Find ("_KC Global Variable - do not destroy")) {
					appSpotActive = true;
					listArray = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().appSpotlistArrayWindows;
				appSpotnumber = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().appSpotNumberWindows;
				}
		} 
		if (debugOn)
			Debug.Log("Appspot: Awake END");
	}

	// Use this for initialization
	void Start () {
		// appSpotActive ends up true only when the global object exists, the name has none of the
		// three listed platform words, and the app is not premium.
		if (GameObject.Find ("_KC Global Variable - do not destroy")) {
			
			appSpotActive = true;
			if (gameObject.name.Contains ("IOS Premium") || gameObject.name.Contains ("IOS Free") || gameObject.name.Contains ("Windows Phone")) {
				appSpotActive = false;
			}


			// For a family app with DeactivateOnFamilyApp set, the whole GameObject is disabled,
			// so OnGUI never runs.
			if(GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().familyApp==true)
			{
					if(DeactivateOnFamilyApp==true)
						gameObject.SetActive(false);
			}
			
			premiumApp = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().premiumApp;
			
			if(premiumApp==true)
			{
				appSpotActive = false;
			}
	
		}


		if(appSpotActive)
		{
			// Start of the first reload interval that OnGUI measures against.
			timerForReload = Time.realtimeSinceStartup;
			StartCoroutine (createIconList ());
		}
		if (debugOn)
			Debug.Log("Appspot: Active = "+appSpotActive);

	}
		
	/// <summary>
	/// Builds the weighted list on the first call only, then picks a name and loads its image from
	/// a preloaded texture, a cache file, Resources or the server, in that order; later calls from
	/// OnGUI skip straight to picking.
	/// </summary>
	IEnumerator createIconList() {

		// The global query is "key=value&key=value"; each pair becomes a POST field, and pieces
		// with an empty key, such as after a trailing '&', are skipped.
		string postQuery = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query;
		
		if (debugOn)
			Debug.Log("Appspot: Get Icon List - postQuery: "+postQuery);

		WWWForm query = new WWWForm();
		string[] queries = postQuery.Split( '&' );
		
		foreach(string oneQuery in queries) {
			string[] querySplit = oneQuery.Split( '=' );
			if(querySplit[0] != string.Empty) {
				query.AddField(querySplit[0], querySplit[1]);
			}
		}

		// Every request sends pl=y and version=2; premium-named spots also send spottype=p.
		if (this.gameObject.name.Contains ("IOS Premium") || this.gameObject.name.Contains ("WP Premium")|| this.gameObject.name.Contains ("Android Premium")) {
			
			query.AddField("spottype","p");		
			query.AddField ("pl", "y");
			
		} else {
			
			query.AddField ("pl", "y");
		}
		
		//Data of the revision
		query.AddField("version", "2");

		// give Variable a moment to load
		yield return new WaitForSeconds (2f);
		
		// The weighted list is built once; reloads reuse it and only draw a new name.
		if (this.listArrayPrioClean == null) {
			
			if(this.listArray.Length>0)
			{

				if (this.debugOn) {
					Debug.Log ("Appspot: Get the listarray from appspotpredownload - "+listArray.Length);
				}
				
				// A preloaded number of 10 or less leaves the default reload interval in place.
				if (this.appSpotnumber > 10) { // min 10 seconds 
					this.waitTimeNextReload = this.appSpotnumber;
				}

				// Weighting example: [a,b,c] gives a ten times, b nine times and c eight times, 27
				// entries, so a is picked 10 times in 27. Names after the tenth get a count of
				// zero or less and never appear, so at most 55 of the 1000 slots are used.
				int myPrio = 10;
				int pointInPrio = 0;
				string[] clean = new string[1000];

				foreach(string mystring in listArray) {
					for (int u = 0; u < myPrio; u++) {
						clean [pointInPrio] = mystring;
						pointInPrio++;
					}
					myPrio--;
				}

				this.listArrayPrioClean = new string[pointInPrio];
				// Trims the buffer to the filled length so Random.Range only sees real entries.
				System.Array.Copy (clean, this.listArrayPrioClean, pointInPrio);
			}
			else
			{
				KCWeb kcw = KCWeb.Instance;

				// Give variable a moment to load
				yield return new WaitForSeconds (0.1f);
			
				// With no preloaded list, the list is downloaded once through the shared web
				// helper.
				kcw.retrieveText (this.myIconList, query, 4f, 10f);

				if (this.debugOn) {
					Debug.Log ("Appspot: Get Icon List 1 - url: "+this.myIconList);
				}

				// Polls once per frame until the helper reports it has finished.
				while (!kcw.status) {
					yield return null;
				}

				if (kcw.error == null) {
				
					string myResult = kcw.textResult;
					if (this.debugOn) {
						Debug.Log ("Appspot: Get Icon List 1 - List received: "+myResult);
					}

					// The expected reply is "seconds,name1,name2,...". For example, "60,foo,bar"
					// sets a 60-second reload and the list [foo,bar]. A reply with no comma leaves
					// the list unset and nothing is shown, and a first field that is not a number
					// makes int.Parse throw and ends the coroutine.
					if (myResult.Contains (",")) {

						// minimum reload time comes with the list.
						int appspotnum = int.Parse (myResult.Remove (myResult.IndexOf (",")));
						if (appspotnum > 10) { // min 10 seconds 
							this.waitTimeNextReload = appspotnum;
						}
					
						myResult = myResult.Substring(myResult.IndexOf (",") + 1);

						this.listArray = myResult.Split (',');

						int myPrio = 10;
						int pointInPrio = 0;
						string[] clean = new string[1000];

						foreach(string mystring in listArray) {
							for (int u = 0; u < myPrio; u++) {
								clean [pointInPrio] = mystring;
								pointInPrio++;
							}
							myPrio--;
						}

						this.listArrayPrioClean = new string[pointInPrio];
						System.Array.Copy (clean, this.listArrayPrioClean, pointInPrio);
					}
				
				} else {
					if (this.debugOn) {
						Debug.Log ("Appspot: Get Icon List - Error: " + kcw.error);
					}
				}
				// The helper instance is destroyed after each request, and the next request gets a
				// fresh one.
				kcw.destroyInstance ();	
			}
		}
		
		if (this.listArray != null) {
			if (this.listArray.Length>0) {
			
				// The list holds bare names; ".png" is added here both for the file name and for
				// the download URL.
				this.myPictureName = listArrayPrioClean [Random.Range (0, this.listArrayPrioClean.Length)] + ".png";

				string iconUrl = this.myIconUrl + this.myPictureName;


				///////////////////////////////////////////////////
				// NEW -> Global Variable
				///////////////////////////////////////////////////

				bool loadedAlready = false;

				// Preloaded textures are stored in arrays that follow listArray's order, so the
				// index of the matching name selects the texture. This is tried only when the
				// preloaded number is above zero.
				if (GameObject.Find ("_KC Global Variable - do not destroy")) {
				
					GlobalVariables gv = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ();

					int i = 0;
					if (this.appSpotnumber > 0) {
					foreach(string newstring in this.listArray) {
						if (this.debugOn) {
							Debug.Log ("Appspot: My Picture Name Equal? "+ newstring + " = "+this.myPictureName + " lenght:"+this.listArray.Length);
						}
						if (newstring+".png"==this.myPictureName) {
							if (gameObject.name.Contains ("Android")) {
								
								this.tempImage = gv.appSpotsImgAndroid [i];
							} else if (gameObject.name.Contains ("IOS Free")) {
							
								this.tempImage = gv.appSpotsImgIOS [i];

							}else if (gameObject.name.Contains ("Windows Phone")) {
								
								this.tempImage = gv.appSpotsImgWindows [i];
							
							}else if (gameObject.name.Contains ("IOS Premium")) {
								
								this.tempImage = gv.appSpotsImgIOSPremium [i];
							
							}
							loadedAlready = true;
						}
						i++;
					}
					}
				}


				// Fallback order when no preloaded texture matched: cache file, then a bundled
				// Resources asset, then a server download.
				if (loadedAlready == false) {

					if (this.debugOn) {
						Debug.Log ("Appspot: Get Icon Image: "+iconUrl);
					}
					// A failed download or a missing preloaded image left no texture to load into.
					if (this.tempImage == null)
						this.tempImage = new Texture2D(128,128, TextureFormat.RGBA32, false);

					string fullPath = KCSave.createdirectories ("appspot");


					yield return new WaitForSeconds (0.1f);
				string myFile = Path.Combine (fullPath, this.myPictureName);
				// The name comes from the list, so the file is only read or written when the
				// combined path still lies inside the cache folder.
				bool cacheable = isInsideFolder (fullPath, myFile);
				
				if (cacheable && File.Exists (myFile)) {
					if (this.debugOn) {
						Debug.Log ("Appspot: Load it from Cache");
					}
					byte[] mydata = null;
					// Reads the whole cached PNG into memory in one call before decoding it.
					FileStream fs = File.OpenRead (myFile);
					mydata = new byte[fs.Length];
					fs.Read (mydata, 0, (int)fs.Length);
					fs.Close ();

					yield return new WaitForSeconds (0.1f);
					this.tempImage.LoadImage (mydata);
				} else {
						// A TextAsset at this path supplies raw PNG bytes shipped with the app.
						TextAsset pngImage = Resources.Load ("_QualatraBasic/as/" + this.myPictureName) as TextAsset;

					yield return new WaitForSeconds (0.1f);
					if (this.debugOn) {
						Debug.Log ("Appspot found int Resources???? _QualatraBasic/as/" + this.myPictureName);
					}

					if(pngImage!=null) {
						if (this.debugOn) {
							Debug.Log ("Appspot found in Resources: _QualatraBasic/as/" + this.myPictureName);
						}
						
						tempImage.LoadImage(pngImage.bytes);
					} else {
						
						if (this.debugOn) {
							Debug.Log ("Appspot: Download from Server");
						}
						KCWeb kcw = KCWeb.Instance;
						
						kcw.retrieveBinary (iconUrl, query, 4f, 15f, true);

						while (!kcw.status) {
							yield return null;
						}
						// On success the bytes are cached (when the path is allowed) and then
						// decoded.
						if (kcw.error == null) {
							if (cacheable) {
								FileStream fs = File.OpenWrite (myFile);
								fs.Write (kcw.bytesResult, 0, kcw.bytesResult.Length);
								fs.Close ();
							}

							yield return new WaitForSeconds (0.1f);
							this.tempImage.LoadImage (kcw.bytesResult);
						} else {
							// If the download fails, tempImage becomes null and the icon is not
							// shown for this round; the next load makes a new texture.
							this.tempImage = null;
						}
						kcw.destroyInstance ();	
					}
				}
				}
				
				// Clamp stops edge pixels from wrapping; placeImage sets the rect, and turning on
				// the grow-in restarts the pop-in for the new image.
				if (this.tempImage != null) {

					if (this.debugOn) {
						Debug.Log ("Appspot: Image Loaded");
					}

					this.tempImage.wrapMode = TextureWrapMode.Clamp;
					this.tempImage.Apply ();
					this.placeImage ();
					this.appSpotShow = true;
					this.IconGrowLoadON = true;
				}
			}
		}
	}

	/// <summary>
	/// Resolves both paths to absolute form and checks the prefix. An empty folder means the
	/// current directory, and the added separator stops "/x/appspot" from also matching
	/// "/x/appspotOther/file".
	/// </summary>
	private static bool isInsideFolder(string folder, string file) {
		string root = Path.GetFullPath (string.IsNullOrEmpty (folder) ? "." : folder);
		if (!root.EndsWith (Path.DirectorySeparatorChar.ToString ()))
			root += Path.DirectorySeparatorChar;
		return Path.GetFullPath (file).StartsWith (root, System.StringComparison.Ordinal);
	}

	/// <summary>
	/// Works out the icon's screen rect from the screen size, the physical diagonal, the texture
	/// size and the chosen anchor, and stores a base size and position for OnGUI's animation.
	/// </summary>
	void placeImage() {
		sWidth = Screen.width;
		sHeight = Screen.height;
		dpi = Screen.dpi;
		// Screen.dpi is 0 when unknown; 300 is assumed then.
		if (dpi == 0) {
			dpi = 300f;
		}
		placingx = sWidth* 0.5f;
		placingy = sHeight* 0.5f;

		// Physical diagonal in millimetres. Example: 2048×1536 at 132 dpi gives about 394 and 296
		// mm, so about 493 mm, which falls in the over-400 band and divides iconSize by 1.9.
		float bildschirmdiagonale = Mathf.Sqrt (Mathf.Pow (sWidth * inch / dpi, 2) + Mathf.Pow (sHeight * inch / dpi, 2));

		// The thresholds run in rising order, so the last one passed sets the divisor; diagonals
		// of 200 mm or less keep iconSize.
		float iconDPIAd = iconSize;
		if (bildschirmdiagonale > 200)
			iconDPIAd = iconSize / 1.5f;
		if (bildschirmdiagonale > 250)
			iconDPIAd = iconSize / 1.7f;		
		if (bildschirmdiagonale > 300)
			iconDPIAd = iconSize / 1.8f;
		if (bildschirmdiagonale > 400)
			iconDPIAd = iconSize / 1.9f;
		if (bildschirmdiagonale > 500)
			iconDPIAd = iconSize / 2.0f;
		if (bildschirmdiagonale > 600)
			iconDPIAd = iconSize / 2.1f;
		if (bildschirmdiagonale > 800)
			iconDPIAd = iconSize / 2.3f;

	
		// In the editor, where dpi is unreliable, the undivided size is used when
		// SimulatePhoneInEditor is set.
		if (SimulatePhoneInEditor) {
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
				iconDPIAd = iconSize;
		}
	
		if (tempImage == false) {
			if (debugOn)
				Debug.Log ("AppSpot: No Icon there - something wrong on the server?");
			return;
		}


		// Takes the smaller of the screen-to-texture ratios. Example: a 1080×1920 screen and a
		// 128-pixel texture give 15 and 8.4375, so myProportion is 8.4375.
		float heightStretch = (float)Screen.height / tempImage.height;
		float widthStretch = (float)Screen.width / tempImage.width;
	
		if (heightStretch < widthStretch)
			myProportion = heightStretch;
		else
			myProportion = widthStretch;

		if (LeftTop) {
			adX = (marginOverall+marginLeft) * myProportion;
			adY = (marginOverall+marginTop)*myProportion;
		}
		if (MiddleTop) {
			adX = placingx-((iconDPIAd/2)*myProportion);
			adY = (marginOverall+marginTop)*myProportion;
		}
		if (RightTop) {
			adX = sWidth-((iconDPIAd+marginOverall+marginRight)*myProportion);
			adY = (marginOverall+marginTop)*myProportion;
		}
		
		if (LeftMiddle) {
			adX = (marginOverall+marginLeft)*myProportion;
			
			// Middle row: with marginTop, adY = centre + (marginTop + half icon)·p; with
			// marginBottom, adY = centre − (marginBottom + half icon)·p; otherwise the icon is
			// centred.
			if(marginTop>0)
				adY = placingy+((marginTop+iconDPIAd/2)*myProportion);
			else if(marginBottom>0)
				adY = placingy-((marginBottom+iconDPIAd/2)*myProportion);
			else
				adY = placingy-((iconDPIAd/2)*myProportion);
			}
		if (Middle) {
			adX = placingx-((iconDPIAd/2)*myProportion);
			
			if(marginTop>0)
				adY = placingy+((marginTop+iconDPIAd/2)*myProportion);
			else if(marginBottom>0)
				adY = placingy-((marginBottom+iconDPIAd/2)*myProportion);
			else
				adY = placingy-((iconDPIAd/2)*myProportion);
			}
		if (RightMiddle) {
			adX = sWidth-((iconDPIAd+marginOverall+marginRight)*myProportion);
			
			if(marginTop>0)
				adY = placingy+((marginTop+iconDPIAd/2)*myProportion);
			else if(marginBottom>0)
				adY = placingy-((marginBottom+iconDPIAd/2)*myProportion);
			else
				adY = placingy-((iconDPIAd/2)*myProportion);
			}

		if (LeftBottom) {
			adX = (marginOverall+marginLeft)*myProportion;
			adY = sHeight-((iconDPIAd+marginOverall+marginBottom)*myProportion);
			
		}
		if (MiddleBottom) {
			adX = placingx-((iconDPIAd/2)*myProportion);
			adY = sHeight-((iconDPIAd+marginOverall+marginBottom)*myProportion);
			
		}
		if (RightBottom) {
			adX = sWidth-((iconDPIAd+marginOverall+marginRight)*myProportion);
			adY = sHeight-((iconDPIAd+marginOverall+marginBottom)*myProportion);
		}
	

		// With pulsing on, the rect is kept at four times scale because OnGUI draws it under a
		// 0.25 scale matrix. The on-screen result is the same, but each whole step of iconGrow
		// becomes a quarter pixel.
		if (IconPulseON) {
			rectIcon = new Rect (adX * 4, adY * 4, iconDPIAd * myProportion * 4, iconDPIAd * myProportion * 4);
		}else
			rectIcon = new Rect (adX, adY, iconDPIAd * myProportion, iconDPIAd * myProportion);

		// Base size and corner that OnGUI's grow-in and pulse offsets are measured from.
		rectIconSize = rectIcon.width;
		rectIconX = rectIcon.x;
		rectIconY = rectIcon.y;
	}




	void OnGUI () {
	
		if (appSpotShow && premiumApp == false) {
			GUI.depth=setToFront;
			// Runs placeImage on every call so screen changes are picked up; this also resets
			// rectIcon before the animation changes it.
			placeImage();
		
			var savedMatrix = GUI.matrix;
		
			// Pulsing only starts after the grow-in ends. iconGrow swings between about
			// ±IconPulseSize·myProportion, and the rect shrinks by iconGrow while shifting by half
			// of it so it stays centred.
			if (IconPulseON && IconGrowLoadON == false) {
				rectIcon = new Rect (rectIconX+iconGrow/2, rectIconY+iconGrow/2, rectIconSize-iconGrow, rectIconSize-iconGrow);
			
				if (myPulseTime < Time.realtimeSinceStartup) {
					if(iconGrow>=IconPulseSize*myProportion)
					{
					
						minusState=true;
					}
					if(iconGrow<=-(IconPulseSize*myProportion))
					{
						minusState=false;
					}
					if(!minusState)
					{
						iconGrow=iconGrow+growPerFrame;
					}
					else
					{
						iconGrow=iconGrow-growPerFrame;
					}
					myPulseTime = Time.realtimeSinceStartup + PulseChangeTime;
				}
			
				GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (0.25f, 0.25f, 1));
			}
			// Grow-in: the edge rises by 350 rect units per second of deltaTime, centred in the
			// final rect, and once it reaches full size the pulse takes over.
			if (IconGrowLoadON == true) {
			
				if (IconGrowLoad < rectIconSize) {
					
					rectIcon = new Rect (rectIconX+(rectIconSize/2-(IconGrowLoad/2)), rectIconY+(rectIconSize/2-(IconGrowLoad/2)), IconGrowLoad, IconGrowLoad);
					IconGrowLoad = IconGrowLoad+(350f*Time.deltaTime);
				}
				else
				{
			
					rectIcon = new Rect (rectIconX+iconGrow/2, rectIconY+iconGrow/2, rectIconSize-iconGrow, rectIconSize-iconGrow);
					IconGrowLoad = 0;
					IconGrowLoadON = false;
				}

				if (IconPulseON)
					GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (0.25f, 0.25f, 1));
			}
		
			// The texture is drawn as the button style's background with an empty label, so the
			// whole icon is the tap area.
			myGuiStyle.normal.background = tempImage;
		
			// A tap shows the spinner and asks the server for the target URL of the current
			// picture.
			if (GUI.Button(rectIcon, string.Empty, myGuiStyle) )	{	
			
				loading = true;
				deltaTimeStamp = 0f;
			
				StartCoroutine (getRedirect (myRedirectURL, myPictureName));
			
			}
		
			if (IconPulseON) {
			
				GUI.matrix = savedMatrix;
			}
			// Reloads are held back while the spinner runs; the timer is reset before the
			// coroutine starts so the next OnGUI call does not start another one.
			if (!loading) {
				if(timerForReload+waitTimeNextReload<Time.realtimeSinceStartup)
				{
					timerForReload = Time.realtimeSinceStartup;
					
					StartCoroutine (createIconList ());
				}
			}
		}	
		// The spinner is drawn even when no icon is shown, and it clears after 5 seconds or when
		// the app resumes from pause.
		if (loading == true) {
		
			deltaTimeStamp = deltaTimeStamp + Time.deltaTime;
			
			if(deltaTimeStamp>5)
			{
				loading = false;
			}
			
			
			// The spinner is drawn at one fifth of the size that fits the screen, using the
			// smaller of the two ratios.
			float stretch = (float)Screen.height / loadImage.height;
			float stretch2 = (float)Screen.width / loadImage.width;
		
			float myStretch = 0f;
			
			if(stretch<stretch2)
				myStretch = stretch;
			else
				myStretch = stretch2;
			
				
			GUI.color = new Color (1, 1, 1, 1);
			var savedMatrix2 = GUI.matrix;
			// Turns 30 degrees every 0.1 s, so a full turn takes 12 steps, or 1.2 s.
			if (savedTime < Time.realtimeSinceStartup) {
				rotAngle += 30;
				if (rotAngle >= 360)
					rotAngle = 0;
				savedTime = Time.realtimeSinceStartup + 0.1f;
			}
			GUI.depth=setToFront;
			Vector2 pivotPoint = new Vector2 (Screen.width/2, Screen.height/2);
			// The background is drawn before the rotation is applied, so only loadImage turns; the
			// matrix is restored after drawing.
			GUI.DrawTexture (new Rect (Screen.width / 2f - loadImage.width / 2f * myStretch / 5, Screen.height / 2f - (loadImage.height / 2f) * myStretch / 5, loadImage.width*myStretch/5, loadImage.height*myStretch/5), backgroundTexture);
			
			GUIUtility.RotateAroundPivot (rotAngle, pivotPoint);
			
			GUI.DrawTexture(new Rect(Screen.width/2f-loadImage.width/2f*myStretch/5, Screen.height/2f-(loadImage.height/2f)*myStretch/5, loadImage.width*myStretch/5, loadImage.height*myStretch/5), loadImage);
			GUI.matrix = savedMatrix2;
		}
	}



	/// <summary>
	/// Returning to the app, for example from the browser that a tap opened, stops the spinner.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus == false)
		{
	        // Coming out of pause
			loading = false;
	    }
	}


	/// <summary>
	/// The query argument is the picture name: it is appended as "url?name.png" and also posted as
	/// redirect_id with the same fields as the list request. The reply text is opened as a URL
	/// after "/?" is replaced by "?", so "x/?a=1" becomes "x?a=1".
	/// </summary>
	IEnumerator getRedirect( string url, string query ) {

		url = url + "?" + query;
		
		WWWForm query2 = new WWWForm();
		
		string postQuery = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_app_query;
		
		string[] queries = postQuery.Split( '&' );
		
		foreach(string oneQuery in queries) {
			string[] querySplit = oneQuery.Split( '=' );
			if(querySplit[0] != string.Empty) {
				query2.AddField(querySplit[0], querySplit[1]);
			}
		}
		
		if (this.gameObject.name.Contains ("IOS Premium") || this.gameObject.name.Contains ("WP Premium")|| this.gameObject.name.Contains ("Android Premium")) {
			
			query2.AddField("spottype","p");		
			query2.AddField ("pl", "y");
			
		} else {
			
			query2.AddField ("pl", "y");
		}
		
		query2.AddField ("redirect_id", query);
		
		KCWeb kcw = KCWeb.Instance;
		kcw.retrieveText(url, query2, false, 2.0f, 5f);
		while (!kcw.status) { 
			yield return null;
		}
		
		if (kcw.error == null) {
			string myString = kcw.textResult;
			if (this.debugOn) {
				Debug.Log("Appspot: redirect URL: "+url+"\n\n-----\n\n"+myString);
			}
			
			// Fix / for ?
			
			Application.OpenURL (  myString.Replace("/?","?") );
	
		}
		// The helper is destroyed whether or not the request failed; on failure nothing is opened.
		kcw.destroyInstance ();	
	}
}
