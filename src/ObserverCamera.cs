/*
 * A second camera that switches between its starting view and a zoomed view on each double tap.
 * While zoomed, Moved touches drag it. A toggle resets timePassed, and after that each frame lerps
 * position and orthographic size between the start values and the main camera's size until
 * timePassed reaches zoomTime.
 */
using UnityEngine;

public class ObserverCamera : MonoBehaviour
{
    public bool isZoomIn;
    public Camera mainCamera;
    public float zoomTime = 2;
    public float dragMoveRatio = 0.05f;
    private Camera camera;
    private float cameraSize;
    /// <summary>
    /// It starts equal to the default zoomTime, so no transition runs before the first double tap.
    /// </summary>
    private float timePassed = 2;

    private Vector3 initialPosition;
    private Vector3 currentCamPos;
    private Vector2 savedTouchPosition;

    // Start is called before the first frame update
    void Start()
    {
        camera = GetComponent<Camera>();
        initialPosition = camera.transform.position;
        savedTouchPosition = initialPosition;

        cameraSize = camera.orthographicSize;

    }

    // Update is called once per frame
    void Update()
    {
        Touch? lastTouch = GameController.queryTouchStatus();

        currentCamPos = transform.position;

        

        if (lastTouch != null&& isZoomIn)
        {
            Touch touch = lastTouch.Value;
            
            if (touch.phase == TouchPhase.Moved)
            {
                // Subtracting moves the view with the finger. A delta of (10, 0) at ratio 0.05
                // shifts the camera by -0.5 on x.
                transform.position -= (dragMoveRatio * (Vector3)touch.deltaPosition);
            }
        }

        if (GameController.isDoubleTapped(Time.frameCount))
        {
            Debug.Log("double tapped");
            timePassed = 0;
            isZoomIn = !isZoomIn;
        } 

        if (isZoomIn && timePassed < zoomTime)
        {
            // Lerp clamps timePassed to 1, so the end values are already reached after one second
            // while the branch keeps running until zoomTime.
            transform.position = Vector3.Lerp(initialPosition, currentCamPos, timePassed);
            camera.orthographicSize = Mathf.Lerp(cameraSize, mainCamera.orthographicSize, timePassed);

            timePassed += Time.deltaTime;
        }

        if (!isZoomIn && timePassed < zoomTime)
        {
            transform.position = Vector3.Lerp(currentCamPos, initialPosition, timePassed);
            camera.orthographicSize = Mathf.Lerp(mainCamera.orthographicSize, cameraSize, timePassed);

            timePassed += Time.deltaTime;
        }



    }
}
