// Stand-in for the Google Play Games plug-in and its service: no Google server is reached. One local player
// signs in, whose id is the setting GPGS_PLAYER_ID; leaderboards, achievements and saved games are kept in
// memory by the platform instance for the process. The boards and the picker are printed, not shown.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public bool SavedGamesEnabled { get; private set; }

		public class Builder
		{
			bool savedGames;

			public Builder EnableSavedGames()
			{
				savedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { SavedGamesEnabled = savedGames };
			}
		}
	}

	public enum LeaderboardStart
	{
		PlayerCentered
	}

	public enum LeaderboardCollection
	{
		Public
	}

	public enum LeaderboardTimeSpan
	{
		AllTime
	}

	public class LeaderboardScoreData
	{
		public IScore PlayerScore { get; internal set; }
	}

	public class Achievement
	{
		public bool IsUnlocked { get; internal set; }
		public int CurrentSteps { get; internal set; }
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SelectUIStatus
	{
		SavedGameSelected,
		UserClosedUI
	}

	public enum SavedGameRequestStatus
	{
		Success,
		AuthenticationError
	}

	public enum DataSource
	{
		ReadCacheOrNetwork
	}

	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime
	}

	public interface ISavedGameMetadata
	{
		string Filename { get; }
	}

	public struct SavedGameMetadataUpdate
	{
		public struct Builder
		{
			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate();
			}
		}
	}

	public interface ISavedGameClient
	{
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static string LocalPlayerId = Environment.GetEnvironmentVariable("GPGS_PLAYER_ID") ?? "local-player";
		public static bool DebugLogEnabled;

		readonly PlayGamesClientConfiguration configuration;
		readonly LocalUser user = new LocalUser();
		readonly Dictionary<(string board, string player), long> bestScores = new Dictionary<(string, string), long>();
		readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
		readonly SavedGameClient savedGames;

		PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			this.configuration = configuration;
			savedGames = new SavedGameClient(user);
		}

		public static PlayGamesPlatform Instance { get; private set; }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Instance = new PlayGamesPlatform(configuration);
		}

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null)
			{
				InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
			}
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser => user;

		public ISavedGameClient SavedGame => configuration.SavedGamesEnabled ? savedGames : null;

		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			bestScores.TryGetValue((leaderboardId, user.id), out long best);
			callback(new LeaderboardScoreData { PlayerScore = new Score(best, user.id) });
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated)
			{
				bestScores.TryGetValue((board, user.id), out long best);
				bestScores[(board, user.id)] = Math.Max(best, score);
				Debug("score " + score + " reported to " + board);
			}
			callback(user.authenticated);
		}

		public Achievement GetAchievement(string achievementId)
		{
			if (!achievements.TryGetValue(achievementId, out Achievement achievement))
			{
				achievement = new Achievement();
				achievements[achievementId] = achievement;
			}
			return achievement;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated && progress >= 100.0)
			{
				GetAchievement(achievementID).IsUnlocked = true;
				Debug("achievement " + achievementID + " unlocked");
			}
			callback(user.authenticated);
		}

		public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
		{
			if (user.authenticated)
			{
				GetAchievement(achievementId).CurrentSteps += steps;
				Debug("achievement " + achievementId + " +" + steps + " steps");
			}
			callback(user.authenticated);
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			Console.WriteLine("Leaderboard " + leaderboardId + ":");
			foreach (KeyValuePair<(string board, string player), long> entry in bestScores)
			{
				if (entry.Key.board == leaderboardId)
				{
					Console.WriteLine("  " + entry.Key.player + " " + entry.Value);
				}
			}
		}

		public void ShowAchievementsUI()
		{
			Console.WriteLine("Achievements:");
			foreach (KeyValuePair<string, Achievement> entry in achievements)
			{
				Console.WriteLine("  " + entry.Key + ": " + (entry.Value.IsUnlocked ? "unlocked" : "locked") + ", " + entry.Value.CurrentSteps + " steps");
			}
		}

		public void SignOut()
		{
			user.authenticated = false;
			Debug("signed out");
		}

		static void Debug(string message)
		{
			if (DebugLogEnabled)
			{
				Console.WriteLine("GPGS: " + message);
			}
		}

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
			public string id { get; private set; } = "";

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				id = LocalPlayerId;
				PlayGamesPlatform.Debug("signed in as " + id);
				callback(true);
			}
		}

		class Score : IScore
		{
			public Score(long value, string userID)
			{
				this.value = value;
				this.userID = userID;
			}

			public long value { get; }
			public string userID { get; }
		}

		class Metadata : ISavedGameMetadata
		{
			public string Filename { get; set; }
		}

		// Saved games by name; the picker selects the first one there is, else it reports itself closed.
		class SavedGameClient : ISavedGameClient
		{
			readonly LocalUser user;
			readonly Dictionary<string, byte[]> games = new Dictionary<string, byte[]>();

			public SavedGameClient(LocalUser user)
			{
				this.user = user;
			}

			public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
			{
				foreach (string name in games.Keys)
				{
					callback(SelectUIStatus.SavedGameSelected, new Metadata { Filename = name });
					return;
				}
				callback(SelectUIStatus.UserClosedUI, null);
			}

			public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				if (user.authenticated)
				{
					callback(SavedGameRequestStatus.Success, new Metadata { Filename = filename });
				}
				else
				{
					callback(SavedGameRequestStatus.AuthenticationError, null);
				}
			}

			public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
			{
				games.TryGetValue(metadata.Filename, out byte[] data);
				completedCallback(SavedGameRequestStatus.Success, data ?? new byte[0]);
			}

			public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				games[metadata.Filename] = (byte[])updatedBinaryData.Clone();
				PlayGamesPlatform.Debug("saved game " + metadata.Filename + " committed");
				callback(SavedGameRequestStatus.Success, metadata);
			}
		}
	}
}
