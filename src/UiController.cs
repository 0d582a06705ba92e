using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's UI: counters, tap-to-start, the persistent group, the trash bin and the tutorial slides.
/// </summary>
public class UiController : MonoBehaviour
{
    static UiController m_instance;

    public GameObject tapToStart;
    public CanvasGroup persistentGroup;
    public Text friendText;
    public Text pillowText;
    // On screen space, so its position is in screen pixels.
    public GameObject trashBin;
    public float trashBinRange = 50f;
    public GameObject[] slides = new GameObject[0];

    int currentSlide;

    void Awake()
    {
        m_instance = this;
    }

    public static UiController getInstance()
    {
        return m_instance;
    }

    public void toggleTrashBtn(bool show)
    {
        trashBin.SetActive(show);
    }

    public bool isTrashBinInRange(Vector3 worldPoint)
    {
        Vector2 screenPoint = Camera.main.WorldToScreenPoint(worldPoint);
        return Vector2.Distance(screenPoint, trashBin.transform.position) < trashBinRange;
    }

    public void ActivateIncreaseSlide()
    {
        if (currentSlide + 1 < slides.Length)
        {
            slides[currentSlide].SetActive(false);
            currentSlide++;
            slides[currentSlide].SetActive(true);
        }
    }
}
