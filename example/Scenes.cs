// The host's part: the game's scenes, built in code as the editor would have laid them out.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
	static readonly List<GameObject> made = new List<GameObject>();

	/// <summary>
	/// Objects are made inactive and switched on when their scene is complete, so that each script
	/// wakes with its references set, as when a scene file loads.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent);
		g.SetActive(false);
		if (active) made.Add(g);
		return g;
	}

	static Action Scene(Action build)
	{
		return () => {
			build();
			foreach (var g in made) g.SetActive(true);
			made.Clear();
		};
	}

	static Texture2D Blank(string name, int width, int height)
	{
		return new Texture2D(width, height, TextureFormat.RGBA32, false) { name = name };
	}

	static Text MakeText(string name, Transform parent, string text = "")
	{
		var t = Make(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static GameObject MakeButton(string name, Transform parent, Action onClick)
	{
		var g = Make(name, parent);
		g.AddComponent<Button>().onClick.AddListener(() => onClick());
		return g;
	}

	/// <summary>Names the scenes in build order, makes the objects kept over scene loads and opens the menu.</summary>
	public static void Start()
	{
		Host.Scenes.Add(new("PrePostAd", Scene(PrePostAd)));
		Host.Scenes.Add(new("SuperHeroBabyMenu", Scene(Menu)));
		Host.Scenes.Add(new("SuperHeroBabyGame", () => { }));
		Host.Scenes.Add(new("SuperHeroBabyEnd", Scene(End)));

		var global = Make("_KC Global Variable - do not destroy").AddComponent<GlobalVariables>();
		global.global_app_query = "app=example&os=android";
		Make("shopSpotPreDownload").AddComponent<shopSpotPreDownload>().debugOn = true;
		Make("_KCPlayServiceController").AddComponent<QualatraPlayServiceLeaderboard>();
		Make("QualatraVideoAds").AddComponent<QualatraVideoAds>();
		Scene(() => { })();
		Host.LoadScene("SuperHeroBabyMenu");
	}

	/// <summary>The scene the game's exit path opens after the post-ad.</summary>
	static void PrePostAd()
	{
		GameObject.Find("_KC Global Variable - do not destroy").GetComponent<GlobalVariables>().global_postpread = "postad";
		Rating(Make("Canvas").transform);
	}

	static void Rating(Transform canvas)
	{
		var holder = Make("RateItNow", canvas);
		var rating = holder.AddComponent<RateItNow>();
		rating.debugOn = true;
		var panel = Make("RatingPanel", canvas, false);
		rating.myPanel = panel;
		rating.textTop = MakeText("RatingTextTop", panel.transform);
		rating.textStar = MakeText("RatingTextStar", panel.transform);
		rating.text1 = MakeText("RatingText1", panel.transform);
		rating.text2 = MakeText("RatingText2", panel.transform);
		rating.text3 = MakeText("RatingText3", panel.transform);
		rating.text4 = MakeText("RatingText4", panel.transform);
		rating.text5 = MakeText("RatingText5", panel.transform);
		MakeButton("RatingStar", panel.transform, rating.Clicked);
		rating.okButton = MakeButton("RatingOk", panel.transform, () => rating.deactivateRating("ok"));
		rating.ok = MakeText("RatingOkText", rating.okButton.transform);
		rating.rateButton = MakeButton("RatingRate", panel.transform, () => rating.deactivateRating("rate"));
		rating.rateIt = MakeText("RatingRateText", rating.rateButton.transform);
		MakeButton("RatingLater", panel.transform, () => rating.deactivateRating("later"));
		MakeButton("RatingLanguage", panel.transform, rating.setLanguage);
		rating.startButton = MakeButton("RatingStartButton", canvas, rating.activateRating);
		rating.myEventSystem = Make("EventSystem");
		rating.myEventSystem.AddComponent<EventSystem>();
	}

	static UIManagerScript Hero(out GameObject hero)
	{
		hero = Make("SuperHero");
		var ui = Make("UIManager").AddComponent<UIManagerScript>();
		ui.SuperHero = hero.AddComponent<Animator>();
		ui.SuperHeroRenderer = hero.AddComponent<SkinnedMeshRenderer>();
		ui.HeroController = hero.AddComponent<SuperHeroBabyController>();
		ui.HeroController.HeroName = "SuperBaby";
		ui.UseGameService = true;
		return ui;
	}

	static void Menu()
	{
		Make("Main Camera").AddComponent<Camera>().gameObject.AddComponent<ResizeCamera>();
		var canvas = Make("Canvas").transform;
		canvas.gameObject.AddComponent<GraphicRaycaster>();

		GameObject hero;
		var ui = Hero(out hero);
		ui.MaximumHeros = 6;
		ui.startButton = Make("StartButton", canvas).AddComponent<Animator>();
		ui.settingsButton = Make("SettingsButton", canvas).AddComponent<Animator>();
		ui.dialog = Make("SettingsDialog", canvas).AddComponent<Animator>();
		ui.dialog.enabled = false;
		ui.DressChange = new AudioClip { name = "DressChange" };
		ui.DressChangingAudio = Make("DressChangingAudio").AddComponent<AudioSource>();
		ui.MaterialToAffect = Make("Squirrel").AddComponent<Renderer>();
		ui.MaterialToAffect.sharedMaterials = new[] { new Material("Squirrel") };
		ui.SquirrelTexture = new Color32[] {
			new Color32(255, 255, 255, 255), new Color32(255, 0, 0, 255), new Color32(0, 255, 0, 255), new Color32(0, 0, 255, 255),
			new Color32(255, 255, 0, 255), new Color32(255, 0, 255, 255), new Color32(0, 255, 255, 255) };
		var login = MakeButton("LoginButton", canvas, ui.ConnectGooglePS);
		ui.LoginButtonText = MakeText("LoginButtonText", login.transform);
		ui.GoogleButtons = new[] { login };
		ui.GooglePlayServiceButtons = new[] {
			MakeButton("AchievementsButton", canvas, ui.ShowArchievements), MakeButton("LeaderboardButton", canvas, ui.ShowLeaderboard),
			MakeButton("RankButton", canvas, ui.DisplayPlayerRank) };
		ui.RankINT = MakeText("RankText", canvas);
		ui.avatar = Make("Avatar", canvas).AddComponent<Image>();
		MakeButton("PreviousButton", canvas, ui.PreviousHero);
		MakeButton("NextButton", canvas, ui.NextHero);
		MakeButton("PlayButton", canvas, ui.StartGame);
		MakeButton("QuickPlayButton", canvas, ui.GameStart);
		MakeButton("OpenSettingsButton", canvas, ui.OpenSettings);
		MakeButton("CloseSettingsButton", canvas, ui.CloseSettings);

		var wings = Make("Wings", hero.transform).AddComponent<FlappyWings>();
		wings.Morpher = wings.gameObject.AddComponent<SkinnedMeshRenderer>();
		wings.Multiplier = 200;
		wings.Fly = true;

		var eyes = Make("Eyes", hero.transform).AddComponent<Eye_Twinker>();
		eyes.CharacterMorpher = eyes.gameObject.AddComponent<SkinnedMeshRenderer>();
		eyes.TwinkerInterval = 5;
		eyes.EyeCloseTime = 1;
		eyes.EyeMorphCannelL = 0;
		eyes.EyeMorphCannelR = 1;

		var title = MakeText("Title", canvas, "COSTUMES");
		var gradient = title.gameObject.AddComponent<UITextGradient>();
		gradient.m_angle = 90;
		gradient.m_color1 = new Color(1, 1, 0, 1);
		gradient.m_color2 = new Color(1, 0, 0, 1);
		title.gameObject.AddComponent<SetDirty>();

		var sides = Make("SidePlanes");
		Make("LeftPlane", sides.transform);
		Make("RightPlane", sides.transform);
		var planes = sides.AddComponent<SidePlanesUI>();
		planes.ActivatesOnLevel = new[] { 1, 3 };
		planes.OnDebug = true;

		var icon = Make("Android AppSpot").AddComponent<appSpot>();
		icon.RightTop = true;
		icon.marginOverall = 2;
		icon.iconSize = 20;
		icon.loadImage = Blank("spinner", 64, 64);
		icon.backgroundTexture = Blank("spinner background", 64, 64);
		icon.debugOn = true;

		var banner = Make("Android ShopSpot").AddComponent<shopSpot>();
		banner.loadImage = Blank("spinner", 64, 64);
		banner.backgroundTexture = Blank("spinner background", 64, 64);
		banner.debugOn = true;
		banner.shopSpotButton = MakeButton("ShopSpotButton", canvas, banner.click).AddComponent<RawImage>();

		var social = Make("SocialNetworks").AddComponent<socialNetworks>();
		social.imageBackground = Blank("social panel", 256, 128);
		social.Middle = true;
		social.imageSizeLandscape = 1;
		social.imageSizePortrait = 1;
		social.rayban = true;
		MakeButton("SocialButton", canvas, () => social.socialActive = true);

		var appList = Make("AppList", canvas);
		appListLoadGame byId = null, bySprite = null;
		byId = MakeButton("AppListGame", appList.transform, () => byId.onClick("com.example.puzzle")).AddComponent<appListLoadGame>();
		var spriteButton = MakeButton("AppListGameBySprite", appList.transform, () => bySprite.onClick(""));
		spriteButton.AddComponent<Image>().sprite = Sprite.Create(Blank("com.example.racer", 128, 128), new Rect(0, 0, 128, 128), new Vector2(0.5f, 0.5f));
		bySprite = spriteButton.AddComponent<appListLoadGame>();
		MakeButton("AppListExit", appList.transform, () => appList.SetActive(false)).AddComponent<appListExit>();
		Rating(canvas);
	}

	static void End()
	{
		var canvas = Make("Canvas").transform;
		GameObject hero;
		var ui = Hero(out hero);
		ui.EndScene = true;
		ui.FeedBack = MakeText("FeedBack", canvas);
		ui.CoinsFeedBack = MakeText("CoinsFeedBack", canvas);
		ui.DistanceFeedBack = MakeText("DistanceFeedBack", canvas);
		ui.CoinsRecordFeedBack = MakeText("CoinsRecordFeedBack", canvas);
		ui.DistanceRecordFeedBack = MakeText("DistanceRecordFeedBack", canvas);
		ui.Yippie = new AudioClip { name = "Yippie" };
		ui.BabyVoice = Make("BabyVoice").AddComponent<AudioSource>();
		ui.avatar = Make("Avatar", canvas).AddComponent<Image>();
		ui.GooglePlayServiceButtons = new[] { MakeButton("LeaderboardButton", canvas, ui.ShowLeaderboard) };
		MakeButton("MenuButton", canvas, ui.Menu);
		MakeButton("PlayAgainButton", canvas, ui.StartGame);
	}
}
