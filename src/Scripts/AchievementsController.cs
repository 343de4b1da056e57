using UnityEngine;
using System.Collections;

/**
	The achievements successfully completed and how many wins you're going to need to get to to earn the achievement
	Contains public variable of achievement required Wins
    and achievementID that can be passed to
	MPServices.Instance.UnlockAchievement(second.achievementId);
*/
public class Achievement {
    public int m_winsRequired;
    public string m_achievementId;
}

/**
    This singleton class is for the Achievements which are accomplished as more games
	are won against the challenge world.  To check them do:
	AchievementsController.Instance.CheckForAnyAchievementsCompleted();   
		which is inside SceneGame.cs, this function checks for achievements
    then unlocks any it can.
	
	Achievement IDs are currently created in GooglePlayAndroidPublishingGuide.docx.
	AchievementsController.Instance.ShowAchievements();  will show the achivement scoreboard.
*/
public class AchievementsController
{
	/// <summary>
	/// Private so the only way to get an instance is through Instance.
	/// </summary>
	AchievementsController()
	{

	}
	
	// Below is the instance stuff
	private static AchievementsController instance;
	/// <summary>
	/// Must stay sorted by ascending m_winsRequired, because the check loop stops at the first
	/// threshold not yet met.
	/// </summary>
	private ArrayList m_achievements = new ArrayList();
	
    public static AchievementsController Instance
    {
        get 
		{
			// Created on first access only, so Initialize fills the list exactly once.
			if (instance == null) 
			{
	            instance = new AchievementsController();
				instance.Initialize();
			}
            return instance;
        }
    }
	
	private void Initialize()
	{
		// Create achievements based on number of wins
		Achievement win1 = new Achievement();
		win1.m_winsRequired = 1;
		win1.m_achievementId = "ACHIEVEMENT_ID_WINS_1";
		m_achievements.Add(win1);
		
		Achievement win5 = new Achievement();
		win5.m_winsRequired = 5;
		win5.m_achievementId = "ACHIEVEMENT_ID_WINS_5";
		m_achievements.Add(win5);
		
		Achievement win10 = new Achievement();
		win10.m_winsRequired = 10;
		win10.m_achievementId = "ACHIEVEMENT_ID_WINS_10";
		m_achievements.Add(win10);
		
		Achievement win25 = new Achievement();
		win25.m_winsRequired = 25;
		win25.m_achievementId = "ACHIEVEMENT_ID_WINS_25";
		m_achievements.Add(win25);
		
		Achievement win50 = new Achievement();
		win50.m_winsRequired = 50;
		win50.m_achievementId = "ACHIEVEMENT_ID_WINS_50";
		m_achievements.Add(win50);
		
		Achievement win100 = new Achievement();
		win100.m_winsRequired = 100;
		win100.m_achievementId = "ACHIEVEMENT_ID_WINS_100";
		m_achievements.Add(win100);
		
		Achievement win200 = new Achievement();
		win200.m_winsRequired = 200;
		win200.m_achievementId = "ACHIEVEMENT_ID_WINS_200";
		m_achievements.Add(win200);
		
		Achievement win500 = new Achievement();
		win500.m_winsRequired = 500;
		win500.m_achievementId = "ACHIEVEMENT_ID_WINS_500";
		m_achievements.Add(win500);
		
		Achievement win1000 = new Achievement();
		win1000.m_winsRequired = 1000;
		win1000.m_achievementId = "ACHIEVEMENT_ID_WINS_1000";
		m_achievements.Add(win1000);
		
		Achievement win2000 = new Achievement();
		win2000.m_winsRequired = 2000;
		win2000.m_achievementId = "ACHIEVEMENT_ID_WINS_2000";
		m_achievements.Add(win2000);
		
		Achievement win5000 = new Achievement();
		win5000.m_winsRequired = 5000;
		win5000.m_achievementId = "ACHIEVEMENT_ID_WINS_5000";
		m_achievements.Add(win5000);
		
	}
	
	/* Call this each time the player wins a challenge, it checks if
	    any of the achievements have been acheived and unlocks them.
	*/
	public void CheckForAnyAchievementsCompleted()
	{
		// A missing "Wins" key reads as 0, so no achievement unlocks.
		int wins = PreviewLabs.PlayerPrefs.GetInt("Wins", 0);
		
		// Unlock any achievements if posssible
		for(int x = 0; x < m_achievements.Count; x++)
		{
			Achievement achievement = (Achievement)m_achievements[x];
			if(wins >= achievement.m_winsRequired)
			{
				// Every threshold already met is sent again on each check, not only the newly
				// reached one.
				MPServices.Instance.UnlockAchievement(achievement.m_achievementId);
			}
			else
			{
				// Relies on the ascending order. For example, with 7 wins the 1 and 5 achievements
				// unlock, then the loop stops at 10.
				break;
			}
		}
	}
	
	/* Call to SHOW the achievements scoreboard */
	public void ShowAchievements()
	{
		MPServices.Instance.ShowAchievements();
	}
}
