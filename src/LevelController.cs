using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Owns one level scene: spawns pillows on touch, keeps an undo stack of character states, counts
/// pillows and friends, and writes the level's achievement on finish.
/// </summary>
public class LevelController : MonoBehaviour
{
    //A LevelController is responsible for all gameobjects in a single level scene, and it is the interface between a Unity and other miscellaneous application level gameobjects
    // i.e. Instantiation of Pillows, Derivation of Level Statistic Data, Controls of Level

    // Class that strores state of all valid actions
    public class CharacterState
    {
        /// <summary>
        /// One snapshot per pillow dropped; stepBack pops these to rewind the character and respawn
        /// the pillow.
        /// </summary>
        public Vector2 characterPosition;
        public Vector2 characterVelocity;
        public Vector2 platformPosition;
        public float platformRotation;
    }

    //A Level's life cycle consisicts of 4 stages
    public enum LevelStatus
    {
        LEVEL_BEGINNING, // character spawned but not running yet
        LEVEL_RUNNING, // level running
        LEVEL_PAUSE, // level running but the player pause the action
        LEVEL_END // Level Ends and next level load
    }

    /// <summary>
    /// First instance wins; a later LevelController leaves Instance pointing at the earlier one,
    /// while GameController.setCurrentLevel always takes the newest.
    /// </summary>
    public static LevelController Instance;
    public Canvas levelUI;

    public Character character;

    public GameObject pillowPrefab;
    private GameObject nextToSpawn;

    // level statistics
    public int levelIndex;

    // For Level Select Menu
    [HideInInspector]
    public GameObject pillow;
    private SpriteRenderer pillowSprite;

    // initial
    private Vector2 characterInitialPosition;
    private Vector2 characterInitialVelocity;

    // Level life cycle status (state machine)
    private LevelStatus status;
    // All the big five stuffs related to Level Statistics

    // store for undo control
    private List<int> collected; // stored the collected item ID
    private LevelAchievement achievement;

    //store the chracter state [stack]
    private Stack<CharacterState> characterStates;

    //store the number pillows used
    private int pillowUsed;

    // flatform pool
    private List<GameObject> pillowPool;

    private int initFriendCount;

    // public for inspector
    public float maxPlatformDistance = 3f;
    public float ratioToCharacterVelocity = 5f;

    //Music variable
    public string backgroundMusic = "Music_Background";

    private void Awake()
    {
        if (Instance == null) {
            Instance = this;
        }
        GameController.setCurrentLevel(this);
        // The build index doubles as the level's key for achievements and for
        // lastPlayedLevelScense.
        levelIndex = SceneManager.GetActiveScene().buildIndex;
        achievement = UserData.GetInstance().getAchievement(levelIndex);
        characterStates = new Stack<CharacterState>();
        pillowPool = new List<GameObject>();
        collected = new List<int>();
    }

    void Start()
    {
        // Captured in Start, not Awake, so other scripts' Awake may have placed the character
        // first; updateNextSpawn can later replace this checkpoint.
        characterInitialPosition = character.transform.position;
        var characterRB = character.GetComponent<Rigidbody2D>();
        characterInitialVelocity = characterRB.velocity;
        nextToSpawn = pillowPrefab;
        AudioManager.GetInstance().PlayMusic(backgroundMusic);

        // update item status at start
        initFriendCount = FindObjectsOfType<Collectible>().Length;
        // With no Collectible in the scene the friend counter is blanked instead of showing "0 /
        // 0".
        if (initFriendCount > 0)
        {
            UiController.getInstance().friendText.text = "Friends saved: " + collected.Count + " / " + initFriendCount;
        }
        else
        {
            UiController.getInstance().friendText.text = string.Empty;
        }
    }

