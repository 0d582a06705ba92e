using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelEndScreenController : MonoBehaviour
{
    /*
     * This controls the victory page (LevelEndScreen)
     */
    public Text pillows;
    /// <summary>
    /// Values count up one per frame in Update until they reach the level's totals.
    /// </summary>
    public Text friends;
    public GameObject pillowProducer;
    public Button nextLevelButton;

    private int shownPillowCount;
    private int shownFriendCount;
    private LevelAchievement fromLevel;

    public float pauseTime = 4.0f;
    // Start is called before the first frame update
    void Start()
    {
        // Read once in Start; the level's data comes from the level controller still registered
        // with GameController.
        fromLevel = GameController.currentLevel.getLevelData();
        Setup();

        //By default next level button is enabled, unless it's the last level
        if (SceneSwticher.GetInstance().GetNextLevelSceneIndex() == -1)
        {
            // GetNextLevelSceneIndex returns -1 when the previous scene was the last in build
            // settings.
            nextLevelButton.interactable = false;
        }
    }


    private void Setup()
    {
        // Starting this coroutine does not delay the lines below; pillows drop at once.
        StartCoroutine("WaitDoNothing");

        Debug.Log("Pillows used: " + fromLevel.pillowUsed);
        pillowProducer.GetComponent<PillowProducerScript>().dropPillows(fromLevel.pillowUsed);
    }

    public void restartLevel()
    {
        // Restart level resumes game if the game is pause when death
        // So do the same thing as level select here
        SceneManager.LoadScene(UserData.GetInstance().lastPlayedLevelScense);
    }

    void Update()
    {
        SetEndtexts(fromLevel.pillowUsed, fromLevel.CollectedFriends);
    }

    public void SetEndtexts(int pillowNum, int friendNum)
    {

        // Counts up by one per frame; e.g. 12 pillows shown over 12 frames, so speed depends on
        // frame rate.
        if(shownPillowCount < pillowNum)
        {
            shownPillowCount++;
            pillows.text = string.Empty + shownPillowCount;
        }

        if(shownFriendCount < friendNum)
        {
            shownFriendCount++;
            friends.text = string.Empty + shownFriendCount;
        }
    }

    // Load Next Level, only happen if it's the previous level in the scene manager
    public void LoadNextLevel()
    {
        SceneSwticher.GetInstance().SwitchScene(SceneSwticher.GetInstance().GetNextLevelSceneIndex(), true); //Next Level, fade
    }

    IEnumerator WaitDoNothing()
    {
        yield return new WaitForSecondsRealtime(1.0f);
    }
}
