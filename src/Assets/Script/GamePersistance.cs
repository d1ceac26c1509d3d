/*
 * Saves and restores player progress as a binary file under the persistent data path. Save builds
 * a Data snapshot whose SaveData copies coins, diamonds, skins, palettes, achievements, record and
 * timestamps out of the other singletons, then serializes it. Load deserializes the file, and
 * Data.LoadData pushes those values back into the same singletons. After a successful load, the
 * stored game version is compared with the running one to set the new-version flag. Load sets
 * ready whether or not a file was found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class GamePersistance : SingletonMonobehaviour<GamePersistance>
{
	const string DATA_SAVEFILE_NAME = "/gameData.dat";

	[Serializable]
	public class Data
	{
        /// <summary>
        /// Not serialized, so it comes back as 0 after every load; SaveData also resets it to 0.
        /// </summary>
        [System.NonSerialized] public int adsForFreeDiamondsSeen;


        public string gameVersion;
		public int userCoins;
		public int userDiamonds;
		public DateTime lastDateEnteredInGame;
		public DateTime lastTimeAdForFreeDiamondSeen;
		
		public List<SkinsOwnedPair> skinsOwned;
		public SkinManager.SkinTypes skinSelected;

		public List<PalettesOwnedPair> palettesOwned;
		public int paletteSelected;

		public List<AchievementsStatusPair> achievementsStatus;
        public int userGameRecord;

		
		public Data()
		{
		}

		/// <summary>
		/// Fills the snapshot from the live managers; the lists are rebuilt on each call, so a Data
		/// object holds only the latest state.
		/// </summary>
		public void SaveData()
		{
			this.gameVersion = Application.version;

			this.userCoins = SingletonMonobehaviour<GameEconomy>.Instance.Coins;
			this.userDiamonds = SingletonMonobehaviour<GameEconomy>.Instance.Diamonds;
			this.lastDateEnteredInGame = DateTime.Now;
			this.lastTimeAdForFreeDiamondSeen = SingletonMonobehaviour<GamePersistance>.Instance.lastTimeAdToFreeDiamondSeen;
			this.adsForFreeDiamondsSeen = 0;

			this.skinsOwned = new List<SkinsOwnedPair>();
			this.skinSelected = SingletonMonobehaviour<SkinManager>.Instance.CurrentSkin;
			foreach(SkinManager.SkinTypes t in SingletonMonobehaviour<SkinManager>.Instance.Skins.Keys)
			{
				SkinsOwnedPair element = new SkinsOwnedPair();
				element.key = t;
				element.value = SingletonMonobehaviour<SkinManager>.Instance.Skins[t].Status;
				skinsOwned.Add(element);
			}

			this.palettesOwned = new List<PalettesOwnedPair>();
			this.paletteSelected = SingletonMonobehaviour<PaletteManager>.Instance.CurrentIndexPalette;	
			for(int i = 0; i < SingletonMonobehaviour<PaletteManager>.Instance.Palettes.Count; i++)
			{
				PalettesOwnedPair palette = new PalettesOwnedPair();
				palette.key = i;
				palette.value = SingletonMonobehaviour<PaletteManager>.Instance.Palettes[i].Status;
				palettesOwned.Add(palette);
			}

			this.achievementsStatus = new List<AchievementsStatusPair>();
			foreach (GameAchievements.AchievementType t in SingletonMonobehaviour<GameAchievements>.Instance.Achievements.Keys)
			{
				AchievementsStatusPair element = new AchievementsStatusPair();
				element.key = t;
				// Each achievement is stored as two floats: index 0 is the status enum cast to
				// int, and index 1 is its maxProgress; LoadData reverses the cast.
				float[] values = new float[2];
				values[0] = (int)SingletonMonobehaviour<GameAchievements>.Instance.Achievements[t].Status;
				values[1] = SingletonMonobehaviour<GameAchievements>.Instance.Achievements[t].maxProgress;
				element.value = values;
				achievementsStatus.Add(element);
			}

            this.userGameRecord = SingletonMonobehaviour<GamePersistance>.Instance.userGameResultRecord;
		}

		/// <summary>
		/// Negative currency from the file is clamped to 0 before it reaches the economy. Every
		/// saved skin key, palette index and achievement key must exist in the current managers,
		/// because the indexers throw on a missing entry.
		/// </summary>
		public void LoadData()
		{
			if (this.userCoins < 0)
			{
				this.userCoins = 0;
			}

			if (this.userDiamonds < 0)
			{
				this.userDiamonds = 0;
			}

			SingletonMonobehaviour<GameEconomy>.Instance.SetCoins(this.userCoins);
			SingletonMonobehaviour<GameEconomy>.Instance.SetDiamonds(this.userDiamonds);
			
			foreach(SkinsOwnedPair pair in skinsOwned)
			{
				SingletonMonobehaviour<SkinManager>.Instance.Skins[pair.key].SetStatus(pair.value);
			}
			SingletonMonobehaviour<SkinManager>.Instance.SetCurrentSkin(this.skinSelected);
			
			foreach (PalettesOwnedPair pair in palettesOwned)
			{
				SingletonMonobehaviour<PaletteManager>.Instance.Palettes[pair.key].SetStatus(pair.value);
			}

			SingletonMonobehaviour<PaletteManager>.Instance.SetCurrentPalette(paletteSelected);

			foreach (AchievementsStatusPair pair in this.achievementsStatus)
			{
				AchievementScriptableObject.AchievementStatus st = (AchievementScriptableObject.AchievementStatus)((int)pair.value[0]);
				float maxProgress = pair.value[1];
				SingletonMonobehaviour<GameAchievements>.Instance.Achievements[pair.key].SetStatus(st);
				SingletonMonobehaviour<GameAchievements>.Instance.Achievements[pair.key].maxProgress = maxProgress;
			}

			SingletonMonobehaviour<GameController>.Instance.SetTimeEntered(this.lastDateEnteredInGame);
			SingletonMonobehaviour<GamePersistance>.Instance.lastTimeAdToFreeDiamondSeen = this.lastTimeAdForFreeDiamondSeen;
            SingletonMonobehaviour<GamePersistance>.Instance.userGameResultRecord = this.userGameRecord;
		}

		[Serializable]
		public class SkinsOwnedPair : Pair<SkinManager.SkinTypes, SkinScriptableObject.SkinStatus>
		{
			public SkinsOwnedPair()
			{}
		}

		[Serializable]
		public class PalettesOwnedPair : Pair<int, PaletteScriptableObject.PaletteStatus>
		{
			public PalettesOwnedPair()
			{}
		}

		[Serializable]
		public class AchievementsStatusPair : Pair<GameAchievements.AchievementType, float[]>
		{
			public AchievementsStatusPair()
			{}
		}

	}
	

	public DateTime lastTimeAdToFreeDiamondSeen;
    public int userGameResultRecord;
	bool newVersion;
    bool ready;
	

	void Awake()
	{
		ready = false;
	}

	public bool IsNewVersion()
	{
		return newVersion;
	}

	public void SetIsNewVersion(bool _value)
	{
		newVersion = _value;
	}

    public bool IsReady()
    {
        return ready;
    }

	/// <summary>
	/// File.Create overwrites any existing save, and the snapshot reflects state at call time.
	/// </summary>
	public void Save()
	{
		BinaryFormatter bFormatter = new BinaryFormatter();
		FileStream file = File.Create(Application.persistentDataPath + DATA_SAVEFILE_NAME);
		Data data = new Data(); 
		data.SaveData();
		bFormatter.Serialize(file, data);
		file.Close();
	}

	public void Load()
	{
		string thirdPartyPath = Application.persistentDataPath + DATA_SAVEFILE_NAME;
		// Second location: the app's internal files directory on Android, checked only when the
		// persistent path has no save.
		string androidPath = "/data/data/" + Application.bundleIdentifier + "/files" + DATA_SAVEFILE_NAME;
		if (File.Exists(thirdPartyPath))
        {
            LoadFromFile(thirdPartyPath);
        }
		else if (File.Exists(androidPath))
		{
            LoadFromFile(androidPath);
		}
        // Set even when neither file exists, so a fresh install is also reported ready, with
        // default values.
        ready = true;
	}

	void LoadFromFile(string _path)
	{
		BinaryFormatter bFormatter = new BinaryFormatter();
		FileStream file = File.Open(_path, FileMode.Open);
		try
		{
			Data data = (Data)bFormatter.Deserialize(file);
			// The stream is closed before LoadData runs. Only SerializationException is treated as
			// an unreadable save, which leaves the managers at their defaults.
			file.Close();
			data.LoadData();
			CheckForNewVersion(data.gameVersion);
		}
		catch (SerializationException)
		{
			//An unreadable save: the game starts as a new one
			file.Close();
		}
	}

	int[] GetFormattedVersion(string _version)
	{
		// Splits on dots and parses each part, so "1.4.2" gives [1, 4, 2]; a non-numeric part
		// makes int.Parse throw.
		string[] formattedVersion = _version.Split('.');
		int[] result = new int[formattedVersion.Length];
		for (int i = 0; i < formattedVersion.Length; i++)
		{
			result[i] = int.Parse(formattedVersion[i]);
		}
		return result;
	}

	int CompareBetweenVersions(string _first, string _second)
	{
		int firstIsGreaterSecond = 0;

		int[] firstFormatted = GetFormattedVersion(_first);
		int[] secondFormatted = GetFormattedVersion(_second);

		// At most the first two components are compared, so "1.4.2" and "1.4.9" give 0. The result
		// is 1 when the second version is higher and -1 when the first is. Example: "1.3" vs "1.4"
		// has index 0 equal and 3 < 4 at index 1, giving 1; "1" vs "1.1" has no index 1 in the
		// first, also giving 1.
		for (int i = 0; i < Mathf.Min(Mathf.Max(firstFormatted.Length, secondFormatted.Length), 2); i++)
		{
			if(i < firstFormatted.Length && i < secondFormatted.Length && firstFormatted[i] != secondFormatted[i])
			{
				if(firstFormatted[i] > secondFormatted[i])
				{
					// The first value is > the second one
					firstIsGreaterSecond = -1;
				}
				else if(secondFormatted[i] > firstFormatted[i])
				{
					// The second value is > the first one
					firstIsGreaterSecond = 1;
				}
				break;
			}
			else if(i >= firstFormatted.Length && i < secondFormatted.Length)
			{
				firstIsGreaterSecond = 1;
				break;
			}
			else if(i >= secondFormatted.Length && i < firstFormatted.Length)
			{
				firstIsGreaterSecond = -1;
				break;
			}
		}

		return firstIsGreaterSecond;

	}

	void CheckForNewVersion(string _storedVersion)
	{
		// Only ever sets the flag to true. A save with no version, or one older than the running
		// build, marks a new version; an equal or newer stored version leaves the flag unchanged.
		if(_storedVersion == null || _storedVersion == string.Empty)
		{
			this.newVersion = true;
		}
		else
		{
			int comparativeVersion = CompareBetweenVersions(_storedVersion, Application.version);
			if(comparativeVersion == 1)
			{
				this.newVersion = true;
			}
		}
	}

}
