using System.Collections;
using UnityEngine;

/// <summary>
/// The level's main camera; a bounce moves it a short way along a direction and lets it settle back.
/// </summary>
public class MainCamera : MonoBehaviour
{
    public static MainCamera Instance;

    // True while the camera stands at its initial position.
    public bool initPos = true;
    public float bounceDistance = 0.3f;
    public float bounceTime = 0.2f;

    Vector3 initialPosition;

    void Awake()
    {
        Instance = this;
        initialPosition = transform.localPosition;
    }

    public void BounceCamera(Vector2 direction)
    {
        StartCoroutine(bounce(direction.normalized * bounceDistance));
    }

    IEnumerator bounce(Vector2 offset)
    {
        initPos = false;
        for (float time = 0; time < bounceTime; time += Time.deltaTime)
        {
            transform.localPosition = initialPosition + (Vector3)offset * Mathf.Sin(Mathf.PI * time / bounceTime);
            yield return null;
        }
        transform.localPosition = initialPosition;
        initPos = true;
    }
}
