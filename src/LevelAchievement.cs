using System;

// What a finished level stored: pillows used and the best count of friends saved.
[Serializable]
public class LevelAchievement
{
    public int levelIndex;
    public int pillowUsed;
    public int CollectedFriends;
}
