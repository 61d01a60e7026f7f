/*
 * Owns the player's save data. Awake sets the frame rate, builds the save path, optionally wipes
 * the file and then loads it; Start registers the Firebase Remote Config defaults. Saving
 * serializes PlayerData to text with XSerializer, encodes its UTF-8 bytes as Base64 and overwrites
 * the file, and loading reverses those steps. A missing or unreadable save falls back to a new
 * PlayerData, and Initialize runs on every loaded or new instance. The game is saved on quit and
 * when the rating prompt is answered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Firebase.RemoteConfig;
using Serialization;
using UnityEngine;
using Firebase.Analytics;
using GameManager;
using Player;
using Object = System.Object;

namespace Assets.Scripts.GameManager
{
	public class GameLogicController : global::GameManager.Singleton<GameLogicController>
	{
        public PlayerData PlayerData
        {
            get; private set;
        }

		private string playerDataPath;
		
        public bool debug_delete_save;

        public void SaveGame()
		{
	        var xSerial = new XSerializer(typeof(PlayerData));
	        var playerDataString = xSerial.Serialize(PlayerData);

	        File.WriteAllText(playerDataPath, Convert.ToBase64String(Encoding.UTF8.GetBytes(playerDataString)));
		}

        private void LoadGame()
        {
            if(File.Exists(playerDataPath))
            {
	            var xSerial = new XSerializer(typeof(PlayerData));
                try
                {
                    var fromFile = Encoding.UTF8.GetString(Convert.FromBase64String(File.ReadAllText(playerDataPath)));
                    PlayerData = xSerial.Deserialize<PlayerData>(fromFile);
                }
                catch (Exception)
                {
                    // A failure while reading, Base64 decoding or deserializing lands here. The
                    // file stays on disk until the next SaveGame overwrites it.
                    FirebaseAnalytics.LogEvent("deserialization_error");
                    PlayerData = new PlayerData();
                }
            }
            else
            {
                PlayerData = new PlayerData();
            }
            
            // Runs for loaded and fresh data alike.
            PlayerData.Initialize();
        }

        private void WipeSave()
        {
            if(File.Exists(playerDataPath))
            {
                File.Delete(playerDataPath);
            }
        }

        public void GameRatedOrDeclinedToRate()
        {
            PlayerData.CanRateGame = false;
            SaveGame();
        }

        public bool CanRateGame()
        {
            var stats = PlayerData.PlayerStats;
            // The prompt is offered only while the flag is still set and at least one achievement
            // has been explored.
            return PlayerData.CanRateGame && stats.ExploredAchievementsCount > 0;
        }

		void Awake()
		{
            Application.targetFrameRate = 60;
		    playerDataPath = Application.persistentDataPath + "/_playerData.dat";
			// The wipe happens before LoadGame, so a wiped save loads as a new PlayerData.
			if(debug_delete_save)WipeSave();
		    LoadGame();
		}

	    void Start()
        {
            SetupRemoteConfig();
        }

        private void SetupRemoteConfig()
        {
            var defaults = new Dictionary<string, System.Object>
            {
                { "ads_disabled", false },
                { "admob_video_id", AdManager.VIDEO_ID },
                { "admob_rewarded_video_id", AdManager.REWARDED_VIDEO_ID },
                { "ads_after_game_count", 3 },
                { "free_coins_amount", 400 },
                { "ad_reward_amount", 700 }
            };
            // AdManager reads ads_disabled, admob_video_id, admob_rewarded_video_id and
            // ads_after_game_count through GetValue. These defaults give those keys values when
            // nothing else has been set.
            FirebaseRemoteConfig.SetDefaults(defaults);
        }

        private void OnApplicationQuit()
        {
            SaveGame();
        }
    }
}
