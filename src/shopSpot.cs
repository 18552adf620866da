/*
 * Shows a picture on a RawImage button, picked at random from a weighted list of names, and opens
 * a server-chosen link when it is clicked. Awake chooses the platform's list, icon and redirect
 * URLs from the GameObject's name and reads any predownloaded list from the global-variables
 * object. Start decides whether the banner runs and starts createIconList, which loads tempImage
 * from a preloaded texture, a cache file, a Resources asset or a download, then sets shopSpotShow.
 * OnGUI then reveals the button and restarts createIconList every waitTimeNextReload seconds.
 * click sets loading, so OnGUI draws a spinner while getRedirect fetches and opens the target URL.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using QualatraWeb;

public class shopSpot : MonoBehaviour
{	
	
	private float guiRatio;
	
	private float placingx;
	private float placingy;
	
	private float sWidth;
	private float sHeight;
	
	private float dpi;
	
	[Space (20)]
	private float myProportion;
	/// <summary>
	/// Base URL for icon images; the chosen picture name is appended to it to form the download
	/// address.
	/// </summary>
	private string myIconUrl;
	/// <summary>
	/// Endpoint that returns the list of picture names when no predownloaded list exists.
	/// </summary>
	private string myIconList;
	/// <summary>
	/// Endpoint asked on click for the URL to open.
	/// </summary>
	private string myRedirectURL;
	
	/// <summary>
	/// Texture the button shows; it is filled by LoadImage or taken from the preloaded arrays, and
	/// set to null after a failed download.
	/// </summary>
	private Texture2D tempImage;
	/// <summary>
	/// Chosen list entry plus ".png"; it names the cache file and is also sent as the redirect
	/// query on click.
	/// </summary>
	private string myPictureName;
	
	/// <summary>
	/// Decides in Start whether createIconList runs at all.
	/// </summary>
	private bool shopSpotActive;
	/// <summary>
	/// Set true after the first image loads and never reset, so the button stays visible and
	/// reloads keep running.
	/// </summary>
	private bool shopSpotShow;
    
    /// <summary>
    /// White with alpha 0 until OnGUI first shows an image, then alpha 1.
    /// </summary>
    private Color color = Color.white;
    
    
    /// <summary>
    /// Seconds between reloads; replaced by the global or server number when that number is above
    /// 10.
    /// </summary>
    public float waitTimeNextReload = 300;
	
	[Space (20)]
	public RawImage shopSpotButton;
	
	/// <summary>
	/// Spinner texture; its size and the screen size set the spinner's drawn size.
	/// </summary>
	public Texture2D loadImage;
	/// <summary>
	/// Drawn unrotated behind the spinner, in the same rectangle.
	/// </summary>
	public Texture2D backgroundTexture;
	public GameObject GlobalVariables;
	
	/// <summary>
	/// The spinner turns 30 degrees every 0.1 s, so one full turn takes 12 steps, about 1.2 s.
	/// </summary>
	private float 	rotAngle 	= 0.0f;
	private float	savedTime 	= 0.0f;
	/// <summary>
	/// Real time when the current list load was started; OnGUI compares it with waitTimeNextReload.
	/// </summary>
	private float	timerForReload;
	/// <summary>
	/// Read from the global object in Start; when true, the banner never loads or shows.
	/// </summary>
	private bool	premiumApp;
	
	/// <summary>
	/// Three URL sets follow, one per platform; Awake copies one set into myIconList, myIconUrl and
	/// myRedirectURL.
	/// </summary>
	private string	myIconListAndroid 			= "https://android.shopspot.example/android/ad/shopspot/shopspot_list.pl";
	private string	myIconUrlAndroid 			= "https://android.shopspot.example/android/ad/shopspot/";
	private string	myRedirectURLAndroid 		= "https://android.shopspot.example/android/ad/shopspot/redirect.pl";
	
	private string	myIconListIosFree 			= "https://iphone.shopspot.example/games/ad/shopspot/shopspot_list.pl";
	private string	myIconUrlIosFree 			= "https://iphone.shopspot.example/games/ad/shopspot/";
	private string	myRedirectURLIosFree 		= "https://iphone.shopspot.example/games/ad/shopspot/redirect.pl";
	
	private string	myIconListWindowsPhone 		= "https://wp.shopspot.example/games/wp/ad/shopspot/shopspot_list.pl";
	private string	myIconUrlWindowsPhone 		= "https://wp.shopspot.example/games/wp/ad/shopspot/";
	private string	myRedirectURLWindowsPhone	= "https://wp.shopspot.example/games/wp/ad/shopspot/redirect.pl";
	
	
	[Space (20)]
	private string[]	listArray;
	/// <summary>
	/// GUI.depth used for the spinner; lower depth draws in front, so this puts it above other
	/// OnGUI drawing.
	/// </summary>
	public	int setToFront = -1000000;
	
	/// <summary>
	/// Weighted copy of listArray; once built, later reloads skip the fetch and only pick a new
	/// picture from it.
	/// </summary>
	private string[]	listArrayPrioClean;
		
	
	[Space (20)]
	public GUIStyle myGuiStyle ;
	
	[Space (20)]
	public bool DeactivateOnFamilyApp;
	[Space (20)]
	public bool debugOn;
	/// <summary>
	/// Time added up while loading is true; above 5 s the spinner stops.
	/// </summary>
	private float deltaTimeStamp= 0.0f;
	/// <summary>
	/// Number from the global object; above 0 it enables lookup of preloaded textures, and above 10
	/// it sets the reload interval.
	/// </summary>
	private int shopSpotnumber = 0;
	
	
	private bool loading = false;
	/// <summary>
	/// Makes the reveal in OnGUI run once per loaded image; createIconList clears it after each
	/// load.
	/// </summary>
	private bool setShopSpot;
	
	// Use this for initialization
	private void Awake ()
	{
		if (debugOn)
        {
            Debug.Log ("Shopspot: Awake");
        }
		
		// The button starts transparent and inactive until OnGUI shows a loaded image.
		color.a = 0;
		shopSpotButton.color = color;
		
		shopSpotButton.gameObject.SetActive (false);
		
		
		// Placeholder that LoadImage fills; LoadImage resizes it to the decoded image.
		tempImage = new Texture2D (128, 128, TextureFormat.RGBA32, false);
	    // The platform is chosen by a substring of this GameObject's name, checked in the order
	    // Android, IOS, Windows; a name with none of them leaves the URLs and listArray null.
	    if (gameObject.name.Contains ("Android")) {
	        
	        myIconList 		= myIconListAndroid;
            myIconUrl 		= myIconUrlAndroid;
		    myRedirectURL 	= myRedirectURLAndroid;
		    
		    // The predownloaded list and number are read only when the global-variables object
		    // exists; Start recomputes shopSpotActive anyway.
		    if (GameObject.Find ("_KC Global Variable - do not destroy")) {
		        shopSpotActive  	= true;
                listArray 			= GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotlistArrayAndroid;
	            shopSpotnumber      = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotNumberAndroid;
            }
		    
	    }
	    else if (gameObject.name.Contains ("IOS")) {
		   
		    myIconList 		= myIconListIosFree;
            myIconUrl 		= myIconUrlIosFree;
		    myRedirectURL 	= myRedirectURLIosFree;
		    
		    if (GameObject.Find ("_KC Global Variable - do not destroy")) {
		        shopSpotActive  	= true;
                listArray 			= GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotlistArrayIOS;
	            shopSpotnumber      = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotNumberIOS;
            }
		    
	    }
	    else if (gameObject.name.Contains ("Windows")) {
	        
	        
	        myIconList 		= myIconListWindowsPhone;
            myIconUrl 		= myIconUrlWindowsPhone;
		    myRedirectURL 	= myRedirectURLWindowsPhone;
		    
		    if (GameObject.Find ("_KC Global Variable - do not destroy")) {
		        shopSpotActive  	= true;
                listArray 			= GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotlistArrayWindows;
	            shopSpotnumber      = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().shopSpotNumberWindows;
            }
		    
	                  
	    }
		
		if (debugOn)
		{
		    Debug.Log ("Shopspot: Awake END");
		}		
	}

	// Use this for initialization
	private void Start ()
	{
		// The banner runs only when the global object exists, the name contains neither IOS nor
		// Windows, and the app is not premium.
		if (GameObject.Find ("_KC Global Variable - do not destroy")) {
		    shopSpotActive = true;
		    
		    if (gameObject.name.Contains ("IOS") || gameObject.name.Contains ("Windows")) 
		    {
                shopSpotActive = false;			
            
            }
		    
		    
		    if (GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().familyApp &&
		        DeactivateOnFamilyApp)
		    {
		        gameObject.SetActive (false);
            }
            premiumApp = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().premiumApp;
		    if(premiumApp)  
		    {
	            shopSpotActive = false;			
		    }
        }
		
		if (shopSpotActive) 
		{
			
			// The reload timer starts now, so the first reload from OnGUI comes waitTimeNextReload
			// seconds after Start.
			timerForReload = Time.realtimeSinceStartup;
			StartCoroutine (createIconList ());
		}
		if (debugOn)
        {
            Debug.Log ("Shopspot: Active = " + shopSpotActive);
        }
	}
	
	private IEnumerator createIconList ()
	{
		
		// The query is an ampersand-separated key=value string; "a=1&b=2" becomes form fields a=1
		// and b=2, and an empty piece, such as one after a trailing &, is skipped by the empty-key
		// check.
		string postQuery = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().global_app_query;
		
		if ( debugOn )
		{
		    Debug.Log( "Shopspot: Get Icon List - postQuery: " + postQuery );
		}
        
		WWWForm postQueryForm = new WWWForm ();
		// single key/value pair
		string[] pairs = postQuery.Split ('&');
		foreach (string pair_item in pairs){
    		string[] internalPair = pair_item.Split ('=');
            if (internalPair[0] != string.Empty ) 
		        postQueryForm.AddField (internalPair[0], internalPair[1]);
		}
		
        // Fixed fields are added after the query's own fields.
        postQueryForm.AddField ("pl", "y");
        postQueryForm.AddField ("version", "2");
		
		// Every load, including each reload, waits two seconds before doing list work.
		yield return new WaitForSeconds(2f);
		
		// The weighted list is built only once; on later calls this whole block is skipped and a
		// new picture is picked from it.
		if ( listArrayPrioClean == null )
		{
		    // A non-empty predownloaded list is used directly; otherwise the list is fetched from
		    // myIconList.
		    if (listArray.Length > 0)
		    {
		        if (debugOn)
		        {
		            Debug.Log ("Shopspot: Get the listarray from shopspotpredownload - " + listArray.Length);
		        }

                // A number above 10 becomes the reload interval in seconds, e.g. 600 gives 600 s;
                // 10 or less keeps the current value.
                if (   shopSpotnumber > 10 )
                {
                    waitTimeNextReload		= shopSpotnumber;
                }
                        
                // Each name is repeated by a falling weight, 10 for the first, 9 for the second
                // and so on; for {a,b,c} that gives 10 a, 9 b and 8 c, 27 entries, so a is picked
                // with chance 10/27. Names after the tenth get a weight of 0 or less and never
                // appear, so at most 55 entries fill the 1000-slot buffer.
                int multiFactorOfShopSpots			= 10;
                int countAllShopSpots				= 0;
                string[] tempListArrayPriority		= new string[1000];
                
                foreach ( string listarrayElement in listArray )
                {
                    for ( int index = 0; index < multiFactorOfShopSpots; index++ )
                    {
                        tempListArrayPriority[countAllShopSpots] = listarrayElement;
                        countAllShopSpots++;
                    }
                    multiFactorOfShopSpots--;       
                }
                
                // Trims the buffer to the filled count so the random pick never lands on an empty
                // slot.
                listArrayPrioClean = new string[countAllShopSpots];
                Array.Copy (tempListArrayPriority, listArrayPrioClean, countAllShopSpots);
                
		    }
		    else
		    {
		        // The list is fetched from the server with the same form when nothing was
		        // predownloaded.
		        KCWeb webInstance = KCWeb.Instance;
                yield return new WaitForSeconds(0.1f); 
                webInstance.retrieveText (myIconList, postQueryForm, 4f, 10f);
                if (debugOn)
		        {
		            Debug.Log ("Shopspot: Get Icon List 1 - url: " + myIconList);
		        }
		        
		        
                // Waits for the answer; destroyInstance then ends the loop, so each result is
                // handled once.
                while (!webInstance.status)
                    yield return null;
                while  (webInstance.status == true )
                {
                    // On an error nothing is built, listArrayPrioClean stays null, and the next
                    // reload fetches again.
                    if (webInstance.error == null)
                    {
                        string resultList =  webInstance.textResult;
                        if (debugOn)
		                {
		                    Debug.Log ("Shopspot: Get Icon List 1 - List received: " + resultList);
		                }
                        
                        if (resultList.Contains (","))
                        {
                            
                            int shopSpotnumberTemp	= 0;
					        // Server reply format is "number,name1,name2,..."; the leading number
					        // sets the reload interval. A reply with no comma holds no list.
					        shopSpotnumberTemp		= int.Parse (resultList.Remove (resultList.IndexOf (",")));
					        if (   shopSpotnumberTemp > 10 )
					        {
                                waitTimeNextReload		= shopSpotnumberTemp;
                            }

					        // Drops the leading number, e.g. "600,a,b" leaves "a,b" and listArray
					        // {"a","b"}.
					        resultList			= resultList.Substring (resultList.IndexOf (",") + 1);
							listArray			= resultList.Split (',');
                            
                            // Same falling weights as the predownloaded case above.
                            int multiFactorOfShopSpots			= 10;
                            int countAllShopSpots				= 0;
                            string[] tempListArrayPriority		= new string[1000];
                            
                            foreach ( string listarrayElement in listArray )
                            {
                                for ( int index = 0; index < multiFactorOfShopSpots; index++ )
                                {
                                    tempListArrayPriority[countAllShopSpots] = listarrayElement;
                                    countAllShopSpots++;
                                }
                                multiFactorOfShopSpots--;       
                            }
                            
                            listArrayPrioClean = new string[countAllShopSpots];
                            Array.Copy (tempListArrayPriority, listArrayPrioClean, countAllShopSpots);
                            
                        }
                    }
                    
                    else
                    {
                        if ( debugOn )
		                {
		                    Debug.Log( "Shopspot: Get Icon List - Error: " + webInstance.error);
		                }
                    }
                   
                    webInstance.destroyInstance();
                    yield return null;
                }
		    }
        }

        // Picks uniformly from the weighted list, so earlier names come up more often.
        if (listArray != null && listArray.Length > 0) 
		{
            myPictureName 		= listArrayPrioClean [UnityEngine.Random.Range (0, listArrayPrioClean.Length)] + ".png";
			
			string pictureurl 	= myIconUrl + myPictureName;
			
			bool  	assetsFound	= false; 
			// A preloaded texture sits at the same index as its name in listArray; the loop keeps
			// running after a match, so with duplicate names the last match wins.
			if (GameObject.Find ("_KC Global Variable - do not destroy")) {
					GlobalVariables globalVariables = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ();
					int shopSpotCount = 0;
					if (shopSpotnumber > 0) 
					{
						foreach (string shopOrApp in listArray) 
						{
							if (debugOn)
		                    {
			                    Debug.Log ("Shopspot: My Picture Name Equal? " + shopOrApp + " = " + myPictureName + 
                                " lenght:" + listArray.Length);
		                    }
						
								if (shopOrApp + ".png" == myPictureName) {
									if (gameObject.name.Contains ("Android")) {
										tempImage = globalVariables.shopSpotsImgAndroid [shopSpotCount];
									} else if (gameObject.name.Contains ("IOS")) {
											tempImage = globalVariables.shopSpotsImgIOS [shopSpotCount];
									}else if (gameObject.name.Contains ("Windows")) {
										tempImage = globalVariables.shopSpotsImgWindows [shopSpotCount];
									} 
									
									assetsFound = true;
								}
							
						
							shopSpotCount++;
						}
					}
                }
				// Without a preloaded texture, the image is looked up in the local cache file
				// first, then as a Resources TextAsset, then downloaded.
				if (assetsFound == false) 
				{ 
						if ( debugOn )
					    {
						    Debug.Log( "Shopspot: Get Icon Image: " + pictureurl );
					    }
					    // A failed download or a missing preloaded image left no texture to load into.
					    if (tempImage == null)
					        tempImage = new Texture2D (128, 128, TextureFormat.RGBA32, false);
		                // Gets the path of a folder named shopspot, which holds cached pictures
		                // under their picture names.
		                string filePath				= KCSave.createdirectories("shopspot");
			
			            yield return new WaitForSeconds(0.1f);
			
			            // Resources path of a TextAsset that holds the raw image bytes for this
			            // picture.
			            string bundleName 		= "_QualatraBasic/sh/" + myPictureName;
			            string cachePictureName = Path.Combine(filePath, myPictureName);
			
			            // On a cache hit, the whole file is read into memory and decoded.
			            if(File.Exists(cachePictureName))
			            {
                            if ( debugOn )
		                    {
		                        Debug.Log( "Shopspot: Load it from Cache"  );
		                    } 
                            
                            byte[] cachedBytes= null;
                            FileStream cacheFile = File.OpenRead(cachePictureName);
                            cachedBytes= new byte[cacheFile.Length];
                            cacheFile.Read(cachedBytes, 0, (int)cacheFile.Length);
                            cacheFile.Close();
                            yield return new WaitForSeconds(0.1f);
                
                            tempImage.LoadImage( cachedBytes );

                        }
                        else
                        {
                            
                            // The TextAsset's bytes are passed to LoadImage as encoded image data.
                            UnityEngine.TextAsset assetVar = Resources.Load(bundleName) as UnityEngine.TextAsset;

                            yield return new WaitForSeconds(0.1f);
                        
				            if ( debugOn )
		                    {
		                        Debug.Log("Shopspot found int Resources???? " +  bundleName);
		                    }
		                    if ( assetVar != null )
		                    {
		                        if ( debugOn )
		                        {
		                            Debug.Log("Shopspot found in Resources: " +  bundleName);
		                        }
		                        tempImage.LoadImage( assetVar.bytes);
		                    }
                        
                        
		                    else
		                    {
		                        if ( debugOn )
		                        {
                    
		                            Debug.Log("Shopspot: Download from Server");
		                        }
    		                    KCWeb webInstance = KCWeb.Instance;
                                // The picture is downloaded with the same form; a success is
                                // written to the cache file, so the next load of this name is read
                                // from disk.
                                webInstance.retrieveBinary (pictureurl, postQueryForm, 4f, 15f, true);
                                
                                while (!webInstance.status)
                                    yield return null;
                                while (webInstance.status == true )
                                {
                        
                                    if (webInstance.error == null)
					                {
                                        
					                    // Saving File to Cache
				                                BinaryWriter binWriter = new BinaryWriter(File.OpenWrite (cachePictureName));
                                                binWriter.Write(webInstance.bytesResult);
                                                binWriter.Close();
				                                yield return new WaitForSeconds(0.1f);
				                                
				                                // Decodes the downloaded bytes into tempImage after
				                                // the copy on disk is written.
				                                tempImage.LoadImage( webInstance.bytesResult );
				                        
				                    }
				                    else
				                    {
				                
				                        // A failed download clears tempImage, so the banner keeps its
				                        // last image; the next load makes a new texture.
				                        tempImage = null;
				                
				                    }
				                    webInstance.destroyInstance();
				                    yield return null;
                		        }
                        
                            
                        }
				
                    }
                }

                // Clamp stops edge pixels from wrapping, and Apply uploads the texture; clearing
                // setShopSpot makes the next OnGUI call assign it to the button.
                if(tempImage != null)
                {
                    if ( debugOn )
		            {
		                Debug.Log("Shopspot: Image Loaded");
		            }
                    
                    tempImage.wrapMode = TextureWrapMode.Clamp;
                    tempImage.Apply();
                    shopSpotShow = true;
                    setShopSpot = false;
                }
		}
	}
	
	private void OnGUI ()
	{
		// OnGUI can run several times per frame; this block reveals the button once and schedules
		// reloads.
		if (shopSpotShow == true && premiumApp == false)
		{ 
			// Assigns the texture and makes the button opaque once per loaded image.
			if (setShopSpot == false)
			{
			    shopSpotButton.gameObject.SetActive (true);
                shopSpotButton.texture = tempImage;
                
                color.a = 1.0f;
                shopSpotButton.color = color;
                
                setShopSpot =  true;
            }

			// With a start at 100 s and an interval of 300 s, a reload starts after 400 s of real
			// time. The timer is reset before the coroutine starts, so later GUI calls do not
			// start a second one, and no reload starts while a redirect is pending.
			if ( loading == false &&	
			        timerForReload + waitTimeNextReload < Time.realtimeSinceStartup )
			{
				timerForReload = Time.realtimeSinceStartup;
				StartCoroutine(createIconList());				
			}
		}
		
		// Spinner drawn while a redirect is pending; it stops after 5 s or when the app resumes.
		if (loading == true )
	    {
	        deltaTimeStamp += Time.deltaTime;
	        if ( deltaTimeStamp > 5.0f )
	        {
	            loading = false;
	        }
	        
	        // The smaller ratio keeps the texture inside the screen and is then cut to a fifth; a
	        // 1920x1080 screen with a 256x256 texture gives ratios 7.5 and 4.22, so the spinner is
	        // drawn about 216 px square.
	        float heightRatio		= (float) Screen.height / loadImage.height;
            float widthRatio		= (float) Screen.width / loadImage.width; 
		    float ratioToUse		= 0.0f;
            if (heightRatio < widthRatio)
            {
                ratioToUse			= heightRatio;
            } else
            {
                
                ratioToUse			= widthRatio;
            }
	        
	        GUI.color    		= new Color (1.0f, 1.0f, 1.0f, 1.0f);
	        // RotateAroundPivot changes GUI.matrix, so it is saved here and restored at the end to
	        // keep other GUI drawing unrotated.
	        Matrix4x4 oldmatrix = GUI.matrix;
	        
	        
	        // Advances the angle at most once per 0.1 s of real time, however often OnGUI runs.
	        if ( savedTime < Time.realtimeSinceStartup)
	        {
	            
	            rotAngle += 30.0f;
	            if (rotAngle >= 360)
	            { 
	                rotAngle = 0;
	            }
		        savedTime = Time.realtimeSinceStartup + 0.1f;
	        }
	        
	        // Puts this drawing in front of other OnGUI layers.
	        GUI.depth			= setToFront;
            Vector2 center 		= new Vector2(Screen.width/2, Screen.height/2);
	        // The background is drawn before the rotation is set, so only the spinner turns; both
	        // rectangles are centered on the screen.
	        GUI.DrawTexture (new Rect (Screen.width / 2f - loadImage.width / 2f * ratioToUse / 5f,
                                   Screen.height / 2f - loadImage.height / 2f * ratioToUse / 5f,
                                   loadImage.width * ratioToUse / 5f,
                                   loadImage.height * ratioToUse / 5f), 
                                   backgroundTexture);
            // The rotation is applied to everything drawn after it, until the matrix is restored
            // below.
            GUIUtility.RotateAroundPivot(rotAngle, center);
            GUI.DrawTexture (new Rect (Screen.width / 2f - loadImage.width / 2f * ratioToUse / 5f,
                                   Screen.height / 2f - loadImage.height / 2f * ratioToUse / 5f,
                                   loadImage.width * ratioToUse / 5f,
                                   loadImage.height * ratioToUse / 5f), 
                                   loadImage);
            
			GUI.matrix = oldmatrix; 
	    }

	}

	/// <summary>
	/// Returning to the app, for example after the opened link, stops the spinner.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus == false)
		{
            loading = false;
        }
    }


	/// <summary>
	/// Shows the spinner for a fresh five seconds and asks the server which URL to open for the
	/// current picture.
	/// </summary>
	public void click ()
	{
		loading = true;
        deltaTimeStamp= 0.0f;
		StartCoroutine (getRedirect (myRedirectURL, myPictureName));
	}
	
	/// <summary>
	/// The picture name is sent both in the URL, e.g. "a.png" gives "redirect.pl?a.png", and as the
	/// redirect_id field; the server's text reply is opened as a URL.
	/// </summary>
	private IEnumerator getRedirect (string url, string query)
	{
		url = url + "?" + query;		

		WWWForm postQueryForm = new WWWForm ();
		string postQuery = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().global_app_query;
		// single key/value pair
		string[] pairs = postQuery.Split ('&');
		// Same query-to-form conversion as in createIconList, but without the version field.
		foreach (string pair_item in pairs){
    		string[] internalPair = pair_item.Split ('=');
            if (internalPair[0] != string.Empty ) 
		        postQueryForm.AddField (internalPair[0], internalPair[1]);
		}
        postQueryForm.AddField ("pl", "y");
        postQueryForm.AddField ("redirect_id", query);
		
        KCWeb webInstance = KCWeb.Instance;
        webInstance.retrieveText (url, postQueryForm, false, 2f, 5f);
		
		
		while (!webInstance.status)
			yield return null;
		while  (webInstance.status == true )
        {
            // On an error nothing is opened, and the spinner stops only on timeout or when the app
            // resumes.
            if (webInstance.error == null)
            {
		
		        string result = webInstance.textResult;
                if ( debugOn )
                {
                    Debug.Log("Shopspot: redirect URL: " + url + "\n\n-----\n\n" + result);
                }
                Application.OpenURL (result);
            }
    		webInstance.destroyInstance();
    		yield return null;
    	}
	}
}
