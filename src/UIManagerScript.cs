/*
 * Runs the menu and end-of-run screens, chosen by EndScene. At the end of a run, Start reads the
 * run's distance and coins from PlayerPrefs, saves any new bests, fills the result texts and plays
 * a cheer. On the menu, the hero buttons cycle CurrentHero, which Update turns into a material
 * colour each frame. Update also shows or hides the play-service and network buttons every frame.
 * StartGame and Menu store a scene name under "SceneToLoad" and may request a video advert;
 * QualatraVideoAdFinished then loads that stored scene.
 */
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.UI;

public class UIManagerScript : MonoBehaviour {

	public Animator startButton;
	public Animator settingsButton;
	public Animator dialog;
	public Animator SuperHero;
	public SkinnedMeshRenderer SuperHeroRenderer;
	public SuperHeroBabyController HeroController;
	public int CurrentHero;
	public int MaximumHeros;
	public bool EndScene;
	public Text FeedBack;
	public Text CoinsFeedBack;
	public Text DistanceFeedBack;
	public Text CoinsRecordFeedBack;
	public Text DistanceRecordFeedBack;
	int Distance;
	int Coins;
	int RecordDistance;
	int RecordCoins;
	public GameObject SpinParticle;
	public Transform EffectPosition;
	public bool GoToMenu;
	public AudioClip Yippie;
	public AudioSource BabyVoice;
	public AudioClip DressChange;
	public AudioSource DressChangingAudio;
	public GameObject[] GooglePlayServiceButtons;
	/// <summary>
	/// Set only when UseGameService is true, by looking up "_KCPlayServiceController" by name; the
	/// button handlers and DisplayPlayerRank use it without a null check.
	/// </summary>
	QualatraPlayServiceLeaderboard KCPS;
	public Text LoginButtonText;
	public GameObject[] GoogleButtons;
	public Image avatar;
	public Rect avatarRect;
	public Vector2 avatarPivot;
	public Sprite PlayerSprite;
	public Text RankINT;
	public bool SquirrelGame;
	public bool UseGameService;
	public Renderer MaterialToAffect;
	public Color32[] SquirrelTexture;
	// Use this for initialization
	void Start () {
		
		if (UseGameService)
		{
		if (KCPS == null)
		{ KCPS = GameObject.Find("_KCPlayServiceController").GetComponent<QualatraPlayServiceLeaderboard>();
		}}
		if (EndScene) {

			// Restores the hero chosen before the run, which StartGame, GameStart or Menu saved
			// under "HeroType".
			HeroController.HeroName = PlayerPrefs.GetString ("HeroType");
			GoToMenu = false;

			Distance = PlayerPrefs.GetInt ("DistanceReach");
			Coins = PlayerPrefs.GetInt ("CoinsCollected");
			RecordDistance = PlayerPrefs.GetInt ("DistanceRecord");
			RecordCoins = PlayerPrefs.GetInt ("CoinsRecord");

			// "NEW RECORD" is shown only when coins and distance both beat their stored bests; a
			// value that beats its own best is saved either way.
			if ((Coins > RecordCoins) && (Distance > RecordDistance)) {
				PlayerPrefs.SetInt ("DistanceRecord", Distance);
				PlayerPrefs.SetInt ("CoinsRecord", Coins);
				FeedBack.text = "NEW RECORD !!!";
				SuperHero.SetBool("Yippie", true);
			} else {
				if (Coins > RecordCoins) PlayerPrefs.SetInt ("CoinsRecord", Coins);
				if (Distance > RecordDistance) PlayerPrefs.SetInt ("DistanceRecord", Distance);
				FeedBack.text = "WELL DONE !";
				SuperHero.SetBool("Yippie", true);
			}

			// The record texts show the bests read before this run was saved. For example, with a
			// stored best of 100 coins and a run of 120, this text shows 100, the coins text shows
			// 120, and the stored best becomes 120.
			CoinsRecordFeedBack.text = RecordCoins.ToString ();
			DistanceRecordFeedBack.text = RecordDistance.ToString () + " m";

			DistanceFeedBack.text = Distance.ToString () + " m";
			CoinsFeedBack.text = Coins.ToString ();
			BabyVoice.GetComponent<AudioSource> ().clip = Yippie;
			BabyVoice.GetComponent<AudioSource> ().Play ();
			avatar.sprite = PlayerSprite;

		} else {
			// On the menu the index starts at 0 and a default scene is stored, so an advert
			// callback always has a scene to load.
			CurrentHero = 0;
			PlayerPrefs.SetString("SceneToLoad","SuperHeroBabyGame");
		}
	}
	public void ConnectGooglePS(){
		KCPS.ConncetButtonPress ();

	}

