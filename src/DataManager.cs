/*
 * Central data service. On construction it makes sure the profile directory exists, and it lazily
 * creates two sub-managers: one for read-only game configuration parsed from a bundled JSON
 * resource, and one for the player profile stored as JSON under the persistent data path. Each
 * sub-manager pushes every replacement of its data object into a viewer for reads and, for the
 * profile, into a writer for in-memory edits, so callers go through Viewer and Writer. Profile
 * edits stay in memory until SaveImmediatelyProfileData writes the whole object back. The class
 * also builds support and error-report email texts from device, build and scene details.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using static Usefull;

public class DataManager : BaseSingletonObject
{
	private ConfigDataManager _configDataManager;
	private ProfileDataManager _profileDataManager;

	public DataManager()
	{
		// Runs before any load or save, so the profile file can be written on the first start.
		CreateDataDirectories();
	}

	public ConfigDataManager ConfigManager
	{
		get
		{
			// The manager is stored in the field before LazyLoadConfigData runs. The later
			// Initialize call from InitInternal then finds Data set and loads nothing again.
			if (_configDataManager == null)
			{
				_configDataManager = new ConfigDataManager();
				_configDataManager.LazyLoadConfigData();
			}
			return _configDataManager;
		}
	}

	~DataManager()
	{

	}

	protected override void InitInternal()
	{
		base.InitInternal();
		// The profile is loaded before the config. Each getter creates and loads its manager on
		// first access, so the Initialize calls here only repeat the Data check.
		ProfileManager.Initialize();
		ConfigManager.Initialize();
	}

	protected override void DeinitInternal()
	{
		ProfileManager.Deinitialize();
		base.DeinitInternal();
	}

	private void CreateDataDirectories()
	{
		if (!System.IO.Directory.Exists(PathData.ProfilePath))
		{
			Usefull.Directory.CreateDirectory(PathData.ProfilePath);
		}
	}

	/// <summary>
	/// The body holds only the device model, preceded by an empty line from the leading newline.
	/// </summary>
	public EmailDescription GetEmailDescriptionFromOptions()
	{
		string recipient = "info@gamestudio.example";
		string subject = "Help and support!";
		StringWriter messageWriter = new StringWriter();
		messageWriter.WriteLine("\nDevice: " + SystemInfo.deviceModel);

		return new EmailDescription(recipient, subject, messageWriter.ToString());
	}

	/// <summary>
	/// The subject carries the log type in brackets. The body holds the message, the stack trace
	/// and the GetBuildDescription block, each followed by a blank line.
	/// </summary>
	public EmailDescription GetEmailDescriptionForFirstException(String logString, String stackTrace, LogType type)
	{
		String recipient = "programmers@gamestudio.example";
		String subject = "CrowdyFarm[" + type + "]";

		StringWriter messageWriter = new StringWriter();
		messageWriter.WriteLine("Error message:");
		messageWriter.WriteLine(logString + "\n");
		messageWriter.WriteLine(stackTrace + "\n");
		messageWriter.WriteLine(GetBuildDescription());

		return new EmailDescription(recipient, subject, messageWriter.ToString());
	}

	/// <summary>
	/// Builds a message with an empty recipient and subject whose body only asks the user to
	/// restart.
	/// </summary>
	public EmailDescription GetEmailDescriptionForSecondException()
	{
		String recipient = String.Empty;
		String subject = String.Empty;
		String msgBody = "There was bug before, please restart application!";

		return new EmailDescription(recipient, subject, msgBody);
	}

	/// <summary>
	/// Builds a call chain instead of taking a stack trace string. It walks frames 1 to
	/// iCallStackDepth, skipping frame 0 (this method), and puts each method name on its own line,
	/// nearest caller first.
	/// </summary>
	public EmailDescription GetEmailDescriptionForSoftAssert(object msg = null, int iCallStackDepth = 100)
	{
		String recipient = "programmers@gamestudio.example";
		String subject = "CastleRevenge[SoftAssert]";

		StringWriter messageWriter = new System.IO.StringWriter();
		messageWriter.WriteLine("Soft Assert message:");
		messageWriter.WriteLine(msg + "\n");

		string strCallSequence = string.Empty;
		for (int iStackFrame = 1; iStackFrame <= iCallStackDepth; ++iStackFrame)
		{
			// Frames past the real stack depth yield no method and are skipped below. With only
			// three callers, for example, frames 4 to 100 add nothing.
			System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(iStackFrame, true);
			if (frame == null) continue;
			if (frame.GetMethod() == null) continue;
			// The newline goes only between names, so the sequence has no leading separator.
			if (!String.IsNullOrEmpty(strCallSequence))
			{
				strCallSequence += "\n";
			}
			strCallSequence += frame.GetMethod().Name;
		}
		messageWriter.WriteLine(strCallSequence + "\n");

		messageWriter.WriteLine(GetBuildDescription());
		return new EmailDescription(recipient, subject, messageWriter.ToString());
	}

	/// <summary>
	/// The passed code is written into the body as-is, next to the operating system; nothing here
	/// interprets it.
	/// </summary>
	public EmailDescription GetEmailDescriptionForHackedScene(String obfuscatedHackCode)
	{
		String recipient = "info@gamestudio.example";
		String subject = "Corrupted Profile";

		StringWriter messageWriter = new StringWriter();
		messageWriter.WriteLine("\n\nAn error (" + obfuscatedHackCode + ") occurred.");
		messageWriter.WriteLine("OperatingSystem: " + SystemInfo.operatingSystem);
		return new EmailDescription(recipient, subject, messageWriter.ToString());
	}

	public EmailDescription GetEmailDescriptionForBannedAccount()
	{
		String recipient = "info@gamestudio.example";
		String subject = "Banned Account";

		StringWriter messageWriter = new StringWriter();
		messageWriter.WriteLine("OperatingSystem: " + SystemInfo.operatingSystem);
		return new EmailDescription(recipient, subject, messageWriter.ToString());
	}

	/// <summary>
	/// Shared footer for the programmer reports: device details, the error handler's log file name,
	/// build date and version from the executing assembly, and the scene that is active when this
	/// is called.
	/// </summary>
	public String GetBuildDescription()
	{
		StringWriter messageWriter = new StringWriter();
		messageWriter.WriteLine("-- System/Device info --");
		messageWriter.WriteLine("Logfile: " + Singleton.ErrorHandler.GetUniqueErrorFilename());
		messageWriter.WriteLine("Unity version: " + Application.unityVersion);
		messageWriter.WriteLine("DeviceModel: " + SystemInfo.deviceModel);
		messageWriter.WriteLine("DeviceName: " + SystemInfo.deviceName);
		messageWriter.WriteLine("OperatingSystem: " + SystemInfo.operatingSystem);

		messageWriter.WriteLine("\n-- Build info --");
		messageWriter.WriteLine("Build date: " + GetCompilationDateString());
		messageWriter.WriteLine("ApplicationVersion: " + GetApplicationVersion());

		messageWriter.WriteLine("\n-- Current level info --");
		messageWriter.WriteLine("Scene name: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		return messageWriter.ToString();
	}

	/// <summary>
	/// Version.Build counts days from midnight at the start of 2000, and Version.Revision counts
	/// two-second units. For example, Build 3 and Revision 1800 add three days and 3600 seconds,
	/// giving 01:00:00 on the fourth day.
	/// </summary>
	public DateTime GetCompilationDate()
	{
		int buildNumber = Assembly.GetExecutingAssembly().GetName().Version.Build;
		int secondsFromMidnight = 2 * Assembly.GetExecutingAssembly().GetName().Version.Revision;
		DateTime buildDateTime = new DateTime(2000, 1, 1, 0, 0, 0);
		buildDateTime = buildDateTime.AddDays(buildNumber);
		buildDateTime = buildDateTime.AddSeconds(secondsFromMidnight);

		return buildDateTime;
	}

	public string GetCompilationDateString()
	{
		return GetCompilationDate().ToString("dd-MM-yyyy  HH:mm:ss");
	}

	public string GetApplicationVersion()
	{
		return Assembly.GetExecutingAssembly().GetName().Version.ToString();
	}

	public ProfileDataManager ProfileManager
	{
		get
		{
			// As with ConfigManager, the field is set before loading. LazyLoadProfileData saves
			// through Singleton.DataManager.ProfileManager; when that is this object, the set
			// field returns this instance instead of building a second one.
			if (_profileDataManager == null)
			{
				_profileDataManager = new ProfileDataManager();
				_profileDataManager.LazyLoadProfileData();
			}
			return _profileDataManager;
		}
	}

	/// <summary>
	/// Reads the fields directly, so unlike the ProfileManager getter it never triggers creation or
	/// loading.
	/// </summary>
	public bool IsProfileManagerValid()
	{
		if (_profileDataManager != null && _profileDataManager.Data != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Configuration is only read: there is no save path, and the private Data setter is reached
	/// only from LazyLoadConfigData.
	/// </summary>
	public class ConfigDataManager
	{
		private ConfigData _configData;
		/// <summary>
		/// Starts with no data. Its getters dereference the config, so Data must be loaded before
		/// they are used.
		/// </summary>
		private ConfigDataViewer _configDataViewer = new ConfigDataViewer(null);

		public ConfigDataManager()
		{
		}

		public ConfigData Data
		{
			get
			{
				return _configData;
			}

			private set
			{
				_configData = value;
				// Every assignment repoints the viewer, so it always reads the current object.
				_configDataViewer.RefreshReferences(_configData);
			}
		}

		public void Initialize()
		{
			LazyLoadConfigData();
		}

		public void Deinitialize()
		{
		}

		private ConfigData LoadConfigDefaultData()
		{
			// The path is relative to a Resources folder and has no file extension.
			TextAsset buildinProfile = (TextAsset)Resources.Load(PathData.ConfigDataFilePath, typeof(TextAsset));
			if (buildinProfile == null)
			{
				Debug.LogError("No default config found");
			}

			ConfigData ret = JsonUtility.FromJson<ConfigData>(buildinProfile.ToString());
			return ret;
		}

		public void LazyLoadConfigData()
		{
			// Loads only once; later calls, Initialize included, keep the existing object.
			if (Data == null)
			{
				Data = LoadConfigDefaultData();
			}
		}

		public ConfigDataViewer Viewer
		{
			get
			{
				return _configDataViewer;
			}
		}

		/// <summary>
		/// Field names must match the keys in the config JSON, because JsonUtility maps public
		/// fields by name.
		/// </summary>
		[Serializable]
		public class ConfigData
		{
			public float continueForAdWaitingTime;
			public float minimalTimeBeetwenAds;
			public List<LevelDescription> levelsDescription;
			public List<AnimalObject> animalsDescription;

			public ConfigData()
			{
			}
		}

		[Serializable]
		public class LevelDescription
		{
			public int levelIndex;
			public string levelName;
			public int requiredScore;
		}

		[Serializable]
		public class AnimalObject
		{
			/// <summary>
			/// The viewer looks up entries by this field.
			/// </summary>
			public Animal.AnimalType animalType;
			public string description;
			public float step;
			public float animalSize;
			public float collisionRadius;
			public float alarmRadius;
			public Color color;
			public int pointValue;
			public float animationSpeed;
		}
		
		public class ConfigDataViewer
		{
			private ConfigData _configRawData;

			public ConfigDataViewer(ConfigData configRawData)
			{
				RefreshReferences(configRawData);
			}

			public void RefreshReferences(ConfigData configRawData)
			{
				_configRawData = configRawData;
			}

			/// <summary>
			/// Precondition: levelIndex must appear in levelsDescription. Find returns null for a
			/// missing index, and reading requiredScore then throws. With duplicate indices, the
			/// first match wins.
			/// </summary>
			public int GetLevelRequirement(int levelIndex)
			{
				return _configRawData.levelsDescription.Find(x => x.levelIndex == levelIndex).requiredScore;
			}

			public List<LevelDescription> GetLevels()
			{
				return _configRawData.levelsDescription;
			}

			public int GetLevelsCount()
			{
				return _configRawData.levelsDescription.Count;
			}

			public LevelDescription GetLevelDescription(int levelIndex)
			{
				// Unlike GetLevelRequirement, this returns null rather than throwing when the
				// index is missing.
				return _configRawData.levelsDescription.Find(x => x.levelIndex == levelIndex);
			}

			public float GetAnimalAlarmRadius(Animal.AnimalType animal)
			{
				// Same precondition as GetLevelRequirement, keyed by animal type.
				return _configRawData.animalsDescription.Find(x => x.animalType == animal).alarmRadius;
			}

			public AnimalObject GetAnimalDescription(Animal.AnimalType animal)
			{
				return _configRawData.animalsDescription.Find(x => x.animalType == animal);
			}

			public float GetWaitingForAdDecisionTime()
			{
				return _configRawData.continueForAdWaitingTime;
			}

			public float GetMinTimeBetweenAds()
			{
				return _configRawData.minimalTimeBeetwenAds;
			}
		}
	}

	/// <summary>
	/// Plain container. isHTML defaults to false, and every builder above leaves it that way.
	/// </summary>
	public class EmailDescription
	{
		public String recipient;
		public String subject;
		public String body;
		public bool isHTML;

		public EmailDescription(String recipient, String subject, String body, bool isHTML = false)
		{
			this.recipient = recipient;
			this.subject = subject;
			this.body = body;
			this.isHTML = isHTML;
		}
	}

	public class PathData
	{
		public static string LogsPathName { get; private set; }
		public static string ProfilePath { get; private set; }
		public static string ProfileDataFilePath { get; private set; }
		public static string ProfileDataBuildInFilePath { get; private set; }
		public static string ConfigDataFilePath { get; private set; }
		public static string LevelsMiniaturesGraphic { get; private set; }

		/// <summary>
		/// Fills every path once, on first use of the class. Logs and Profile live under the
		/// writable persistent data path; the JSON entries are Resources paths without extensions.
		/// </summary>
		static PathData()
		{
            LogsPathName = Path.Combine(Application.persistentDataPath, "Logs");
            ProfilePath = Path.Combine(Application.persistentDataPath, "Profile");
			ProfileDataFilePath = Path.Combine(ProfilePath, "profileData");
			ProfileDataBuildInFilePath = "JSON/Profile/profileData";
			ConfigDataFilePath = "JSON/Config/configData";
			LevelsMiniaturesGraphic = "Sprites/MapsMiniatures/Map_";
		}
	}

	public class ProfileDataManager
	{
		public const float PROFILE_DATA_VERSION = 1.0f;

		private ProfileData _profileData;

		public delegate void OnProfileDataRefreshHandler(ProfileData profileData);
		/// <summary>
		/// Starts with an empty handler, so raising the event needs no null check even when nothing
		/// is subscribed.
		/// </summary>
		public event OnProfileDataRefreshHandler OnProfileDataRefresh = (profileData) => { /*supress*/ };
		
		/// <summary>
		/// GetEncryption returns NO_ENCRYPTION, so the profile is read and written as plain JSON.
		/// Any other key sends both paths through the base64 crypto routines.
		/// </summary>
		private readonly Crypto.ECryptoKey CRYPTO_KEY = GetEncryption();

		private ProfileDataViewer _profileDataViewer = new ProfileDataViewer(null);
		private ProfileDataWriter _profileDataWriter = new ProfileDataWriter(null);

		public ProfileDataManager()
		{
		}

		public ProfileData Data
		{
			get
			{
				return _profileData;
			}

			private set
			{
				_profileData = value;
				// Both the viewer and the writer must be repointed, or they would keep reading and
				// editing the replaced object.
				_profileDataViewer.RefreshReferences(_profileData);
				_profileDataWriter.RefreshReferences(_profileData);
			}
		}

		public void Initialize()
		{
			LazyLoadProfileData();
		}

		public void Deinitialize()
		{
		}

		private static Crypto.ECryptoKey GetEncryption()
		{
			return Crypto.ECryptoKey.NO_ENCRYPTION;
		}


		/// <summary>
		/// Returns null when the file is absent. A file that parses to null is deleted, so the next
		/// start falls back to the defaults instead of reading it again.
		/// </summary>
		private ProfileData LoadProfileData(string path, Crypto.ECryptoKey cryptoKey)
		{
			string json = null;
			ProfileData loadedProfileData = null;
			if (File.Exists(path))
			{
				json = LoadProfileDataJSONString(path, cryptoKey);
				loadedProfileData = JsonUtility.FromJson<ProfileData>(json);
				if(loadedProfileData == null)
				{
					File.Delete(path);
				}
			}

			return loadedProfileData;
		}

		private string LoadProfileDataJSONString(string path, Crypto.ECryptoKey cryptoKey)
		{
			string profileData = File.ReadAllText(path);
			if (cryptoKey != Crypto.ECryptoKey.NO_ENCRYPTION)
			{
				// Any key other than NO_ENCRYPTION routes the text through DecryptProfileString,
				// which decrypts with DEFAULT_KEY.
				profileData = DecryptProfileString(profileData);
			}
			return profileData;
		}

		public string DecryptProfileString(string profileToDecrypt)
		{
			string decryptedString = string.Empty;
			Crypto.TryDecryptFromBase64String(profileToDecrypt, Crypto.ECryptoKey.DEFAULT_KEY, out decryptedString);
			return decryptedString;
		}

		private ProfileData LoadProfileDefaultData()
		{
			TextAsset buildinProfile = (TextAsset)Resources.Load(PathData.ProfileDataBuildInFilePath, typeof(TextAsset));
			if(buildinProfile == null)
			{
				Debug.LogError("No default profile found");
			}

			ProfileData ret = JsonUtility.FromJson<ProfileData>(buildinProfile.ToString());
			return ret;
		}

		public void LazyLoadProfileData()
		{
			if (Data == null)
			{
				string profilePath = PathData.ProfileDataFilePath;
				ProfileData oldProfileData = LoadProfileData(profilePath, CRYPTO_KEY);
				// First start: with no usable file, the bundled default is loaded and saved at
				// once, so later starts take the other branch, and a first-launch event is logged.
				// Otherwise the stored profile becomes Data and a normal launch event is logged.
				if(oldProfileData == null)
				{
					// Data must be set before saving, because the save writes Data.
					Data = LoadProfileDefaultData();
					Singleton.DataManager.ProfileManager.SaveImmediatelyProfileData();
					Singleton.BIManager.LogEvent(BIManager.APP_LAUNCH.FIRST_APPLICATION_START);
				}
				else
				{
					Data = oldProfileData;
					Singleton.BIManager.LogEvent(BIManager.APP_LAUNCH.APPLICATION_START);
				}
			}
		}

		/// <summary>
		/// Hands the current Data to every subscriber; loading and saving here never raise this
		/// event themselves.
		/// </summary>
		public void ForceRefreshProfile()
		{
			OnProfileDataRefresh(Data);
		}

		private void SaveProfileDataInternal(ProfileData profileDataToSave)
		{
			// Re-creates the directory in case it was removed after construction.
			if (!System.IO.Directory.Exists(PathData.ProfilePath))
			{
				Usefull.Directory.CreateDirectory(PathData.ProfilePath);
			}

			// Mutates the passed object before it is serialized, so the stamp is also visible in
			// memory.
			profileDataToSave.lastPlayedTimeStamp = Singleton.TimeMachine.GetRealUtcTime().ToString();
			SerializeToJSON(profileDataToSave, CRYPTO_KEY);
		}

		/// <summary>
		/// Static, and always writes to ProfileDataFilePath, replacing the previous file contents
		/// entirely.
		/// </summary>
		public static void SerializeToJSON(ProfileData objectToSerialize, Crypto.ECryptoKey key)
		{
			string json = JsonUtility.ToJson(objectToSerialize);
			string profilePath = PathData.ProfileDataFilePath;

			if (key != Crypto.ECryptoKey.NO_ENCRYPTION)
			{
				string cryptedJson = Crypto.EncryptToBase64String(json, key);
				File.WriteAllText(profilePath, cryptedJson);
			}
			else
			{
				File.WriteAllText(profilePath, json);
			}
		}

		public void SaveImmediatelyProfileData()
		{
			SaveProfileDataInternal(Data);
		}

		public ProfileDataViewer Viewer
		{
			get
			{
				return _profileDataViewer;
			}
		}

		public ProfileDataWriter Writer
		{
			get
			{
				return _profileDataWriter;
			}
		}

		/// <summary>
		/// Field names are the JSON keys. The viewer and writer call methods on highScore and
		/// unlockedLevelsId directly, so these lists must be present in the loaded data.
		/// </summary>
		[Serializable]
		public class ProfileData
		{
			/// <summary>
			/// One entry per level id holds both the best score and the accumulated play time.
			/// </summary>
			public List<LevelHighscore> highScore;
			public int gamePlayed;
			public List<string> unlockedLevelsId;
			public string lastPlayedTimeStamp;
			public bool sound;
			public bool music;
			public bool tutorialFinished;
			public string lastAdvertTimeStamp;

			public ProfileData()
			{
			}
		}

		[Serializable]
		public class LevelHighscore
		{
			public string levelId;
			public int highscore;
			public float playTime;
		}

		public class ProfileDataViewer
		{
			private ProfileData _profileRawData;

			public ProfileDataViewer(ProfileData profileRawData)
			{
				RefreshReferences(profileRawData);
			}

			public void RefreshReferences(ProfileData profileRawData)
			{
				_profileRawData = profileRawData;
			}

			/// <summary>
			/// Level ids are "level_" plus the index, so 3 gives "level_3". The writer builds the
			/// same ids, so both must keep this format. A level with no entry reports 0.
			/// </summary>
			public int GetHighscore(int levelIndex)
			{
				string levelID = "level_" + levelIndex;
				int ret = 0;
				if (_profileRawData.highScore.Find(x => x.levelId == levelID) != null)
				{
					ret = _profileRawData.highScore.Find(x => x.levelId == levelID).highscore;
				}
				return ret;
			}

			public bool GetSoundSetting()
			{
				return _profileRawData.sound;
			}

			public bool GetMusicSetting()
			{
				return _profileRawData.music;
			}

			public int GetGamePlayedNumber()
			{
				return _profileRawData.gamePlayed;
			}

			public bool IsLevelUnlocked(int levelIndex)
			{
				string levelName = "level_" + levelIndex;
				return _profileRawData.unlockedLevelsId.Contains(levelName);
			}

			/// <summary>
			/// A level with no entry reports 0 seconds.
			/// </summary>
			public float GetLevelTimePlayed(int levelIndex)
			{
				string levelID = "level_" + levelIndex;
				float ret = 0.0f;
				if (_profileRawData.highScore.Find(x => x.levelId == levelID) != null)
				{
					ret = _profileRawData.highScore.Find(x => x.levelId == levelID).playTime;
				}
				return ret;
			}

			public bool IsTutorialFinished()
			{
				return _profileRawData.tutorialFinished;
			}

			/// <summary>
			/// With no stored stamp, this stamps the current time in memory only (not saved) and
			/// returns the minimum ad gap plus one, so the first check already passes: a minimum of
			/// 30 gives 31. Otherwise it returns the seconds since the stored stamp.
			/// </summary>
			public double GetTimeSinceLastAdvert()
			{
				if(string.IsNullOrEmpty(_profileRawData.lastAdvertTimeStamp))
				{
					Singleton.DataManager.ProfileManager.Writer.SetAdvertWatchTimestamp();
					return Singleton.DataManager.ConfigManager.Viewer.GetMinTimeBetweenAds() + 1.0f;
				}
				// The stamp was written with DateTime's culture-dependent ToString, so parsing
				// depends on the same culture being active.
				DateTime savedTime = DateTime.Parse(_profileRawData.lastAdvertTimeStamp);
				double convertedTime = DateTime.UtcNow.Subtract(savedTime).TotalSeconds;
				return convertedTime;
			}
		}

		/// <summary>
		/// Edits the shared ProfileData in memory. Of these setters only SetTutorialAsFinished
		/// saves; the rest need a later SaveImmediatelyProfileData to persist.
		/// </summary>
		public class ProfileDataWriter
		{
			private ProfileData _profileRawData;
			private ProfileDataViewer _profileRawDataViewer;

			public ProfileDataWriter(ProfileData profileRawData)
			{
				RefreshReferences(profileRawData);
			}

			public void RefreshReferences(ProfileData profileRawData)
			{
				_profileRawData = profileRawData;
				_profileRawDataViewer = new ProfileDataViewer(_profileRawData);
			}

			/// <summary>
			/// Creates the entry if it is missing, otherwise only raises it: with 120 stored, 100
			/// leaves 120 and 150 stores 150.
			/// </summary>
			public void SetHighScore(int levelIndex, int newHighScore)
			{
				string levelName = "level_" + levelIndex;
				if (_profileRawData.highScore.Find(x => x.levelId == levelName) == null)
				{
					LevelHighscore highscore = new LevelHighscore();
					highscore.highscore = newHighScore;
					highscore.levelId = levelName;
					_profileRawData.highScore.Add(highscore);
				}
				else if (_profileRawData.highScore.Find(x => x.levelId == levelName).highscore < newHighScore)
				{
					_profileRawData.highScore.Find(x => x.levelId == levelName).highscore = newHighScore;
				}
			}

			public void SetIsMusicMute(bool isMute)
			{
				_profileRawData.music = isMute;
			}

			public void SetIsSoundMute(bool isMute)
			{
				_profileRawData.sound = isMute;
			}

			/// <summary>
			/// An already unlocked level is not listed twice.
			/// </summary>
			public void UnlockLevel(int levelIndex)
			{
				string levelName = "level_" + levelIndex;
				if (!_profileRawData.unlockedLevelsId.Contains(levelName))
				{
					_profileRawData.unlockedLevelsId.Add(levelName);
				}
			}

			public void IncreaseGamesPlayed()
			{
				_profileRawData.gamePlayed++;
			}

			/// <summary>
			/// Adds to the same entry as the high score, creating it with a score of 0 when the
			/// level has none. For example, 40 then 25 seconds give 65.
			/// </summary>
			public void AddTimePlayed(int levelIndex, float playSeconds)
			{
				string levelID = "level_" + levelIndex;
				if (_profileRawData.highScore.Find(x => x.levelId == levelID) == null)
				{
					LevelHighscore highscore = new LevelHighscore();
					highscore.highscore = 0;
					highscore.levelId = levelID;
					highscore.playTime = playSeconds;
					_profileRawData.highScore.Add(highscore);
				}
				else
				{
					_profileRawData.highScore.Find(x => x.levelId == levelID).playTime += playSeconds;
				}
			}

			public void SetTutorialAsFinished()
			{
				_profileRawData.tutorialFinished = true;
				// Saves at once through the singleton rather than waiting for a later save.
				Singleton.DataManager.ProfileManager.SaveImmediatelyProfileData();
			}


			public void SetAdvertWatchTimestamp()
			{
				// Writes the same string format that GetTimeSinceLastAdvert later parses, and
				// keeps it in memory only.
				_profileRawData.lastAdvertTimeStamp = Singleton.TimeMachine.GetRealUtcTime().ToString();
			}
		}
	}
}