    void Update()
    {
        // Touch input is ignored outside the play phase, before the character's first touch, and
        // while paused.
        if (PhaseController.m_instance.currentPhase != Phase.PHASE_PLAY
            || !character.firstTouchApplied || GameController.getGameController().isPaused)
        {
            return;
        }
        
        //Touch update
        var touch = GameController.queryTouchStatus();
        if (!touch.HasValue)
        {
            return;
        }
        Touch t = touch.Value;
        if (t.phase == TouchPhase.Began)
        {
            pillowUsed += 1;
            UiController.getInstance().pillowText.text = "Pillows used: " + pillowUsed;
            AudioManager.GetInstance().playOnce("plop", UnityEngine.Random.Range(0.9f, 1.05f));
            var characterRB = character.GetComponent<Rigidbody2D>();
            // Takes whichever of the current and previous velocity is larger, so a snapshot taken
            // right after a bounce slowed the character keeps the faster value.
            var velocity = characterRB.velocity.magnitude > this.character.previousVelocity.magnitude ? characterRB.velocity : this.character.previousVelocity;
            var worldPosition = Camera.main.ScreenToWorldPoint(t.position);
            // Spawned rotated 90 degrees about z; stepBack respawns with identity rotation plus
            // the stored rotation instead.
            pillow = Instantiate(nextToSpawn, worldPosition, Quaternion.Euler(0,0,90));
            pillowSprite = pillow.transform.GetChild(0).GetComponent<SpriteRenderer>();
            pillowPool.Add(pillow);
            nextToSpawn = pillowPrefab;

            // fade in trash bin
            UiController.getInstance().toggleTrashBtn(true);
            
            // Pushed on every Began, so each dropped pillow adds exactly one stack entry; a pillow
            // dropped on the trash bin pops it again.
            pushState(new CharacterState()
            {
                characterPosition = character.transform.position,
                characterVelocity = velocity,
                platformPosition = pillow.transform.position,
                platformRotation = TransformUtil.GetRotation(pillow.transform)
            });
        }

        // Recomputed every frame from the live touch so Moved and Ended test the finger's current
        // spot, not where the pillow was spawned.
        var touchWorldPosition = Camera.main.ScreenToWorldPoint(t.position);

        // Set width and height
        float worldScreenHeight = Camera.main.orthographicSize * 2f;
        float worldScreenWidth = worldScreenHeight * Camera.main.aspect;
        if (t.phase == TouchPhase.Moved)
        {
            Vector3 bottomLeft = Camera.main.transform.position - new Vector3 (worldScreenWidth * 0.5f, worldScreenHeight * 0.5f, 0);
            Debug.DrawLine(Camera.main.transform.position, bottomLeft, Color.blue);
            Debug.DrawLine(bottomLeft, touchWorldPosition, Color.green);

            // change sprite color base on whether it's in trashbin or not
            if (UiController.getInstance().isTrashBinInRange(touchWorldPosition))
            {
                // pillowSprite is null between touches, after an Ended clears it, so a move
                // without a fresh Began does not recolor.
                if (pillowSprite != null)
                {
                    pillowSprite.color = new Color32(230, 44, 44, 255);
                }
            }
            else
            {
                if (pillowSprite != null)
                {
                    pillowSprite.color = Color.white;
                }
            }
        }

        //Touch was released, remove the Pillow if it was dropped in the trash bin
        if (t.phase == TouchPhase.Ended)
        {
            // drop in nothing
            if (UiController.getInstance().isTrashBinInRange(touchWorldPosition))
            {
                // The destroyed pillow stays in pillowPool as a destroyed reference; pillowUsed is
                // not decremented, so trashed pillows still count as used.
                Destroy(pillow);
                popState();
            }
            
            pillowSprite = null;
        }
    }

    // Push function for state stack
    void pushState(CharacterState state)
    {
        characterStates.Push(state);
    }

    // Pop function for state stack
    CharacterState popState()
    {
        return characterStates.Pop();
    }

    #region Level Controll

    /// <summary>
    /// Removes from the pool before destroying so DeleteAllPillows won't touch it again.
    /// </summary>
    public void DeletePillow(GameObject target)
    {
        pillowPool.Remove(target);
        Destroy(target);
    }