	public void ShowArchievements(){
		KCPS.ShowArchivments ();

	}

	public void ShowLeaderboard(){
		KCPS.ShowLB ();
	}

	public void PreviousHero(){
		DressChangingAudio.clip = DressChange;
		DressChangingAudio.GetComponent<AudioSource>().Play();
		// Wraps from 0 to MaximumHeros, so valid indices run from 0 to MaximumHeros inclusive;
		// MaximumHeros 6 gives seven heroes.
		if (CurrentHero>0) {
			CurrentHero--;
		}else{CurrentHero = MaximumHeros;}
		NewDressAni();
	}
	public void NextHero(){
		DressChangingAudio.clip = DressChange;
		DressChangingAudio.GetComponent<AudioSource>().Play();
		// Wraps forward from MaximumHeros back to 0, mirroring PreviousHero.
		if (CurrentHero<MaximumHeros) {
			CurrentHero++;
		}else{CurrentHero = 0;}
		NewDressAni();
	}

	public void NewDressAni(){
		// FixedUpdate clears this flag once the animator reaches Base.Spin, so each call plays the
		// spin once.
		SuperHero.SetBool("Spin",true);

	}

	public void DisplayPlayerRank(){
		RankINT.text=KCPS.PlayerRank.ToString();
		// This sprite reaches the avatar image only through Start in the end scene.
		PlayerSprite=KCPS.GooglePlayerSprite;
	}


	// Update is called once per frame
	void Update () {
		if (UseGameService)
		{
			{
				if (KCPS == null)
				{ KCPS = GameObject.Find("_KCPlayServiceController").GetComponent<QualatraPlayServiceLeaderboard>();
				}}

		// Checked every frame, so the service buttons follow the connection state as it changes.
		if (KCPS.Connected)
			
		{
			foreach(GameObject GooglePlayServiceButton in GooglePlayServiceButtons)
			{
				GooglePlayServiceButton.SetActive(true);
			}
			
		}
		
		else
		{
			foreach(GameObject GooglePlayServiceButton in GooglePlayServiceButtons)
			{
				GooglePlayServiceButton.SetActive(false);
			}
		}}

		if (EndScene==false) {

			// With no network every Google button is hidden; with a network but no game service,
			// only the first one is hidden.
			if (Application.internetReachability == NetworkReachability.NotReachable) {

				foreach(GameObject GoogleButton in GoogleButtons)
				{
					GoogleButton.SetActive(false);
				}


			}
			else if (UseGameService){
				foreach(GameObject GoogleButton in GoogleButtons)
				{
					GoogleButton.SetActive(true);
				}
			}
			else{
				GoogleButtons[0].SetActive(false);
			}
			
			if (UseGameService)
			{

			// Looked up by name again on every menu frame before the status text is copied.
			KCPS=GameObject.Find("_KCPlayServiceController").GetComponent<QualatraPlayServiceLeaderboard>();
			LoginButtonText.text=KCPS.connectionStatus;
			}

			// Each hero index from 0 to 6 picks its colour from SquirrelTexture; any other index
			// leaves the colour as it was. Because sharedMaterials is used, every renderer sharing
			// that material changes too.
			if (CurrentHero == 0) {
				MaterialToAffect.sharedMaterials[0].SetColor("_SpecularColor", SquirrelTexture[0]);
			}
			if (CurrentHero == 1) {
				MaterialToAffect.sharedMaterials[0].SetColor("_SpecularColor", SquirrelTexture[1]);
			}
			if (CurrentHero == 2) {
				MaterialToAffect.sharedMaterials[0].SetColor("_SpecularColor", SquirrelTexture[2]);
			}
			if (CurrentHero == 3) {
				MaterialToAffect.sharedMaterials[0].SetColor("_SpecularColor", SquirrelTexture[3]);
			}
			if (CurrentHero == 4) {
				MaterialToAffect.sharedMaterials[0].SetColor("_SpecularColor", SquirrelTexture[4]);
			}
			if (CurrentHero == 5) {
				MaterialToAffect.sharedMaterials[0].SetColor("_SpecularColor", SquirrelTexture[5]);
			}
			if (CurrentHero == 6) {
				MaterialToAffect.sharedMaterials[0].SetColor("_SpecularColor", SquirrelTexture[6]);
			}
			
		
		}

		if (SquirrelGame==false) {
			// Fixed blend-shape weights are set again every frame when this is not the squirrel
			// game.
			SuperHeroRenderer.SetBlendShapeWeight (9, 30);
			SuperHeroRenderer.SetBlendShapeWeight (4, 8);
			SuperHeroRenderer.SetBlendShapeWeight (29, 50);
			SuperHeroRenderer.SetBlendShapeWeight (30, 50);
		}

	}

