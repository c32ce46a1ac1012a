/*
 * Persists progress and settings in PlayerPrefs and syncs them with Google Play Games saved games.
 * Per-level keys are a prefix plus the stage*10+level number. SaveGame packs the local values into
 * a binary-serialized SaveFile and commits it along with a cropped screenshot. LoadGame and the
 * ShowCloudUI picker open a saved game and, when the cloud copy has more play time or the load is
 * forced, write its values back into PlayerPrefs. OpenSavedGame reads or writes depending only on
 * whether it is given bytes.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.UI;

/// <summary>
/// A snapshot of the values sent to the cloud. medalLevel and levelScore hold 36 entries in
/// GetMedals order, and the two volume fields carry the 0/1 mute flags.
/// </summary>
[Serializable]
public class SaveFile{

	public int actualLevel;
	public int musicVolume;
	public int effectVolume;
	public int rumble;

	public int[] medalLevel;
	public int[] levelScore;
	public int highscore;

	public SaveFile(int newActualLevel, int newMusicMute,int newEffectMute, int newRumble,int[] newMedalLevel, int[] newLevelScore, int newHighscore)
	{
		this.actualLevel=newActualLevel;
		this.musicVolume=newMusicMute;
		this.effectVolume=newEffectMute;
		this.medalLevel=newMedalLevel;
		this.levelScore=newLevelScore;
		this.highscore=newHighscore;
		this.rumble=newRumble;
	}
}


	public static class SaveManager {


	//wichtige Methoden um die Sachen im Gerät zu speichern

	public static void CheckSaves()
	{
		// Seeds only missing keys and leaves existing values alone. A new player starts at level
		// 11, the first level of stage 1.
		if(!PlayerPrefs.HasKey("Highscore"))
		{
			PlayerPrefs.SetInt("Highscore",0);
		}
		if(!PlayerPrefs.HasKey("ActualLevel"))
		{
			PlayerPrefs.SetInt("ActualLevel",11);
		}

		if(!PlayerPrefs.HasKey("MusicMute"))
		{
			PlayerPrefs.SetInt("MusicMute",0);
		}
		if(!PlayerPrefs.HasKey("EffectMute"))
		{
			PlayerPrefs.SetInt("EffectMute",0);
		}

		if(!PlayerPrefs.HasKey("Rumble"))
		{
			PlayerPrefs.SetInt("Rumble",0);
		}

		if(!PlayerPrefs.HasKey("TotalPlayTime"))
		{
			PlayerPrefs.SetFloat("TotalPlayTime",0);
		}
	}

	public static float GetPlayTime()
	{
		return PlayerPrefs.GetFloat("TotalPlayTime");
	}

	public static void SetPlayTime(float time)
	{
		// Adds to the stored total instead of replacing it. OverwritePlayTime is the replacing
		// form, used after a cloud load.
		float saveTime = time + GetPlayTime();
		PlayerPrefs.SetFloat("TotalPlayTime",saveTime);
	}

	private static void OverwritePlayTime(float time)
	{
		PlayerPrefs.SetFloat("TotalPlayTime",time);
	}


	//Methoden zum setzen und abrufen der Mute-Werte

	public static bool IsEffectMute()
	{
		// Only a stored 1 counts as muted; any other value reads as not muted.
		if(PlayerPrefs.GetInt("EffectMute") == 1)
		{
			return true;
		}
		return false;
	}

	public static void SetEffectMute(bool status)
	{
		if(status)
		{
			PlayerPrefs.SetInt("EffectMute",1);
		}
		else
		{
			PlayerPrefs.SetInt("EffectMute",0);
		}
	}

	public static int GetEffectMute()
	{
		return PlayerPrefs.GetInt("EffectMute");
	}

	public static void SetEffectMute(int effectMute)
	{
		PlayerPrefs.SetInt("EffectMute",effectMute);
	}

	public static bool IsMusicMute()
	{
		if(PlayerPrefs.GetInt("MusicMute") == 1)
		{
			return true;
		}
		return false;
	}

	public static void SetMusicMute(bool status)
	{
		if(status)
		{
			PlayerPrefs.SetInt("MusicMute",1);
		}
		else
		{
			PlayerPrefs.SetInt("MusicMute",0);
		}
	}

	public static int GetMusicMute()
	{
		return PlayerPrefs.GetInt("MusicMute");
	}

	public static void SetMusicMute(int musicMute)
	{
		PlayerPrefs.SetInt("MusicMute",musicMute);
	}


	public static bool CheckSetNewHighscore(int newHighscore)
	{
		// Only a strictly higher score is stored, so a cloud load cannot lower the local
		// highscore.
		if(PlayerPrefs.GetInt("Highscore") < newHighscore)
		{
			PlayerPrefs.SetInt("Highscore",newHighscore);
			return true;
		}
		return false;
	}

	private static void SetHighscore(int newHighscore)
	{
		PlayerPrefs.SetInt("Highscore",newHighscore);
	}


	//Levelbezogene Gets und Sets der Medaillen und deren Highscore

	public static void SetMedal(int level, int medal)
	{
		// Stores the given medal and overwrites any value already there.
		if(!PlayerPrefs.HasKey("MedalLevel"+level))
		{
			PlayerPrefs.SetInt("MedalLevel"+level,medal);
		}
		else
		{
			PlayerPrefs.SetInt("MedalLevel"+level,medal);
		}
	}

	public static bool CheckSetNewLevelHighscore(int level, int score)
	{
		// A missing key reads as 0, so the first positive score for a level is stored.
		if(PlayerPrefs.GetInt("LevelScore"+level) < score)
		{
			PlayerPrefs.SetInt("LevelScore"+level,score);
			return true;
		}
		return false;
	}

	private static void SetLevelScore(int level, int score)
	{
		PlayerPrefs.SetInt("LevelScore"+level,score);
	}

	public static int GetLevelMedal(int level)
	{
		// Writes 0 for a level not seen before, so reading also creates the key.
		if(!PlayerPrefs.HasKey("MedalLevel"+level))
		{
			PlayerPrefs.SetInt("MedalLevel"+level,0);
		}

		return PlayerPrefs.GetInt("MedalLevel"+level);
	}

	public static int GetLevelScore(int level)
	{
		if(!PlayerPrefs.HasKey("LevelScore"+level))
		{
			PlayerPrefs.SetInt("LevelScore"+level,0);
		}


		return PlayerPrefs.GetInt("LevelScore"+level);
	}
	

	public static int GetHighscore()
	{
		return PlayerPrefs.GetInt("Highscore");
	}

	//Levelfortschritt

	public static int GetActualLevel()
	{
		return PlayerPrefs.GetInt("ActualLevel");
	}

	private static void SetActualLevel(int level)
	{
		// Progress only moves forward, and a lower level, including one loaded from the cloud, is
		// ignored.
		if(GetActualLevel() < level)
		{
			PlayerPrefs.SetInt("ActualLevel",level);
		}	
	}

	public static void ReleaseNextLevel(int level)
	{
		// Example: level 14 releases 15, and level 16 releases 21. Level 66 stays 66 because
		// neither branch changes it.
		int stageNumber= level /10;
		int levelNumber = level %10;


		if(levelNumber < 6)
		{	
			levelNumber=levelNumber+1;
		}
		else if(stageNumber < 6)
		{
			stageNumber = stageNumber+1;
			levelNumber=1;
		}

		int saveLevel = stageNumber*10 + levelNumber;
		SetActualLevel(saveLevel);
	
	}

	//Einstellungen

	public static bool IsRumble()
	{
		if(PlayerPrefs.GetInt("Rumble") == 1)
		{
			return true;
		}
		return false;
	}

	public static void SetRumble(bool status)
	{
		if(status)
		{
			PlayerPrefs.SetInt("Rumble",1);
		}
		else
		{
			PlayerPrefs.SetInt("Rumble",0);
		}
	}

	private static void SetRumbleFromCloud(int rumble)
	{
		PlayerPrefs.SetInt("Rumble",rumble);
	}

	public static int GetRumble()
	{
		return PlayerPrefs.GetInt("Rumble");
	}







	//Medaillen, Levelwerte anfragen und setzen für Serielisierung

	public static int[] GetMedals()
	{
		// Walks stages 1–6 and levels 1–6 in order, so index (stage-1)*6 + (level-1) holds that
		// level's medal; level 23 lands at index 8. Fixing actLevel at 66 gives six stages.
		int templevel = 0;
		int tempcounter = 0;
		int[] medals = new int[36]; 
		int actLevel = 66;

		//actLevel 66

		int stageCount= actLevel/10;
		for(int i = 0; i < stageCount; i++)
		{
			for(int j = 0; j<6;j++)
			{
				templevel = (i+1)*10 + (j+1);
				medals[tempcounter] = GetLevelMedal(templevel);
				tempcounter++;
			}
		}
		return medals;
	}

	public static int[] GetLevelScores()
	{
		int templevel = 0;
		int tempcounter = 0;
		int[] levelScores = new int[36]; 
		int actLevel = 66;

		int stageCount= actLevel/10;
		for(int i = 0; i < stageCount; i++)
		{
			for(int j = 0; j<6;j++)
			{
				templevel = (i+1)*10 + (j+1);
				levelScores[tempcounter] = GetLevelScore(templevel);
				tempcounter++;
			}
		}
		return levelScores;
	}


	/// <summary>
	/// Expects at least 36 entries in GetMedals order, and each entry overwrites that level's
	/// medal.
	/// </summary>
	public static void SetMedals(int[] medals)
	{
		int templevel = 0;
		int tempcounter = 0;
		int actLevel = 66;

		//actLevel 66

		int stageCount= actLevel / 10;
		for(int i = 0; i < stageCount; i++)
		{
			for(int j = 0; j<6;j++)
			{
				templevel = (i+1)*10 + (j+1);
				SetMedal(templevel,medals[tempcounter]);
				tempcounter++;
			}
		}
	}


	public static void SetLevelScores(int[] scores)
	{
		int templevel = 0;
		int tempcounter = 0;
		int actLevel = 66;

		int stageCount= actLevel / 10;
		for(int i = 0; i < stageCount; i++)
		{
			for(int j = 0; j<6;j++)
			{
				templevel = (i+1)*10 + (j+1);
				SetLevelScore(templevel,scores[tempcounter]);
				tempcounter++;
			}
		}
	}


//GPGS-Speicherfunktionen

	public static void LoadGame(string name, System.Action callback, bool compareNoTime = false)
	{

		// Passing null data makes OpenSavedGame read instead of write. The callback runs only
		// after a read attempt.
		OpenSavedGame(name,null , callback, compareNoTime);
		
	}


	// der Speicherfunktionsvorgang wird nur durch einen Auslöser Callback aktiviert

	public static void SaveGame(string name)
	{

		byte[] byteToSave;

		// Captures the current local state. The medal and score arrays are always 36 entries long.
		SaveFile saveFile= new SaveFile(GetActualLevel(), GetMusicMute(),GetEffectMute(), GetRumble(), GetMedals(), GetLevelScores(),GetHighscore());

		BinaryFormatter bf = new BinaryFormatter();

		using (MemoryStream ms = new MemoryStream())
		{
			bf.Serialize(ms, saveFile);
			byteToSave = ms.ToArray();
		}


		// Non-null data makes OpenSavedGame commit the bytes. No callback is passed for saves.
		OpenSavedGame(name,byteToSave,null);


	}



	private static void OpenSavedGame(string filename, byte[] savedData = null, System.Action callback = null, bool compareNoTime = false)
	{
		ISavedGameClient api = PlayGamesPlatform.Instance.SavedGame;

		// Conflicts between cloud copies keep the one with the longest play time. If opening
		// fails, neither the read nor the write runs and the load callback is not called.
		api.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,ConflictResolutionStrategy.UseLongestPlaytime,
												(SavedGameRequestStatus status, ISavedGameMetadata game) => {

			if (status == SavedGameRequestStatus.Success)
			{
							// Handle reading or writing of saved game.

					if(savedData != null)
					{


						SaveGameToCloud(game,savedData);
					}
					else
					{
					
						LoadGameData(game, callback, compareNoTime);
					}
						
			}
		});
	}









	private static void LoadGameData(ISavedGameMetadata game, System.Action callback, bool compareNoTime = false)
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ReadBinaryData(game, (SavedGameRequestStatus status, byte[] data) =>
		{
			if (status == SavedGameRequestStatus.Success)
			{

				
				// Cloud data is applied only when its play time exceeds the local total, or when
				// compareNoTime forces it, as the picker does. Example: 3600 s in the cloud
				// against 1200 s locally applies the cloud values.
				if((float) game.TotalTimePlayed.TotalSeconds > SaveManager.GetPlayTime() || compareNoTime)
				{

						

				BinaryFormatter bf = new BinaryFormatter();
				// The binder limits deserialization to SaveFile and int[] and throws
				// SerializationException for any other type named in the data.
				bf.Binder = new SaveFileBinder();
				
				using (MemoryStream ms = new MemoryStream(data))
				{

				SaveFile saveFile = (SaveFile) bf.Deserialize(ms);

				
				// Medals, scores, rumble and mute flags are overwritten outright, while
				// SetActualLevel and CheckSetNewHighscore only raise the local values.
				SetMedals(saveFile.medalLevel);
				SetLevelScores(saveFile.levelScore);
				SetActualLevel(saveFile.actualLevel);
				SetRumbleFromCloud(saveFile.rumble);
				CheckSetNewHighscore(saveFile.highscore);
				SetEffectMute(saveFile.effectVolume);
				SetMusicMute(saveFile.musicVolume);


				// Local play time is replaced with the cloud total, so the next comparison starts
				// from the loaded copy.
				OverwritePlayTime((float) game.TotalTimePlayed.TotalSeconds);

				}
				}
			}

			// Runs after every read result, including a failed read or a cloud copy skipped for
			// having less play time.
			if(callback != null)
			{
				callback.Invoke();
			}
		});
	}

	private static void SaveGameToCloud(ISavedGameMetadata game, byte[] saveData)
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

	

		var builder = new SavedGameMetadataUpdate.Builder();
		// Play time is truncated to whole seconds. The description shows the stage number, which
		// is the actual level divided by 10.
		builder = builder
			.WithUpdatedPlayedTime(new TimeSpan(0, 0, (int)GetPlayTime()))
			.WithUpdatedDescription("Achtual Stage:" +GetActualLevel() / 10);

		
			// The texture is destroyed once it is encoded, because only its PNG bytes go into the
			// metadata.
			Texture2D texture = getScreenshot();
			byte[] pngData = texture.EncodeToPNG();
			UnityEngine.Object.Destroy(texture);
			builder = builder.WithUpdatedPngCoverImage(pngData);

	
		SavedGameMetadataUpdate updatedMetadata = builder.Build();

	
		savedGameClient.CommitUpdate(game, updatedMetadata, saveData, OnSavedGameWritten);
	}

	public static void OnSavedGameWritten (SavedGameRequestStatus status, ISavedGameMetadata game)
		{
		}

	private static Texture2D getScreenshot()
	{
		// Crops the central two thirds of the screen. The sizes use integer division before
		// conversion, so 1920x1080 gives offsets 320,180 and a 1280x720 image. ReadPixels copies
		// from the currently active render target.
		float cropY = Screen.height / 6;
		float cropX = Screen.width / 6;

		Texture2D screen = new Texture2D((int)(cropX*4), (int)(cropY*4));

		//Rect(links unten x y, breite, höhe);
		//Bild speicher auf x y linke ecke
		screen.ReadPixels( new Rect(cropX, cropY, cropX*4, cropY*4), 0, 0);
		return screen;

	}


	public static void ShowCloudUI(GameObject cloudSavePanel, System.Action callback)
	{
		uint MaxNumToDisplay = 5;
		bool AllowCreateNew = false;
		bool AllowDelete = true;

		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		// Lists at most five saved games and lets the player delete entries but not create new
		// ones.
		savedGameClient.ShowSelectSavedGameUI("Select saved game",MaxNumToDisplay,AllowCreateNew,AllowDelete,(SelectUIStatus status, ISavedGameMetadata game) =>{

			if(status == SelectUIStatus.SavedGameSelected)
			{
	
				cloudSavePanel.SetActive(true);
				// Clearing listeners first keeps repeated selections from stacking handlers that
				// would open several files on one click.
				cloudSavePanel.transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
				cloudSavePanel.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => {

					// compareNoTime true forces the chosen save to load even when its play time is
					// below the local total.
					OpenSavedGame(game.Filename, null, callback, compareNoTime : true );
				});
			}
		});
	}

	private sealed class SaveFileBinder : SerializationBinder
	{
		/// <summary>
		/// Resolves only SaveFile and int[], matched by full type name with the assembly name
		/// ignored. Anything else aborts deserialization.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			if(typeName == typeof(SaveFile).FullName)
			{
				return typeof(SaveFile);
			}
			if(typeName == typeof(int[]).FullName)
			{
				return typeof(int[]);
			}
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}
	}

}