    public void DeleteAllPillows()
    {
        foreach (var p in pillowPool)
        {
            Destroy(p);
        }

        pillowPool.Clear();
    }

    public void resetLevel()
    {
        // Order: state stack is cleared before the pillows go, so no snapshot refers to a removed
        // pillow; pillowUsed and collected are kept across resets.
        this.status = LevelStatus.LEVEL_BEGINNING;
        character.ResetCharacter(characterInitialPosition);
        characterStates.Clear();
        DeleteAllPillows();
    }

    //For the Level to wait a bit before reseting
    public void resetLevelDelayed(float delay)
    {
        Rigidbody2D characterRB = character.GetComponent<Rigidbody2D>();
        // Stops physics at once so the character freezes during the delay; after resetLevel the
        // next first tap restores simulation.
        characterRB.simulated = false;
        StartCoroutine(doActionAfter(delay, () =>
        {
            resetLevel();
        }));
    }

    public void collect(int id)
    {
        // CALLED BY collectible prefabs
        // add item to the list that contains the id for the ones collected
        Debug.Log("Collected item: " + id);
        collected.Add(id);

        UiController.getInstance().friendText.text = "Friends saved: " + collected.Count + " / " + initFriendCount;
    }

    public void finish()
    {
        achievement.pillowUsed = pillowUsed;
        // Collected friends only ever rise to a new best, while pillowUsed is overwritten with
        // this run's count.
        if (collected.Count > achievement.CollectedFriends)
        {
            achievement.CollectedFriends = collected.Count;
        }
        // Set memory to lastPlayedScene if passed a new highest level
        UserData.GetInstance().lastPlayedLevelScense = SceneManager.GetActiveScene().buildIndex;
        UserData.GetInstance().setAchievement(levelIndex, achievement);
        // play winning sound
        AudioManager.GetInstance().playOnce("finish",1);
    }

    public LevelAchievement getLevelData()
    {
        return new LevelAchievement
        {
            CollectedFriends = this.collected.Count,
            levelIndex = this.levelIndex,
            pillowUsed = this.pillowUsed
        };
    }

    /// <summary>
    /// Pops stepBackForCloudWall snapshots and restores the oldest of them; e.g. with 5 on the
    /// stack and 2 requested, 3 remain and the character returns to the 4th snapshot. With fewer
    /// than requested, the whole level resets.
    /// </summary>
    public void stepBack(int stepBackForCloudWall)
    {
        if (characterStates.Count < stepBackForCloudWall)
        {
            resetLevel();
            return;
        }
        // FIRST MOVE
        // This reference copy first state
        var charState = characterStates.Pop();
        // Pop until the state is matched if there is more state for more steps
        for (int i = 1; i < stepBackForCloudWall; i++)
        {
            charState = characterStates.Pop();
        }
        // Move character to old location
        character.transform.position = charState.characterPosition;
        character.GetComponent<Rigidbody2D>().velocity = charState.characterVelocity;

        // SECOND INSTANTIATE A NEW PILLOW
        var platform = Instantiate(pillowPrefab, charState.platformPosition, Quaternion.identity);
        pillowPool.Add(platform);
        platform.GetComponent<Rigidbody2D>().rotation = charState.platformRotation;
    }

    public void enterPlanModeDelayed(float delay)
    {
        // The dead animation plays and physics stops before the switch to the observe phase.
        character.GetComponent<Animator>().SetBool("isDead", true);
        character.GetComponent<Rigidbody2D>().simulated = false;
        StartCoroutine(doActionAfter(delay, () =>
        {
            enterPlanMode();
        }));
    }

    // Enter Loading plan overview map scene
    public void enterPlanMode()
    {
        PhaseController.m_instance.switchPhase(Phase.PHASE_OBSERVE);
    }

    public void updateNextSpawn(Transform newSpawnPosition)
    {
        characterInitialPosition = newSpawnPosition.position;
    }

    IEnumerator doActionAfter(float sec, Action action)
    {
        yield return new WaitForSeconds(sec);
        action();
    }
    #endregion
}