	void FixedUpdate()
	{
		
		// Each flag is reset once its state is entered, so the flag set in Start or NewDressAni
		// starts that animation only once.
		if (SuperHero.GetCurrentAnimatorStateInfo (0).IsName ("Base.Yippie")) {
			SuperHero.SetBool ("Yippie", false);
		}
		if (SuperHero.GetCurrentAnimatorStateInfo (0).IsName ("Base.Spin")) {
			SuperHero.SetBool ("Spin", false);
		}
		if (SuperHero.GetCurrentAnimatorStateInfo (0).IsName ("Base.ThumpUp")) {
			SuperHero.SetBool ("ThumpUp", false);
		}
	}
	
	public void OpenSettings(){
		startButton.SetBool("isHidden", true);
		settingsButton.SetBool("isHidden", true);
		// The dialog animator is enabled here before its isHidden flag is cleared.
		dialog.enabled=true;
		dialog.SetBool ("isHidden", false);
	}
	
	public void CloseSettings(){
		startButton.SetBool("isHidden", false);
		settingsButton.SetBool("isHidden", false);
		dialog.SetBool ("isHidden", true);
	}

	public void QualatraVideoAdFinished(bool videoPlayStatus){
		// videoPlayStatus is ignored; the scene is read from "SceneToLoad", which StartGame, Menu
		// or Start wrote.
		Application.LoadLevelAsync (PlayerPrefs.GetString ("SceneToLoad"));
	}

	public void StartGame(){
		
		PlayerPrefs.SetString ("HeroType", HeroController.HeroName);
		PlayerPrefs.SetString("SceneToLoad","SuperHeroBabyGame");

		// An advert is attempted only on carrier or local network; with no network, or with no
		// QualatraVideoAds object, the scene loads at once.
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			if (GameObject.Find ("QualatraVideoAds")) {
				// Only the message is sent here, with this GameObject as its argument; the scene
				// loads when QualatraVideoAdFinished is called.
				GameObject.Find ("QualatraVideoAds").SendMessage ("QualatraShowVideoAd", gameObject);
			} else {
				QualatraVideoAdFinished (true);
			}
		} 


		else {QualatraVideoAdFinished(true);}
	}

	public void GameStart(){
		PlayerPrefs.SetString ("HeroType", HeroController.HeroName);
		// Loads the game scene directly, with no advert and without writing "SceneToLoad".
		Application.LoadLevelAsync ("SuperHeroBabyGame");
	}

	public void Menu(){
		PlayerPrefs.SetString ("HeroType", HeroController.HeroName);
		// Follows the same advert path as StartGame, but returns to the menu scene.
		PlayerPrefs.SetString("SceneToLoad","SuperHeroBabyMenu");
		if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			if (GameObject.Find ("QualatraVideoAds")) {	
				GameObject.Find ("QualatraVideoAds").SendMessage ("QualatraShowVideoAd", gameObject);
			} else {
				QualatraVideoAdFinished (true);
			}
		} 
		
		
		else {QualatraVideoAdFinished(true);}
		
	}
}
