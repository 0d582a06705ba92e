/*
 * Logs a message, then forwards to ActivateIncreaseSlide on the shared UiController instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    private void ActivateIncreaseSlide()
    {
        Debug.Log("increase");
        UiController.getInstance().ActivateIncreaseSlide();
    }
}
