/*
 * Fetches a list of shop-spot icon names from a server, stores the count and names on the
 * GlobalVariables component, then gathers one texture per name and appends it to that component's
 * texture list. A single instance is kept across scene loads. Start picks the Android list URL and
 * image URL and starts startWork unless the global object reports a premium app. For each name,
 * startWork loads a cached file from the "shopspot" save directory if there is one, else a bundled
 * Resources asset, else it downloads the PNG and writes it to the cache.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class shopSpotPreDownload : MonoBehaviour
{
	private string myIconUrl;
	private string myIconListAndroid = "https://android.appvendor.example/android/ad/shopspot/shopspot_list.pl";
	private string myIconUrlAndroid = "https://android.appvendor.example/android/ad/shopspot/";
	private string myIconListIosFree = "https://iphone.appvendor.example/games/ad/shopspot/shopspot_list.pl";
	private string myIconUrlIosFree = "https://iphone.appvendor.example/games/ad/shopspot/";
	private string myIconListWindowsPhone = "https://wp.appvendor.example/games/wp/ad/shopspot/shopspot_list.pl";
	private string myIconUrlWindowsPhone = "https://wp.appvendor.example/games/wp/ad/shopspot/";
	private string myIconList;
	private string myPictureName;
	
	[Space(20)]
	private GameObject GlobalVariables;
	
	private bool premiumApp;
	
	private bool shopSpotActive = true;
	
	[Space(20)]
	private Rect rectIcon;
	private float rectIconSize;
	private float rectIconX;
	private float rectIconY;
	private string IconArray = "";
	
	public string[] listArray;
	
	[Space(20)]
	public bool debugOn = false;
	
	private bool done;
	
	
	/// <summary>
	/// The second instance to wake removes itself; the first is kept across scene loads.
	/// </summary>
	void Awake ()
	{
		var objs = FindObjectsOfType(GetType ());
		if (objs.Length >= 2) {
			Destroy (gameObject);
		}	else {
			DontDestroyOnLoad (gameObject);
		}
	}

	void Start ()
	{
		if(debugOn) Debug.Log("Shopspot Predownload: Start");
		
		if(GameObject.Find("_KC Global Variable - do not destroy")){
			shopSpotActive = true;
		}
		
		//Android
		myIconList = myIconListAndroid;
		myIconUrl = myIconUrlAndroid;
		IconArray = "shopSpotsImgAndroid";
		
		// A premium app, as reported by the global object, turns the whole download off.
		if(GameObject.Find("_KC Global Variable - do not destroy")){
			premiumApp = GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().premiumApp;
			if(premiumApp == true) shopSpotActive = false;
		}

		if(shopSpotActive == true){
			StartCoroutine(startWork());
		}
		
		if(debugOn) Debug.Log ("Shopspot Predownload: Active = "+shopSpotActive);
	}
	
	/// <summary>
	/// Builds the POST form, waits, fetches the list, then loads each icon in turn, yielding while
	/// each request is pending so only one request runs at a time.
	/// </summary>
	IEnumerator startWork()
	{
		if(debugOn) Debug.Log ("START WORK");
		
	    string postQuery = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().global_app_query;
	    if(debugOn) Debug.Log ("Shopspot Predownload: Get Icon List - postQuery: "+postQuery);
		
		var postQueryForm = new WWWForm ();
		
		// Each "key=value" pair becomes a form field; a pair with no "=" makes keyValue[1] throw and
		// ends the coroutine.
		string[] pairs = postQuery.Split ('&');
		for (int i = 0; i < pairs.Length; i++) {
			var keyValue = pairs [i].Split ('=');
			if (keyValue [0] != "") {
				postQueryForm.AddField (keyValue [0], keyValue [1]);
			}
		}
		// The same form, with these two extra fields, is also posted with every icon download
		// below.
		postQueryForm.AddField("pl","y");
		postQueryForm.AddField("version","2");
	
		// WaitForSeconds counts scaled time, so this delay does not end while Time.timeScale is 0.
		yield return new WaitForSeconds(2);
		
		var www = QualatraWeb.KCWeb.Instance;
		www.retrieveText(myIconList, postQueryForm, 4f, 10f);
		
		if(debugOn) Debug.Log ("Shopspot Predownload: Get Icon List - url: "+myIconList);
		
		// Only after status turns true are error and textResult read.
		while(!www.status){ 
			yield return null; 
		}
		
		if ((www.error == null)) {
			
			var result = www.textResult;
			if(debugOn) Debug.Log ("Shopspot Predownload: Get Icon List - List received: "+result);
			
			if(result.Contains(",")){
				
				// The reply is "count,name1,name2,..."; for "3,a,b" myNumber is 3 and listArray is
				// {"a","b"}. A reply without a comma holds no list.
				int myNumber = int.Parse(result.Remove(result.IndexOf(",")));
				result = result.Substring(result.IndexOf(",") + 1);
				
				// Duplicate names are kept, so a name listed twice is processed and its texture
				// added twice.
				listArray = result.Split(',');
				
				if(IconArray == "shopSpotsImgAndroid"){
					GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotNumberAndroid = myNumber;
					GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotlistArrayAndroid = listArray;
				}
				
				if(IconArray == "shopSpotsImgIOS"){
					GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotNumberIOS = myNumber;
					GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotlistArrayIOS = listArray;
				}
				
				if(IconArray == "shopSpotsImgWindows"){
					GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotNumberWindows = myNumber;
					GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotlistArrayWindows = listArray;	
				}
				
			}
		} else {
			if(debugOn) Debug.Log ("Shopspot Predownload: Get Icon List - Error: "+www.error);
		}
		// The instance is released before the icon loop, which takes a fresh Instance for each
		// download.
		www.destroyInstance();
		
		// A failed or comma-free reply leaves listArray as it was, null unless set in the
		// Inspector, so no icons load.
		if((listArray != null) && (listArray.Length > 0)){
			if(debugOn) Debug.Log ("Shopspot Predownload: Predownload: List size: "+listArray.Length);
			for (int i = 0; i < listArray.Length; i++) {
				myPictureName = listArray[i]+".png";
				var myIconImage = myIconUrl+myPictureName;
				
				if(debugOn) Debug.Log ("Shopspot Predownload: Predownload: Get Icon Image: "+myIconImage);
		  
				// createdirectories is called for every name; its returned path is the folder the
				// cache file is combined with.
				string myDirectory = KCSave.createdirectories("shopspot");
		   		string myFile = System.IO.Path.Combine(myDirectory, myPictureName);

		   		// Each texture starts at 128 by 128; LoadImage resizes it to the image's own size.
		   		Texture2D myTexture = new Texture2D(128, 128, TextureFormat.RGBA32, false);
		  
		   		// A name that resolves outside the cache folder, such as one beginning "../", gets
		   		// no file access and a null texture.
		   		if(!isInsideFolder(myDirectory, myFile)){
		   			myTexture = null;
		   		} else if(!File.Exists(myFile)){
					
						// Bundled icons are read as TextAsset bytes and are not written to the
						// cache, so they come from Resources on every run.
						TextAsset  image  = Resources.Load("_QualatraBasic/sh/"+myPictureName) as TextAsset ;
						if(debugOn) Debug.Log ("Shopspot Predownload: Shopspot found int Resources???? _QualatraBasic/sh/"+myPictureName);
						if(image != null){
							if(debugOn) Debug.Log ("Shopspot Predownload: Shopspot found in Resources: _QualatraBasic/sh/"+myPictureName);
							myTexture.LoadImage(image.bytes);
						} else {
							www = QualatraWeb.KCWeb.Instance;
							www.retrieveBinary(myIconImage,postQueryForm,4f,15f,true);
							
							while(!www.status){ 
								yield return null; 
							}
	
							if ((www.error == null)) {
								if(debugOn) Debug.Log ("Shopspot Predownload: Predownload: Downloaded/Saving Icon: "+myFile);
								
								// The file is known not to exist at this point, so OpenWrite
								// creates it fresh.
								var file = File.OpenWrite(myFile);
								file.Write(www.bytesResult, 0, www.bytesResult.Length);
								file.Close();
								
								myTexture.LoadImage(www.bytesResult);
							} else {
								// A failed download still adds one entry, null, so entry i of the
								// texture list keeps matching name i of listArray.
								myTexture = null;
							}
							www.destroyInstance();
						}
					
				} else {
					if(debugOn) Debug.Log ("Shopspot Predownload: Load it from Cache: "+myFile);
					
					byte[] fileData = null;
				    var file = File.OpenRead(myFile);
				    fileData = new byte[file.Length];
				    file.Read(fileData, 0, (int)file.Length);
				    file.Close();
					myTexture.LoadImage(fileData);
				}
				
				if(debugOn) Debug.Log ("Shopspot Predownload: Temp Image - "+(myTexture ? myTexture.name : "null")+" Array: "+IconArray+" i="+i);
				
				// Only the list matching IconArray receives the texture; the count and names above
				// are stored by the same choice.
				if(IconArray == "shopSpotsImgAndroid"){
					GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotsImgAndroid.Add (myTexture);
				}
				
				if(IconArray == "shopSpotsImgIOS"){
					GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotsImgIOS.Add (myTexture);
				}
				
				if(IconArray == "shopSpotsImgWindows"){
					GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotsImgWindows.Add (myTexture);
				}
				
			}
		}
		
		yield break;
	}
	
	/// <summary>
	/// Returns true only when file's full path lies under folder's full path. The separator
	/// appended to the base stops a sibling such as "shopspot2" from matching "shopspot". An empty
	/// or null folder means the current directory, and any path error gives false.
	/// </summary>
	private static bool isInsideFolder(string folder, string file)
	{
		try {
			string baseDir = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			if(!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString())) baseDir += Path.DirectorySeparatorChar;
			return Path.GetFullPath(file).StartsWith(baseDir, System.StringComparison.Ordinal);
		} catch (System.Exception) {
			return false;
		}
	}
	
}
