/*
 * Checks the rules the player-facing jobs depend on: icon weighting and placement, reload timing
 * and recovery after failed downloads, banner preloading with a failed entry, and when the rating
 * button appears. It also covers record keeping, costume wrap, offline play, and each way the
 * social panel closes, plus the web helper's error, timeout and retry paths. Tests that need
 * controlled downloads build a folder of PNGs with PromoData, publish it with Serve and set
 * STUB_WEB_BASE before Start. Requests are then answered from that folder while the logs still
 * show the promo server address. Private state is read through reflection, and a TCP listener that
 * never replies produces timeouts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// Builds a temporary tree android/ad/&lt;folder&gt; and writes a copy of the bundled sample
	/// PNG for each name plus ".png". It returns the tree's root for Serve to publish.
	/// </summary>
	static string PromoData(string folder, params string[] names)
	{
		string data = Directory.CreateTempSubdirectory("promo-data").FullName;
		string dir = Path.Combine(data, "android", "ad", folder);
		Directory.CreateDirectory(dir);
		byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "android", "ad", "appspot", "com.example.puzzle.png"));
		foreach (var n in names) File.WriteAllBytes(Path.Combine(dir, n + ".png"), png);
		return data;
	}

	[Fact]
	public void AppSpotWeightsTheFirstTenNamesOnly()
	{
		Start();
		// Only the first ten of the eleven names are weighted, the n-th repeated 11−n times. That
		// gives 10+9+…+1 = 55 entries: the first name 10 times, the tenth once, and the eleventh
		// never.
		string[] names = Enumerable.Range(1, 11).Select(i => "com.example.app" + i).ToArray();
		// The Global list is replaced before the menu reloads, so the icon builds its weighted
		// list from these names.
		Global.appSpotlistArrayAndroid = names;
		Global.appSpotNumberAndroid = 0;
		Application.LoadLevelAsync("SuperHeroBabyMenu");
		Run(2.2f);
		var icons = UnityEngine.Object.FindObjectsOfType(typeof(appSpot));
		// listArrayPrioClean is a private instance field, so it is read through reflection.
		var weighted = (string[])typeof(appSpot).GetField("listArrayPrioClean", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(icons[0]);
		Assert.Equal(55, weighted.Length);
		Assert.Equal(10, weighted.Count(n => n == names[0]));
		Assert.Equal(1, weighted.Count(n => n == names[9]));
		Assert.DoesNotContain(names[10], weighted);
	}

	[Theory]
	[InlineData(1080, 1920, 440f, false, 101.25f, 1818.75f)]
	[InlineData(2048, 1536, 132f, true, 87.16f, 1448.84f)]
	public void AppSpotPlacesAndSizesTheIconForTheScreen(int width, int height, float dpi, bool bottom, float centreX, float centreY)
	{
		Screen.width = width; Screen.height = height; Screen.dpi = dpi;
		Start();
		var icon = Get<appSpot>("Android AppSpot");
		// Only one corner flag is left set, so the icon takes that corner.
		icon.RightTop = false;
		icon.LeftTop = !bottom;
		icon.LeftBottom = bottom;
		if (!bottom) icon.marginTop = 211;
		RunUntil(() => Host.Drawn.Any(d => d.StartsWith("Button '' ")));
		// The extra 1.5 s lets the icon settle before its rectangle is read.
		Run(1.5f);
		var r = Drawn("Button '' ");
		Assert.Equal(centreX, r.x + r.width / 2, 0.5f);
		// The top case expects a centre y of (2+211+10)×8.4375 ≈ 1881.6, within 0.5 pixels.
		Assert.Equal(bottom ? centreY : (2 + 211 + 10) * 8.4375f, r.y + r.height / 2, 0.5f);
	}

	[Fact]
	public void AppSpotTakesTheReloadTimeFromTheList()
	{
		// The served list carries 12, which must come back as waitTimeNextReload once the icon has
		// loaded.
		int port = Serve(PromoData("appspot", "com.example.one"), 12);
		Environment.SetEnvironmentVariable("STUB_WEB_BASE", "http://127.0.0.1:" + port);
		Start();
		var icon = Get<appSpot>("Android AppSpot");
		RunUntil(() => Printed("Appspot: Image Loaded"));
		Assert.Equal(12f, icon.waitTimeNextReload);
		// The logged address is the promo server's, even though the image came from the local
		// folder.
		Assert.True(Printed("Appspot: Get Icon Image: https://android.promo-server.example/android/ad/appspot/com.example.one.png"));
	}

	[Fact]
	public void IconAndBannerLoadAgainAfterAFailedDownload()
	{
		// The same sample image is served as the icon and, copied, as the banner.
		string data = PromoData("appspot", "com.example.one");
		string servedIcon = Path.Combine(data, "android", "ad", "appspot", "com.example.one.png");
		string servedBanner = Path.Combine(data, "android", "ad", "shopspot", "com.example.two.png");
		Directory.CreateDirectory(Path.GetDirectoryName(servedBanner));
		File.Copy(servedIcon, servedBanner);
		Environment.SetEnvironmentVariable("STUB_WEB_BASE", "http://127.0.0.1:" + Serve(data, 5));
		Start();
		// A reload time of 2.5 s lets both failed and later reloads fit inside the waits.
		Get<appSpot>("Android AppSpot").waitTimeNextReload = 2.5f;
		Get<shopSpot>("Android ShopSpot").waitTimeNextReload = 2.5f;
		RunUntil(() => Printed("Appspot: Image Loaded") && Printed("Shopspot: Image Loaded"));
		string icon = Path.Combine(Application.persistentDataPath, "appspot", "com.example.one.png");
		string banner = Path.Combine(Application.persistentDataPath, "shopspot", "com.example.two.png");
		byte[] png = File.ReadAllBytes(icon);
		// Deleting both the cached and the served copies makes the next reload fail, whether it
		// downloads or reads the cache.
		foreach (var f in new[] { icon, banner, servedIcon, servedBanner }) File.Delete(f);
		// This waits until each spot has made its second attempt, whichever path it took.
		RunUntil(() => Count("Appspot: Download from Server") + Count("Appspot: Load it from Cache") == 2
			&& Count("Shopspot: Download from Server") + Count("Shopspot: Load it from Cache") == 2, 4f);
		// Restoring only the cache files lets a later reload succeed, which shows a failure does
		// not stop further reloads.
		File.WriteAllBytes(icon, png);
		File.WriteAllBytes(banner, png);
		RunUntil(() => Count("Appspot: Image Loaded") >= 2 && Count("Shopspot: Image Loaded") >= 2, 5f);
		Assert.True(Count("Appspot: Image Loaded") >= 2, "icon");
		Assert.True(Count("Shopspot: Image Loaded") >= 2, "banner");
	}

	[Fact]
	public void ShopSpotShowsThePreloadedImage()
	{
		Start();
		RunUntil(() => Global.shopSpotsImgAndroid.Count == 2);
		Application.LoadLevelAsync("SuperHeroBabyMenu");
		// One frame lets the new scene's objects exist before the banner is looked up.
		Host.Frame();
		var banner = Host.Objects.First(o => o.name == "ShopSpotButton").GetComponent<RawImage>();
		RunUntil(() => banner.texture != null, 4f);
		Assert.True(Printed("Shopspot: Get the listarray from shopspotpredownload - 2"));
		// The banner shows the very texture held in the shared list, so it is reused rather than
		// downloaded again.
		Assert.Contains(Global.shopSpotsImgAndroid, t => ReferenceEquals(t, banner.texture));
	}

	[Fact]
	public void PreDownloadKeepsANullForAFailedImage()
	{
		// The '#' name's image fails to load, but its name stays in the list.
		int port = Serve(PromoData("shopspot", "com.example.good", "com.example.gone#"));
		Environment.SetEnvironmentVariable("STUB_WEB_BASE", "http://127.0.0.1:" + port);
		Start();
		RunUntil(() => Global.shopSpotsImgAndroid.Count == 2);
		Assert.Equal(new[] { "com.example.gone#", "com.example.good" }, Global.shopSpotlistArrayAndroid);
		// The null keeps its slot, so names and images stay aligned by index.
		Assert.Null(Global.shopSpotsImgAndroid[0]);
		Assert.Equal(128, Global.shopSpotsImgAndroid[1].width);
	}

	[Theory]
	[InlineData(1, 0, -10, false)]
	[InlineData(0, 1, -10, false)]
	[InlineData(0, 0, 10, false)]
	[InlineData(0, 0, -10, true)]
	public void RatingStartButtonShowsOnlyAfterTheDeadlineUnratedWithAds(int stars, int noAds, int deadlineMinutes, bool shown)
	{
		PlayerPrefs.SetInt("kcstars", stars);
		PlayerPrefs.SetInt("nma", noAds);
		// The start time is stored as a DateTime tick count in string form.
		PlayerPrefs.SetString("kcStartTime", DateTime.Now.AddMinutes(deadlineMinutes).Ticks.ToString());
		Start();
		Run(0.05f);
		Assert.Equal(shown, Host.Objects.First(o => o.name == "RatingStartButton").activeSelf);
	}

	[Fact]
	public void RatingLanguageStepsThroughTheCycle()
	{
		// The system language is set before Start, and it chooses the first text.
		Application.systemLanguage = SystemLanguage.ChineseTraditional;
		Start();
		var rating = Get<RateItNow>("RateItNow");
		Run(0.05f);
		Text top = Host.Objects.First(o => o.name == "RatingTextTop").GetComponent<Text>();
		Assert.StartsWith("您喜歡", top.text);
		// Successive setLanguage calls keep the Chinese text once, then move to English, then to
		// German.
		rating.setLanguage();
		Assert.StartsWith("您喜歡", top.text);
		rating.setLanguage();
		Assert.StartsWith("HOW DO YOU LIKE", top.text);
		rating.setLanguage();
		Assert.StartsWith("WIE GEFÄLLT", top.text);
	}

	[Fact]
	public void EndSceneSavesEachBeatenRecordAndCheersWhenBothAre()
	{
		Start();
		PlayerPrefs.SetInt("CoinsRecord", 40);
		PlayerPrefs.SetInt("DistanceRecord", 200);
		PlayerPrefs.SetInt("CoinsCollected", 50);
		PlayerPrefs.SetInt("DistanceReach", 150);
		Application.LoadLevelAsync("SuperHeroBabyEnd");
		Run(0.05f);
		// In the first round the coins (50 over 40) beat their record but the distance (150 under
		// 200) does not. This gives "WELL DONE !" and saves only the coins record.
		Assert.Equal("WELL DONE !", Get<Text>("FeedBack").text);
		Assert.Equal(200, PlayerPrefs.GetInt("DistanceRecord"));
		Assert.Equal(50, PlayerPrefs.GetInt("CoinsRecord"));
		PlayerPrefs.SetInt("CoinsCollected", 60);
		PlayerPrefs.SetInt("DistanceReach", 250);
		Application.LoadLevelAsync("SuperHeroBabyEnd");
		Run(0.05f);
		// In the second round both values beat their records, so both are saved and the cheer
		// plays.
		Assert.Equal("NEW RECORD !!!", Get<Text>("FeedBack").text);
		Assert.Equal(250, PlayerPrefs.GetInt("DistanceRecord"));
		Assert.Equal(60, PlayerPrefs.GetInt("CoinsRecord"));
		// The record label shows the previous record, 200 m, beside the new distance of 250 m.
		Assert.Equal("200 m", Get<Text>("DistanceRecordFeedBack").text);
		Assert.Equal("250 m", Get<Text>("DistanceFeedBack").text);
		Assert.True(Printed("AudioSource: BabyVoice plays Yippie"));
	}

	[Fact]
	public void NextCostumeWrapsToTheFirst()
	{
		Start();
		// Seven clicks return to 0, so the cycle has seven costumes, matching Previous wrapping to
		// 6.
		for (int i = 0; i < 7; i++) Click("NextButton");
		Assert.Equal(0, Get<UIManagerScript>("UIManager").CurrentHero);
		Assert.Equal(Color.white, Get<Renderer>("Squirrel").sharedMaterials[0].colors["_SpecularColor"]);
	}

	[Fact]
	public void WithoutNetworkTheGameLoadsWithoutTheAdvert()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		Start();
		Run(0.05f);
		// Without network the login button is not shown.
		Assert.False(GameObject.Find("LoginButton"));
		Click("PlayButton");
		// One frame is enough for the game scene to load, with no advert.
		Host.Frame();
		Assert.False(Printed("QualatraVideoAds: advert shown"));
		Assert.Equal("SuperHeroBabyGame", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void SettingsDialogOpensAndCloses()
	{
		Start();
		Click("OpenSettingsButton");
		// Opening the dialog enables its animator and shows it while the start button hides.
		// Closing reverses this.
		Assert.True(Get<Animator>("SettingsDialog").enabled);
		Assert.False(Get<Animator>("SettingsDialog").GetBool("isHidden"));
		Assert.True(Get<Animator>("StartButton").GetBool("isHidden"));
		Click("CloseSettingsButton");
		Assert.True(Get<Animator>("SettingsDialog").GetBool("isHidden"));
		Assert.False(Get<Animator>("SettingsButton").GetBool("isHidden"));
	}

	[Fact]
	public void SocialPanelRestoresTimeAndRaycastersOnEveryClose()
	{
		Start();
		// A half turn about y places the panel's object at z −5.3, checked to 3 decimals.
		Camera.main.transform.rotation = new Quaternion(0, 1, 0, 0);
		Click("SocialButton");
		Run(0.1f);
		Assert.Equal(-5.3f, GameObject.Find("RayBan Object (Social Menu)").transform.position.z, 3);
		// Cancel, Escape and 'more' each close the panel and must leave time at 1 and socialActive
		// false.
		Tap(Drawn("Button 'cancel'"));
		Run(0.1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Get<GraphicRaycaster>("Canvas").enabled);
		Assert.False(GameObject.Find("RayBan Object (Social Menu)"));
		Assert.False(Get<socialNetworks>("SocialNetworks").socialActive);

		Click("SocialButton");
		Run(0.1f);
		Host.Key(KeyCode.Escape);
		Run(0.1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Get<socialNetworks>("SocialNetworks").socialActive);

		Click("SocialButton");
		Run(0.1f);
		// 'more' restores time and raycasting at once, before its link opens.
		Tap(Drawn("Button 'more'"));
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Get<GraphicRaycaster>("Canvas").enabled);
		RunUntil(() => Printed("OpenURL: "), 3f);
		// The search joins the listed package ids with " OR ", with spaces encoded as %20.
		Assert.True(Printed("OpenURL: market://search?q=com.example.puzzle%20OR%20com.example.racer%20OR%20com.example.zoo"));
	}

	[Fact]
	public void SocialPanelClosesWhenTimeWasAlreadyStopped()
	{
		Start();
		// Time is stopped before the panel opens, and closing must leave it at 0 rather than set
		// it to 1.
		Time.timeScale = 0;
		Click("SocialButton");
		Run(0.1f);
		Tap(Drawn("Button 'cancel'"));
		Run(0.1f);
		Assert.False(Get<socialNetworks>("SocialNetworks").socialActive);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void DestroyedSidePanelDuplicateNoLongerFollowsSceneChanges()
	{
		Start();
		// Reloading the menu must leave a single SidePlanesUI.
		Application.LoadLevelAsync("SuperHeroBabyMenu");
		Run(0.05f);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(SidePlanesUI)));
		Application.LoadLevelAsync("SuperHeroBabyGame");
		Run(0.05f);
		// The level log appears once, so the destroyed copy no longer reacts to scene loads.
		Assert.Equal(1, Count("Actual Level: 2"));
	}

	[Fact]
	public void WebHelperGivesTheHttpErrorWithoutRetrying()
	{
		var web = QualatraWeb.KCWeb.Instance;
		web.retrieveBinary("https://android.promo-server.example/android/ad/appspot/missing.png", new WWWForm(), 4f, 10f, true);
		// The loop stops at 8 s of real time. Finishing under 2 s shows that the 404 arrived
		// without waiting for a timeout or retry.
		var clock = Stopwatch.StartNew();
		while (!web.status && clock.Elapsed.TotalSeconds < 8) Run(0.02f);
		Assert.StartsWith("404", web.error);
		Assert.True(clock.Elapsed.TotalSeconds < 2);
	}

	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 3)]
	public void WebHelperTimesOutAndRetriesWhileAsked(bool retry, int attempts)
	{
		// Port 0 takes a free port. The listener accepts connections but never answers, so each
		// request times out.
		var silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		int accepted = 0;
		// A background thread counts accepted connections through Interlocked, since the count is
		// read on the test thread. Stop makes AcceptSocket throw SocketException, which ends the
		// thread.
		new Thread(() => { try { while (true) { silent.AcceptSocket(); Interlocked.Increment(ref accepted); } } catch (SocketException) { } }) { IsBackground = true }.Start();
		Environment.SetEnvironmentVariable("STUB_WEB_BASE", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
		var web = QualatraWeb.KCWeb.Instance;
		// Without retry one connection is expected; with retry, three before the timeout is
		// reported.
		web.retrieveText("https://android.promo-server.example/list.pl", new WWWForm(), retry, 0.5f, 1.2f);
		while (!web.status) Run(0.02f);
		silent.Stop();
		Assert.Equal("timeout", web.error);
		Assert.Equal(attempts, accepted);
	}
}
