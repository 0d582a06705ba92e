using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SceneSwticher : MonoSingleton<SceneSwticher>
{
    public CanvasGroup fadeGroup;
    public float fadeTime = 1.5f;
    public AnimationCurve fadeTweenCurve;

    Coroutine fadeRoutine;
    Coroutine sceneSwitchRoutine;
    /// <summary>
    /// -1 until a switch through this class happens, so the next level is then build index 0.
    /// </summary>
    int previousScene = -1;

    private void Start()
    {
        fadeGroup.alpha = 0f;
        fadeGroup.interactable = false;
        fadeGroup.blocksRaycasts = false;

        //Do whatever onb level finish fading
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    // The code below is only used for tutorial scene, both method details below
    // we try to only swtich next level to previous level in SceneManager
    // NO guarantee for correctness if we pass invalid argument
    public int GetNextLevelSceneIndex()
    {
        // -1 marks that the previous scene was the last one in build settings.
        if(previousScene + 1 == SceneManager.sceneCountInBuildSettings)
        {
            return -1;
        }
        return previousScene + 1;
    }

    public void SwitchScene(string newSceneName, bool isDoingFade)
    {
        //Coroutine wil only be called if sceneSwitch wasn't allocated
        if(sceneSwitchRoutine == null)
        {
            sceneSwitchRoutine = StartCoroutine(DoSwitchSceneRoutine(newSceneName, isDoingFade));
        }
    }

    public void SwitchScene(int newSceneIndex, bool isDoingFade)
    {
        if (sceneSwitchRoutine == null)
        {
            sceneSwitchRoutine = StartCoroutine(DoSwitchSceneRoutine(newSceneIndex, isDoingFade));
        }
    }

    //Return game's current Level index
    public int GetCurrentLevelIndex()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }

    private void OnDestroy()
    {
        //Do an unsubscribe here
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    //Performs this when Level finishes loading (with or without fade)
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        //If we are performing fade, fadeOut after we done all the updated level (UI, inputs .....etc.)
        if (fadeGroup.alpha == 1)
        {
            // Alpha is exactly 1 only after a fade-out completed, so scenes loaded without fading
            // skip the fade-in.
            fadeRoutine = StartCoroutine(DoFadeRoutine(0f, fadeTime));
        }
    }

    IEnumerator DoSwitchSceneRoutine(string newSceneName, bool isDoingFade)
    {
        //If we have to fade, do on leaving the scene
        if (isDoingFade)
        {
            // A fade-in still running from the last load is stopped before fading out.
            if (fadeRoutine != null)
            {
                StopCoroutine(fadeRoutine);
            }

            // Waits for full black before loading so the load happens under cover.
            yield return DoFadeRoutine(1f, fadeTime);
        }

        // Recorded before LoadScene, so GetNextLevelSceneIndex on the new scene counts from the
        // scene being left.
        previousScene = SceneManager.GetActiveScene().buildIndex;
        SceneManager.LoadScene(newSceneName, LoadSceneMode.Single);

        sceneSwitchRoutine = null;
    }

    IEnumerator DoSwitchSceneRoutine(int newSceneIndex, bool isDoingFade)
    {
        //If we have to fade, do on leaving the scene
        if (isDoingFade)
        {
            if (fadeRoutine != null)
            {
                StopCoroutine(fadeRoutine);
            }

            yield return DoFadeRoutine(1f, fadeTime);
        }

        previousScene = SceneManager.GetActiveScene().buildIndex;
        SceneManager.LoadScene(newSceneIndex, LoadSceneMode.Single);

        sceneSwitchRoutine = null;
    }

    IEnumerator DoFadeRoutine(float endAlpha, float fadeTime)
    {
        // Forces normal time scale, since a paused game would stall the deltaTime-driven fade.
        Time.timeScale = 1f;

        // Blocks input under the fade while it runs.
        fadeGroup.interactable = true;
        fadeGroup.blocksRaycasts = true;

        float startAlpha = fadeGroup.alpha;
        float currentTime = 0f;
        while (currentTime < fadeTime)
        {
            fadeGroup.alpha = Mathf.Lerp(startAlpha, endAlpha, fadeTweenCurve.Evaluate(currentTime / fadeTime));
            yield return null;
            // Time advances after the yield, so the first frame uses curve value at 0; the final
            // alpha is set exactly after the loop.
            currentTime += Time.deltaTime;
        }

        fadeGroup.alpha = endAlpha;
        fadeGroup.interactable = false;
        fadeGroup.blocksRaycasts = false;

        fadeRoutine = null;
    }
}
