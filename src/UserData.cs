using System.Collections.Generic;

/// <summary>
/// The player's data for this run, kept in memory: each level's achievement and the last level played.
/// </summary>
public class UserData
{
    static UserData m_instance;

    public int lastPlayedLevelScense;
    Dictionary<int, LevelAchievement> achievements = new Dictionary<int, LevelAchievement>();

    public static UserData GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new UserData();
        }
        return m_instance;
    }

    public LevelAchievement getAchievement(int levelIndex)
    {
        LevelAchievement achievement;
        if (achievements.TryGetValue(levelIndex, out achievement))
        {
            return achievement;
        }
        return new LevelAchievement { levelIndex = levelIndex };
    }

    public void setAchievement(int levelIndex, LevelAchievement achievement)
    {
        achievements[levelIndex] = achievement;
    }
}
