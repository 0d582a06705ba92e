/*
 * Gathers pointer input once per frame and stores it as one nullable Touch that other scripts poll
 * with queryTouchStatus, along with a double-tap query. A real touch is passed through as it is.
 * Mouse input is turned into a synthetic Touch with Began, Moved and Ended phases, a delta from
 * the previous mouse position, and a tap count built from presses that come close together.
 * Because the work runs in LateUpdate, scripts that read it in Update see what was stored in the
 * previous frame. The class also holds the current level, pauses and resumes the character's
 * rigidbody, and returns to scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last GameController to wake is the one getGameController returns.
    /// </summary>
    static GameController m_instance;
    static bool isMouseDownBefore;
    /// <summary>
    /// Holds the last touch given to touchHandler, and it stays there across frames. It is cleared
    /// only in a frame with no touches, no held mouse button and no release.
    /// </summary>
    static Touch? touchStatus = null;
    static Vector3 lastMousePosition;

    public bool isPaused;

    static float lastTapTime;
    /// <summary>
    /// Longest gap in seconds between two press starts that still counts them as one multi-tap.
    /// </summary>
    static float tapIntervalMaxTime = 0.8f;
    static bool hasDoubleTap;
    /// <summary>
    /// Frame in which tapCount first reached 2; isDoubleTapped compares frames against it.
    /// </summary>
    static int doubleTapFrame;
    static int tapCount;

    public static LevelController currentLevel;

    static bool isCalledInFrame;
    

    public static LevelController CurrentLevel {
        get {
            return currentLevel;
        }
    }

    // Start is called before the first frame update
    void Awake()
    {
        m_instance = this;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        updateInputStatus();
    }

    /// <summary>
    /// Returns true only when the pointer is over a UI object and the selected object has a Button
    /// component.
    /// </summary>
    static bool wasAButton() {
        var eventSystem = UnityEngine.EventSystems.EventSystem.current;
        if(!eventSystem.IsPointerOverGameObject()) {
            return false;
        }

        if(!eventSystem.currentSelectedGameObject){
            return false;
        }
        if(eventSystem.currentSelectedGameObject.GetComponent<UnityEngine.UI.Button>() == null) {
            return false;
        }

        return true;

    }

    /// <summary>
    /// When a button was hit, the method returns before anything is written, so touchStatus keeps
    /// its value from the frame before.
    /// </summary>
    static void updateInputStatus() {

        ///
        /// don't read touch input when user press ui button or ui element
        ///
        if(wasAButton()) {
            return;
        }


        // Only the first finger is read; a real touch's tapCount comes from the platform.
        if(Input.touchCount > 0)
        {
            //if there is a valid finger arrived, directly return it
            Touch touch = Input.GetTouch(0);
            touchHandler(touch);
        } else {
            // if use mouse, construct a fake touch
            Touch fakeTouch = new Touch(){
                fingerId = 10,
                position = Input.mousePosition,
                deltaTime = Time.deltaTime
            };
            if(Input.GetMouseButton(0))
            {
                //if this is the first frame
                if(!isMouseDownBefore) {
                    
                    // lastTapTime is stamped when a press starts, so gaps are measured press to
                    // press. For example, presses at 1.0 s and 1.5 s give a gap of 0.5, which is
                    // under 0.8, so tapCount becomes 2. A further press at 2.4 s gives a gap of
                    // 0.9 and resets it to 1.
                    if((Time.time - lastTapTime) < tapIntervalMaxTime)
                    {
                        tapCount += 1;
                    } else{
                        tapCount = 1;
                    }
                    fakeTouch.phase = TouchPhase.Began;
                    
                    lastMousePosition = Input.mousePosition;
                    fakeTouch.deltaPosition = Vector2.zero;

                    //update input timestamp
                    lastTapTime = Time.time;

                }//or not the first frame
                else {
                    
                    fakeTouch.phase = TouchPhase.Moved;
                    
                    // Delta in screen pixels since the last frame, which matches what a real Moved
                    // touch reports.
                    fakeTouch.deltaPosition = Input.mousePosition - lastMousePosition;
                    lastMousePosition = Input.mousePosition;
                }

                isMouseDownBefore = true;
                //fake touch count

                fakeTouch.tapCount = tapCount;

                touchHandler(fakeTouch);
            } else {
                //input up
                if(Input.GetMouseButtonUp(0) && isMouseDownBefore)
                {
                    isMouseDownBefore = false;
                    
                    fakeTouch.phase = TouchPhase.Ended;
                    fakeTouch.tapCount = tapCount;
                    
                    touchHandler(fakeTouch);

                }else {

                    touchStatus = null;
                    hasDoubleTap = false;
                }
            }
        }

    }

    static void touchHandler(Touch touch) {

        // hasDoubleTap latches, so a held second press records the frame only once, until the idle
        // reset.
        if(touch.tapCount == 2 && !hasDoubleTap) {
            hasDoubleTap = true;

            doubleTapFrame = Time.frameCount;
        }

        touchStatus = touch;
    }

    /// <summary>
    /// True only when frame is exactly one away from doubleTapFrame. For example, a double tap
    /// stored in the LateUpdate of frame 100 is seen once by an Update in frame 101 and not after
    /// that.
    /// </summary>
    public static bool isDoubleTapped(int frame) {
        return hasDoubleTap && 
                ((frame - doubleTapFrame == 1) || (frame - doubleTapFrame == -1));
    }

    public static Touch? queryTouchStatus() {
        return touchStatus;
    }

    public static GameController getGameController() {
        return m_instance;
    }

    public static void setCurrentLevel(LevelController lvl) {
        currentLevel = lvl;
    }

    /// <summary>
    /// Toggles pause by passing false, then true, to the character's SetRBActive, with isPaused
    /// tracking which state is in force.
    /// </summary>
    public void pauseGame() {
        if(!isPaused) {
            LevelController.Instance.character.SetRBActive(false);
            isPaused = true;
        } else {
            LevelController.Instance.character.SetRBActive(true);
            isPaused = false;
        }
    }
    public void ForcePause() {
        LevelController.Instance.character.SetRBActive(false);
        isPaused = true;
    }
    public void ForceResume() {
        LevelController.Instance.character.SetRBActive(true);
        isPaused = false;
    }
    public static void quitToMain() {
        // timeScale is set back to 1 before scene build index 0 is loaded.
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }

    public static void finishCurrentLevel()
    {
        // Needs currentLevel to have been set first; otherwise this call dereferences null.
        currentLevel.finish();
    }


}
