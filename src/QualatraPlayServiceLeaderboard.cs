using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Play-service login on "_KCPlayServiceController": signs in, then loads the player's rank on the
/// leaderboard and the player's picture for UIManagerScript.
/// </summary>
public class QualatraPlayServiceLeaderboard : MonoBehaviour
{
	public string LeaderboardID = "leaderboard_distance";
	public bool Connected;
	// The login button's label.
	public string connectionStatus = "Sign in";
	public int PlayerRank;
	public Sprite GooglePlayerSprite;

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	public void ConncetButtonPress ()
	{
		if (Connected)
			return;
		connectionStatus = "Signing in...";
		Social.localUser.Authenticate (success => {
			Connected = success;
			if (!success) {
				connectionStatus = "Sign in";
				return;
			}
			connectionStatus = "Signed in";
			Social.LoadScores (LeaderboardID, scores => {
				foreach (IScore score in scores) {
					if (score.userID == Social.localUser.id)
						PlayerRank = score.rank;
				}
			});
			Texture2D image = Social.localUser.image;
			if (image != null)
				GooglePlayerSprite = Sprite.Create (image, new Rect (0, 0, image.width, image.height), new Vector2 (0.5f, 0.5f));
		});
	}

	public void ShowArchivments ()
	{
		Social.ShowAchievementsUI ();
	}

	public void ShowLB ()
	{
		Social.ShowLeaderboardUI ();
	}
}
