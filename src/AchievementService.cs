/*
 * Unlocks Google Play achievements from saved progress and endless-mode scores. Each public check
 * returns at once unless the local user is authenticated. It then reads level and medal data from
 * SaveManager and reports the matching achievements at 100 percent with empty result callbacks.
 * Medal achievements are nested, so silver is reported only when bronze also qualifies.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

public static class AchievementService
{
	public static void checkLevelAchievements()
	{
		if(Social.localUser.authenticated)
		{
		int[] medals = SaveManager.GetMedals();
		int actLevel = SaveManager.GetActualLevel();

		// Levels are stored as stage*10 + level, so actual level 24 gives stageCount 2. stageCount
		// > 1 therefore means stage 2 or later is unlocked.
		int stageCount= actLevel/10;
		int levelInStage = actLevel%10;

		if(stageCount>1)
		{
			// 10 beendet Stage1
			Social.ReportProgress("ACHIEVEMENT_ID_STAGE1_COMPLETE", 100.0f, (bool success) => { });
			
			// A result of 1 or more means every level in stage 1 has at least bronze (medal 1),
			// and 2 or more means at least silver.
			int medalScore = checkMedalsAtStage(medals,1);
			
			if(medalScore > 0)
			{
				// 15 Bronze Medaille Stage 1
				Social.ReportProgress("ACHIEVEMENT_ID_STAGE1_BRONZE", 100.0f, (bool success) => { });
				
				if(medalScore > 1)
				{
					// 20 Alle Silber Stage 1
					Social.ReportProgress("ACHIEVEMENT_ID_STAGE1_SILVER", 100.0f, (bool success) => { });
				}
			}
			
			
			
		}
		if(stageCount >3)
		{
			// 30 bis Stage 3 erreicht
			Social.ReportProgress("ACHIEVEMENT_ID_STAGE3_REACHED", 100.0f, (bool success) => { });
			
			// Covers all 18 levels of stages 1 to 3, not stage 3 alone, so one missing medal in an
			// earlier stage blocks these.
			int medalScore = checkMedalsAtStage(medals,3);
			
			if(medalScore > 0)
			{
				//35 alle 6 Bronze Medaille Stage 3
				Social.ReportProgress("ACHIEVEMENT_ID_STAGE3_BRONZE", 100.0f, (bool success) => { });
				
				if(medalScore > 1)
				{
					//40 alle 6 Silber Medaille Stage 3
					Social.ReportProgress("ACHIEVEMENT_ID_STAGE3_SILVER", 100.0f, (bool success) => { });
				}
			}
		}
		}
	}

	public static void checkAllStagesComplete()
	{
		if(Social.localUser.authenticated)
		{
		int actLevel = SaveManager.GetActualLevel();
		int lastLevelMedal = SaveManager.GetLevelMedal(actLevel);

		// Fires only once level 66 is the actual level and it has a medal, since ReleaseNextLevel
		// never moves progress past 66.
		if(actLevel == 66 && lastLevelMedal >0)
		{
			//Alle Stages sind geschafft

			int[] medals = SaveManager.GetMedals();
			Social.ReportProgress("ACHIEVEMENT_ID_ALL_STAGES_COMPLETE", 100.0f, (bool success) => { });
			// Stage 6 spans all 36 entries of the medal array.
			int medalScore = checkMedalsAtStage(medals,6);
			
			if(medalScore > 0)
			{
				//45 alle 6 Bronze Medaille Stage 6
				Social.ReportProgress("ACHIEVEMENT_ID_STAGE6_BRONZE", 100.0f, (bool success) => { });
				
				if(medalScore > 1)
				{
					Social.ReportProgress("ACHIEVEMENT_ID_STAGE6_SILVER", 100.0f, (bool success) => { });
				}
			}
		}
		}
	}

	public static void checkEndlessScore(int score)
	{
		if(Social.localUser.authenticated)
		{
		// The thresholds are strict, so exactly 25000 does not unlock anything.
		if(score > 25000)
		{
			//55 25.000 Punkte im Endlossmodus
			Social.ReportProgress("ACHIEVEMENT_ID_ENDLESS_25000", 100.0f, (bool success) => { });
			
			if(score > 100000)
			{
				// 60 100.000 punkte im Endlossmodus
				Social.ReportProgress("ACHIEVEMENT_ID_ENDLESS_100000", 100.0f, (bool success) => { });
			}
		}
		}
	}


	/// <summary>
	/// Returns the lowest medal among the first stage*6 entries, which GetMedals orders by stage
	/// and then level. It starts at 4 so that any stored medal from 0 to 3 replaces it. Example:
	/// stage 1 with medals 2,3,1,2,2,2 returns 1.
	/// </summary>
	private static int checkMedalsAtStage(int[] medals, int stage)
	{
		int lowestMedal = 4;

		for(int i = 0 ; i< stage*6;i++)
		{
			if(medals[i] < lowestMedal)
			{
				lowestMedal = medals[i];
			}
		}
		return lowestMedal;
	}
}
