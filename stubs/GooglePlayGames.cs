// Stand-in for the Google Play Games plug-in and its service: no Google server is reached. One local player
// signs in, whose id is the setting GPGS_PLAYER_ID. Each player's leaderboard bests, achievements and saved
// games are kept, as the service keeps them, in one file (the setting PLAYGAMES_PATH, playgames.txt in the
// working folder by default), read when the platform is set up and written on each change. The boards and
// the picker are printed, not shown.
using System;
using System.Collections.Generic;
using System.IO;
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
		public static string Path = Environment.GetEnvironmentVariable("PLAYGAMES_PATH") ?? "playgames.txt";

		readonly PlayGamesClientConfiguration configuration;
		readonly LocalUser user = new LocalUser();
		readonly Dictionary<(string board, string player), long> bestScores = new Dictionary<(string, string), long>();
		readonly Dictionary<(string player, string id), Achievement> achievements = new Dictionary<(string, string), Achievement>();
		readonly Dictionary<(string player, string name), byte[]> games = new Dictionary<(string, string), byte[]>();
		readonly SavedGameClient savedGames;

		PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			this.configuration = configuration;
			savedGames = new SavedGameClient(this);
			if (!File.Exists(Path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(Path))
			{
				string[] parts = line.Split('\t');
				switch (parts[0])
				{
				case "score":
					bestScores[(parts[2], parts[1])] = long.Parse(parts[3]);
					break;
				case "achievement":
					achievements[(parts[1], parts[2])] = new Achievement { IsUnlocked = parts[3] == "1", CurrentSteps = int.Parse(parts[4]) };
					break;
				case "game":
					games[(parts[1], parts[2])] = Convert.FromBase64String(parts[3]);
					break;
				}
			}
		}

		void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<(string board, string player), long> entry in bestScores)
			{
				lines.Add("score\t" + entry.Key.player + "\t" + entry.Key.board + "\t" + entry.Value);
			}
			foreach (KeyValuePair<(string player, string id), Achievement> entry in achievements)
			{
				lines.Add("achievement\t" + entry.Key.player + "\t" + entry.Key.id + "\t" + (entry.Value.IsUnlocked ? "1" : "0") + "\t" + entry.Value.CurrentSteps);
			}
			foreach (KeyValuePair<(string player, string name), byte[]> entry in games)
			{
				lines.Add("game\t" + entry.Key.player + "\t" + entry.Key.name + "\t" + Convert.ToBase64String(entry.Value));
			}
			File.WriteAllLines(Path, lines);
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

		/// <summary>
		/// Only PlayerScore is filled, and start, rowCount, collection and timeSpan are ignored.
		/// The plug-in instead returns the board's rows according to those arguments.
		/// </summary>
		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			// A player with no score on the board yet has no entry, as on the service.
			bool found = bestScores.TryGetValue((leaderboardId, user.id), out long best);
			callback(new LeaderboardScoreData { PlayerScore = found ? new Score(best, user.id) : null });
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated)
			{
				bestScores.TryGetValue((board, user.id), out long best);
				bestScores[(board, user.id)] = Math.Max(best, score);
				Save();
				Debug("score " + score + " reported to " + board);
			}
			callback(user.authenticated);
		}

		public Achievement GetAchievement(string achievementId)
		{
			if (!achievements.TryGetValue((LocalPlayerId, achievementId), out Achievement achievement))
			{
				achievement = new Achievement();
				achievements[(LocalPlayerId, achievementId)] = achievement;
			}
			return achievement;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated && progress >= 100.0)
			{
				GetAchievement(achievementID).IsUnlocked = true;
				Save();
				Debug("achievement " + achievementID + " unlocked");
			}
			callback(user.authenticated);
		}

		public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
		{
			if (user.authenticated)
			{
				GetAchievement(achievementId).CurrentSteps += steps;
				Save();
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
			foreach (KeyValuePair<(string player, string id), Achievement> entry in achievements)
			{
				if (entry.Key.player == LocalPlayerId)
				{
					Console.WriteLine("  " + entry.Key.id + ": " + (entry.Value.IsUnlocked ? "unlocked" : "locked") + ", " + entry.Value.CurrentSteps + " steps");
				}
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

			/// <summary>
			/// Always succeeds without any network call in this stub, unlike the plug-in, whose
			/// sign-in can fail and call back false.
			/// </summary>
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

		// The player's saved games by name; the picker selects the first one there is, else it reports itself closed.
		class SavedGameClient : ISavedGameClient
		{
			readonly PlayGamesPlatform platform;
			readonly LocalUser user;

			public SavedGameClient(PlayGamesPlatform platform)
			{
				this.platform = platform;
				user = platform.user;
			}

			public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
			{
				foreach ((string player, string name) in platform.games.Keys)
				{
					if (player == LocalPlayerId)
					{
						callback(SelectUIStatus.SavedGameSelected, new Metadata { Filename = name });
						return;
					}
				}
				callback(SelectUIStatus.UserClosedUI, null);
			}

			/// <summary>
			/// The source and strategy are ignored, and any name opens with Success once signed in.
			/// The plug-in fetches the file and resolves conflicting versions using the strategy.
			/// </summary>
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
				platform.games.TryGetValue((LocalPlayerId, metadata.Filename), out byte[] data);
				completedCallback(SavedGameRequestStatus.Success, data ?? new byte[0]);
			}

			/// <summary>
			/// updateForMetadata is ignored here, whereas the plug-in applies its description,
			/// playtime and cover image to the saved game.
			/// </summary>
			public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				platform.games[(LocalPlayerId, metadata.Filename)] = (byte[])updatedBinaryData.Clone();
				platform.Save();
				PlayGamesPlatform.Debug("saved game " + metadata.Filename + " committed");
				callback(SavedGameRequestStatus.Success, metadata);
			}
		}
	}
}
