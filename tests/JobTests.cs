/*
 * Each test boots the game with Start, advances simulated time with Run, RunUntil or Host.Frame,
 * acts through clicks, taps or keys, and then checks what the host recorded as drawn or printed,
 * along with scene objects, PlayerPrefs and the Global lists. Printed and RunUntil match on
 * partial log text, so a check such as "OpenURL: " passes once any link has been opened. The tests
 * cover the promo icon and banner, the shared banner lists, the panels that pause the game, the
 * costume menu, sign-in, and the visual effects.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, run from the start as the example wires the scenes.</summary>
public class JobTests : GameTest
{
	[Fact]
	public void AppSpotShowsAnIconAndOpensItsStoreLink()
	{
		Start();
		// The icon is drawn as a GUI button with an empty label, so its drawn entry starts with
		// "Button '' ". Waiting for that entry avoids reading a position before the first layout.
		RunUntil(() => Host.Drawn.Any(d => d.StartsWith("Button '' ")));
		var icon = Drawn("Button '' ");
		// GUI rectangles count y from the top, so an x past half the width and a y under a quarter
		// of the height place the icon in the right-top corner.
		Assert.True(icon.x > Screen.width / 2 && icon.y < Screen.height / 4, "right top: " + icon);
		Tap(icon);
		// The link can open some frames after the tap, so up to 3 simulated seconds are allowed.
		RunUntil(() => Printed("OpenURL: "), 3f);
		// The package is taken from the last icon-image log line as its final '/' segment without
		// ".png". For example, ".../com.example.racer.png" gives "com.example.racer".
		string picked = Host.Lines.Last(l => l.Contains("Appspot: Get Icon Image")).Split('/').Last().Replace(".png", "");
		Assert.True(Printed("OpenURL: market://details?id=" + picked), picked);
		// A spinner texture is drawn while the link opens.
		Assert.Contains(Host.Drawn, d => d.StartsWith("Texture spinner "));
	}

	[Fact]
	public void ShopSpotShowsTheBannerAndOpensItsLink()
	{
		Start();
		// The banner is a RawImage whose texture stays null until its image has loaded.
		var banner = Host.Objects.First(o => o.name == "ShopSpotButton").GetComponent<RawImage>();
		RunUntil(() => banner.texture != null);
		// The shown banner is 256 pixels wide and fully opaque.
		Assert.Equal(256, banner.texture.width);
		Assert.Equal(1f, banner.color.a);
		Click("ShopSpotButton");
		RunUntil(() => Printed("OpenURL: "), 3f);
		// Only the start shared by the package names is matched, so a link to either listed banner
		// passes.
		Assert.True(Printed("OpenURL: market://details?id=com.example.co"));
	}

	[Fact]
	public void ShopSpotPreDownloadFillsTheGlobalListsOnce()
	{
		Start();
		// Both banner images must reach the shared list before its number and names are checked.
		RunUntil(() => Global.shopSpotsImgAndroid.Count == 2);
		Assert.Equal(300, Global.shopSpotNumberAndroid);
		Assert.Equal(new[] { "com.example.coins", "com.example.costumes" }, Global.shopSpotlistArrayAndroid);
		Assert.All(Global.shopSpotsImgAndroid, t => Assert.Equal(128, t.height));
		// Downloaded images are also cached under persistentDataPath/shopspot, named by package.
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "shopspot", "com.example.coins.png")));
		// Loading another scene must not leave a second predownloader, so exactly one instance has
		// to remain.
		Application.LoadLevelAsync("SuperHeroBabyEnd");
		Run(0.1f);
		Assert.Single(Object.FindObjectsOfType(typeof(shopSpotPreDownload)));
	}

	[Fact]
	public void SocialPanelFreezesTimeAndOpensTheChosenLink()
	{
		Start();
		// Opening the panel sets timeScale to 0 and disables the canvas raycaster, so the UI
		// behind it ignores clicks.
		Click("SocialButton");
		Run(0.1f);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Get<GraphicRaycaster>("Canvas").enabled);
		Tap(Drawn("Button 'google'"));
		// Picking a network opens its link and restores time and raycasting before any further
		// frame runs.
		Assert.True(Printed("OpenURL: https://plus.google.com/"));
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Get<GraphicRaycaster>("Canvas").enabled);
		Run(0.1f);
		// One frame later the panel's buttons are no longer drawn.
		Assert.DoesNotContain(Host.Drawn, d => d.StartsWith("Button 'google'"));
	}

	[Fact]
	public void RatingAfterThePostAdOpensAndAnyCloseQuits()
	{
		// The star count is stored before Start so the rating flow can read it. The analytics line
		// reports it back as stars=4.
		PlayerPrefs.SetInt("kcstars", 4);
		Start();
		Application.LoadLevelAsync("PrePostAd");
		Run(0.1f);
		Assert.True(GameObject.Find("RatingPanel").activeSelf);
		Assert.Equal("HOW DO YOU LIKE THIS APP?\nRATE IT NOW!", Get<Text>("RatingTextTop").text);
		Click("RatingOk");
		Assert.True(Printed("Analytics: rating button=ok stars=4"));
		// Rating after the ad stores kcRatingPostad as 1, and the application quits about 1.5
		// seconds later.
		Assert.Equal(1, PlayerPrefs.GetInt("kcRatingPostad"));
		Run(1.5f);
		Assert.True(Host.Quit);
	}

	[Fact]
	public void MenuChangesCostumeAndStartsTheGameThroughTheAdvert()
	{
		Start();
		// Previous from the first costume wraps to index 6, the last one, which tints the specular
		// colour cyan (0,1,1,1).
		Click("PreviousButton");
		Run(0.1f);
		Assert.Equal(6, Get<UIManagerScript>("UIManager").CurrentHero);
		Assert.Equal(new Color(0, 1, 1, 1), Get<Renderer>("Squirrel").sharedMaterials[0].colors["_SpecularColor"]);
		Assert.True(Printed("AudioSource: DressChangingAudio plays DressChange"));
		Assert.True(Get<Animator>("SuperHero").GetBool("Spin"));
		// Play shows the video advert, then loads the game scene and stores the hero type.
		Click("PlayButton");
		Run(0.1f);
		Assert.True(Printed("QualatraVideoAds: advert shown"));
		Assert.Equal("SuperHeroBabyGame", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal("SuperBaby", PlayerPrefs.GetString("HeroType"));
	}

	[Fact]
	public void PlayServiceSignsInAndShowsRankAndAvatar()
	{
		Start();
		// A score of 500 is reported before sign-in, and the rank later reads 1.
		Social.ReportScore(500, "leaderboard_distance", ok => { });
		Run(0.1f);
		// A GameObject converts to false when Find returns null, so the leaderboard button is
		// absent before sign-in.
		Assert.False(GameObject.Find("LeaderboardButton"));
		Click("LoginButton");
		Run(0.1f);
		Assert.Equal("Signed in", Get<Text>("LoginButtonText").text);
		Click("RankButton");
		Assert.Equal("1", Get<Text>("RankText").text);
		// Fetching the rank also loads the player's avatar into PlayerSprite.
		Assert.NotNull(Get<UIManagerScript>("UIManager").PlayerSprite);
		Click("AchievementsButton");
		Click("LeaderboardButton");
		Assert.True(Printed("Social: achievements UI") && Printed("Social: leaderboard UI"));
	}

	[Fact]
	public void AppListOpensTheStorePageByIdOrSpriteName()
	{
		Start();
		// One entry carries a package id and the other only a sprite name. Both still open a store
		// page.
		Click("AppListGame");
		Click("AppListGameBySprite");
		Assert.True(Printed("OpenURL: market://details?id=com.example.puzzle"));
		Assert.True(Printed("OpenURL: market://details?id=com.example.racer"));
	}

	[Fact]
	public void BackKeyRunsTheExitButton()
	{
		Start();
		// Escape runs the exit button's action, which removes AppList.
		Host.Key(KeyCode.Escape);
		Run(0.1f);
		Assert.False(GameObject.Find("AppList"));
	}

	[Fact]
	public void SidePanelsShowOnListedScenesInLandscape()
	{
		Start();
		Run(0.1f);
		// The first child of SidePlanes is the left panel, and it is hidden at the starting screen
		// size.
		var left = GameObject.Find("SidePlanes").transform.GetChild(0).gameObject;
		Assert.False(left.activeSelf);
		// Landscape 1920×1080 shows the panel on a listed scene. The game scene is not listed, so
		// it hides again there.
		Screen.width = 1920; Screen.height = 1080;
		Run(0.1f);
		Assert.True(left.activeSelf);
		Application.LoadLevelAsync("SuperHeroBabyGame");
		Run(0.1f);
		Assert.False(left.activeSelf);
	}

	[Fact]
	public void TextGradientTintsEachGlyphFromBottomToTop()
	{
		Start();
		Run(0.1f);
		var v = Get<Text>("Title").vertices;
		// "COSTUMES" has 8 glyphs with four vertices each, which gives 32 vertices.
		Assert.Equal(4 * "COSTUMES".Length, v.Count);
		// Vertices 4 to 7 form the second glyph's quad, which takes yellow at one end and red at
		// the other.
		Assert.Equal(new Color32(255, 255, 0, 255), v[4].color);
		Assert.Equal(new Color32(255, 0, 0, 255), v[7].color);
	}

	[Fact]
	public void SetDirtyRebuildsTheTextEveryFrame()
	{
		Start();
		Run(0.1f);
		// The colour is changed without any rebuild call, yet the next frame already shows the new
		// vertex colour.
		Get<UITextGradient>("Title").m_color1 = new Color(0, 0, 1, 1);
		Host.Frame();
		Assert.Equal(new Color32(0, 0, 255, 255), Get<Text>("Title").vertices[0].color);
	}

	[Fact]
	public void WingsFlapWhileFlyingAndFoldWhenNot()
	{
		Start();
		var wings = Get<SkinnedMeshRenderer>("Wings");
		// Sample records the weight each frame for 1.5 s. A peak of at least 100 and a dip of at
		// most 5 after the first 30 samples show full flaps.
		var weights = Sample(1.5f, () => wings.GetBlendShapeWeight(0));
		Assert.True(weights.Max() >= 100 && weights.Skip(30).Min() <= 5, weights.Min() + ".." + weights.Max());
		// When flight stops, the wings fold to a weight of 0 or less within 0.8 s.
		Get<FlappyWings>("Wings").Fly = false;
		Run(0.8f);
		Assert.True(wings.GetBlendShapeWeight(0) <= 0);
	}

	[Fact]
	public void EyesBlinkOncePerIntervalAndWink()
	{
		Start();
		var eyes = Get<SkinnedMeshRenderer>("Eyes");
		// Both blend shapes are summed, so 200 means both eyes are shut at once. The last sample
		// must show them open again.
		var weights = Sample(5.5f, () => eyes.GetBlendShapeWeight(0) + eyes.GetBlendShapeWeight(1));
		Assert.Equal(200, weights.Max());
		Assert.Equal(0, weights.Last());
		var twinker = Get<Eye_Twinker>("Eyes");
		// CloseLeftEye flags a one-eye wink that closes only the left shape.
		twinker.CloseLeftEye();
		Assert.True(twinker.leftEye && twinker.OneEyeTwinker);
		Run(0.1f);
		Assert.Equal(100, eyes.GetBlendShapeWeight(0));
		Assert.Equal(0, eyes.GetBlendShapeWeight(1));
		// After about a second the wink ends and the left eye reopens.
		Run(1.1f);
		Assert.False(twinker.leftEye);
		Assert.Equal(0, eyes.GetBlendShapeWeight(0));
	}

	[Fact]
	public void WebHelperPostsTheFormAndKeepsTheAnswer()
	{
		var web = QualatraWeb.KCWeb.Instance;
		// The request runs over later frames, so status is still false right after the call.
		web.retrieveText("https://android.promo-server.example/android/ad/appspot/appspot_list.pl", new WWWForm(), 4f, 10f);
		Assert.False(web.status);
		// The loop runs at most 300 steps of 0.02 s, which is 6 simulated seconds.
		for (int i = 0; i < 300 && !web.status; i++) Run(0.02f);
		Assert.Null(web.error);
		// The answer is a number followed by comma-separated package names.
		Assert.Equal("300,com.example.puzzle,com.example.racer,com.example.zoo", web.textResult);
		// destroyInstance removes the helper's KCWeb object, which is gone after one frame.
		web.destroyInstance();
		Run(0.02f);
		Assert.False(GameObject.Find("KCWeb"));
	}
}
