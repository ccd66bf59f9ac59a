/*
 * Connects the game to Google Play Games: Awake configures and activates the platform with saved
 * games enabled, and the public methods wrap sign-in, leaderboards, achievements and cloud saves.
 * SignInCall first probes the network with a web request and authenticates only if it gets a
 * response. A successful sign-in loads the player's leaderboard entry and reconciles it with the
 * top score stored in GameData. Most calls do nothing unless the local user is authenticated. The
 * saving flag set by GPGSSaveGame or GPGSLoadGame is read by OnSavedGameSelected once the picker
 * returns.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using System;

public class GPGSController : MonoBehaviour
{
	#region System
	
	public static GPGSController current_gpgscontroller;
	
	public string LeaderboardID;
	
	public string[] Achievement;
	
	/// <summary>
	/// Filled by the leaderboard load, and livescore is also set after each score report.
	/// </summary>
	public int livescore;
	
	public string liveplayerid;
	
	public string GameBundleIdentifier;
	/// <summary>
	/// Overwritten by each achievement call before use.
	/// </summary>
	private string AchievementID;
	private bool saving;
	
	void Awake()
	{
		current_gpgscontroller = this;
		
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		
		PlayGamesPlatform.InitializeInstance(config) ;
		
	
		
		PlayGamesPlatform.DebugLogEnabled = true;
		
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
	}
	
	public void SignInCall()
	{
		// Cancels any connection check still pending, so only the latest sign-in request goes on.
		StopAllCoroutines();

		StartCoroutine ( checkInternetConnection((isConnected) =>
		                                         {
			if(isConnected)
			{
				Social.localUser.Authenticate ((bool success) => {
					if (success) 
					{
						InitializeScoreCard ();
						
					} else {
						
					}
				});
			}
			else
			{
			}
		}));
	}
	
	
	
	IEnumerator checkInternetConnection(Action<bool> action)
	{
		WWW www = new WWW ("http://google.com");
		yield return www;
		// Any request error counts as offline, and the callback runs only after the request
		// finishes.
		if (www.error != null) {
			action(false);
		} else {
			action(true);
		}
	}
	#endregion

	#region ScoreCard
	void InitializeScoreCard()
	{
		
		GameData.current_gamedata.GetGameData();
		
		
		// A player-centered query with one row returns just the player's own all-time public
		// entry.
		PlayGamesPlatform.Instance.LoadScores(
			
			LeaderboardID,
			LeaderboardStart.PlayerCentered,
			1,
			LeaderboardCollection.Public,
			LeaderboardTimeSpan.AllTime,
			(LeaderboardScoreData data) => {
				// The score value is truncated to int. A player with no entry yet, or a failed load,
				// has no PlayerScore and counts as the signed-in player with a score of 0.
				livescore = data.PlayerScore == null ? 0 : (int)data.PlayerScore.value;
				
				liveplayerid = data.PlayerScore == null ? Social.localUser.id : data.PlayerScore.userID;
			
				// For the same player the higher score wins: a server 120 against a local 100 is
				// stored locally, while a server 80 against a local 100 posts 100.
				if(liveplayerid == GameData.current_gamedata.CurrentPlayerID)
				{
					
					if(livescore > GameData.current_gamedata.TopScore)
					{
					GameData.current_gamedata.AddTopScore(livescore, liveplayerid);
					}
					else
					{
					GPGSPostScoreToLeaderboard(GameData.current_gamedata.TopScore);
					}
				}
				else
				{
					// For a different player the local stats are cleared and the server's score is
					// adopted.
					GameData.current_gamedata.ClearAndInitializePlayerStat();
							GameData.current_gamedata.AddTopScore(livescore, liveplayerid);
					
					if(UIController.current_uicontroller != null)
					{
						UIController.current_uicontroller.UpdatePlayerStatusUI();
					}
				

				}
		
				if(UIController.current_uicontroller != null)
				{
					UIController.current_uicontroller.UpdatePlayerStatusUI();
				}

				StopAllCoroutines();
			
		});
	}

	public void GPGSShowLeaderboard()
	{
		if (Social.localUser.authenticated) {
			
			
			PlayGamesPlatform.Instance.ShowLeaderboardUI (LeaderboardID);
		}
	}


	public void GPGSShowAchivement()
	{
		if(Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
	}

	public void GPGSUnlockAchievementCall(int AchievementNo)
	{
		if(Social.localUser.authenticated)
		{
			// AchievementNo indexes the Inspector-set Achievement array, and an index out of range
			// throws.
			AchievementID = Achievement[AchievementNo];

			// Reporting 100 percent unlocks the achievement, and ones already unlocked are
			// skipped.
			if(PlayGamesPlatform.Instance.GetAchievement(AchievementID).IsUnlocked == false)
			{
			   
			  
				Social.ReportProgress(AchievementID, 100.0f, (bool success) => {
					// handle success or failure
					if(success)
					{
					}
					else
					{
					}
				});
					
			}

		}
	}

	public void GPGSIncrementAchievementCall(int AchievementNo, int steps)
	{
		if(Social.localUser.authenticated)
		{
			AchievementID = Achievement[AchievementNo];

			if(PlayGamesPlatform.Instance.GetAchievement(AchievementID).IsUnlocked == false)
			{

				// Adds steps to an incremental achievement that is not yet unlocked.
				PlayGamesPlatform.Instance.IncrementAchievement(AchievementID, steps, (bool success) => {
					if(success)
					{

					}
					else
					{
					   
					}
				});
			}
		}
	}

	public void GPGSSaveGame()
	{
		saving = true;
		GPG_CloudSaveSystem.Instance.SaveToCloud ();
	}

	public void GPGSLoadGame()
	{
		saving = false;
		ShowSavedGameSelectUI ();
		
	}

	private void ShowSavedGameSelectUI() {
		// show saved games UI only if the user is signed in
		if (Social.localUser.authenticated) {
			// The picker lists one save and allows neither creating nor deleting.
			uint maxNumToDisplay = 1;
			bool allowCreateNew = false;
			bool allowDelete = false;
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.ShowSelectSavedGameUI("Select saved game",
			                                      maxNumToDisplay,
			                                      allowCreateNew,
			                                      allowDelete,
			                                      OnSavedGameSelected);
		} else {
			// When not signed in, this starts sign-in instead, and the picker is not reopened
			// afterward.
			SignInCall ();
		}
	}
	
	private void OnSavedGameSelected (SelectUIStatus status, ISavedGameMetadata game) {
		// On cancel or error nothing is saved or loaded.
		if (status == SelectUIStatus.SavedGameSelected) {
			// handle selected game save
			if (saving) 
			{
				GPG_CloudSaveSystem.Instance.SaveToCloud ();
			} 
			else 
			{
				GPG_CloudSaveSystem.Instance.LoadFromCloud ();
			}
		} else {
			// handle cancel or error
		}
	}

	public void GPGSPostScoreToLeaderboard(int Score)
	{
		if(Social.localUser.authenticated)
		{
			Social.ReportScore (Score, LeaderboardID, (bool success) => 
			                    {
				                    	// livescore takes the posted score whether or not the
				                    	// report succeeded.
				                    	livescore = Score;
				
			});
		}
	}

	
	public void SignOutCall()
	{
		PlayGamesPlatform.Instance.SignOut();
	}

	#endregion

}
