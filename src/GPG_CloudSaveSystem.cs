/*
 * Moves GameData's progress string to and from a single Play Games saved game. SaveToCloud and
 * LoadFromCloud first put the UI into its saving or loading state, then open the saved game
 * through OpenSavedGame, then commit or read the bytes as UTF-8. The open callback, the commit
 * callback and the read callback each end in SavingLoadingDone, whether or not they succeeded.
 * Instance is created lazily on first use.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using System.Text;

/// <summary>
/// Keeps the progress string of GameData in one Google Play Games saved game.
/// </summary>
public class GPG_CloudSaveSystem
{
	private static GPG_CloudSaveSystem instance;
	private const string SavedGameName = "GameData";

	public static GPG_CloudSaveSystem Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GPG_CloudSaveSystem ();
			}
			return instance;
		}
	}

	public bool Authenticated
	{
		get { return Social.localUser.authenticated; }
	}

	public void SaveToCloud()
	{
		UIController.current_uicontroller.SavingUI ();

		OpenSavedGame ((ISavedGameMetadata game) => {
			// The progress string is stored as UTF-8 bytes; LoadFromCloud decodes it the same way
			// before handing it to SetGameData.
			byte[] data = Encoding.UTF8.GetBytes (GameData.current_gamedata.GetSavedGameDataString ());
			SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder ().Build ();
			PlayGamesPlatform.Instance.SavedGame.CommitUpdate (game, update, data, (SavedGameRequestStatus status, ISavedGameMetadata saved) => {
				UIController.current_uicontroller.SavingLoadingDone ();
			});
		});
	}

	public void LoadFromCloud()
	{
		UIController.current_uicontroller.LoadingUI ();

		OpenSavedGame ((ISavedGameMetadata game) => {
			PlayGamesPlatform.Instance.SavedGame.ReadBinaryData (game, (SavedGameRequestStatus status, byte[] data) => {
				// A saved game that was never written reads back empty and leaves the progress as it is.
				if (status == SavedGameRequestStatus.Success && data.Length > 0)
				{
					GameData.current_gamedata.SetGameData (Encoding.UTF8.GetString (data));
					UIController.current_uicontroller.UpdatePlayerStatusUI ();
				}
				UIController.current_uicontroller.SavingLoadingDone ();
			});
		});
	}

	private void OpenSavedGame(Action<ISavedGameMetadata> opened)
	{
		// Conflicting copies of the save are resolved by keeping the one with the longest
		// playtime. On any status other than Success, opened is never called, so SavingLoadingDone
		// is called here to clear the indicator that SaveToCloud or LoadFromCloud switched on.
		PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution (SavedGameName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (SavedGameRequestStatus status, ISavedGameMetadata game) => {
			if (status == SavedGameRequestStatus.Success)
			{
				opened (game);
			}
			else
			{
				UIController.current_uicontroller.SavingLoadingDone ();
			}
		});
	}
}
