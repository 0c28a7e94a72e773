using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace VRTunnelRace.Data {
	// Loads and saves the player's Data in a file in the app's data folder
	public class DataManager {

		private static DataManager instance;
		private static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static DataManager Instance() {
			if (instance == null)
				instance = new DataManager();
			return instance;
		}

		private string FilePath {
			get { return Path.Combine(Application.persistentDataPath, "data.json"); }
		}

		// The saved Data, or a new player's when nothing is saved yet
		public Data LoadData() {
			if (!File.Exists(FilePath))
				return NewPlayer();
			return JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath), options);
		}

		public void SaveData(Data data) {
			File.WriteAllText(FilePath, JsonSerializer.Serialize(data, options));
		}

		// Nothing bought, the Classic theme with every texture on, no credits
		private Data NewPlayer() {
			ThemeManager themes = ThemeManager.instance;
			return new Data() {
				IndexThemeStatus = new List<List<bool>> {
					AllOn(themes.DefaultThemes.Length),
					AllOn(themes.Themes1.Length),
					AllOn(themes.Themes2.Length),
					AllOn(themes.Themes3.Length)
				}
			};
		}

		private List<bool> AllOn(int count) {
			List<bool> row = new List<bool>();
			for (int i = 0; i < count; i++)
				row.Add(true);
			return row;
		}
	}
}
