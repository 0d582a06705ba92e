/*
 * Moves an orthographic camera so the leader and the next BezierCurve goal stay in view. Each late
 * update it steps the curve's goal index, using a detection box detectRatio times the screen size.
 * While a touch is held, it zooms out and slides toward a target box fixed when the touch began,
 * until the screen strictly contains that box.
 */
using UnityEngine;

public class CameraFollower : MonoBehaviour {
	public new Camera camera;
	public GameObject leader;
	public float cameraMaxZoomSpeed = 20f;
	public float cameraMaxMoveSpeed = 20f;
	public float detectRatio = 3f;
	private Bounds minBounds;

	BezierCurve curve;

	void Awake () 
	{
		camera = GetComponentInChildren<Camera>();
		curve = GetComponent<BezierCurve>();
	}
	
	/// <summary>
	/// Returns the visible world rectangle scaled by ratio. With orthographicSize 5 on a 1920×1080
	/// screen, h is 10 and w about 17.8, so ratio 3 gives about 53.3 by 30.
	/// </summary>
	Bounds getBounds(float ratio = 1f) {
		Transform camTransform = camera.transform;
		float x = camTransform.position.x;
		float y = camTransform.position.y;
		float h = camera.orthographicSize * 2;
		float w = h * Screen.width / Screen.height ;
		return new Bounds(new Vector3(x, y, 1), new Vector3(w * ratio, h * ratio, 1f));
	}

	/// <summary>
	/// The comparisons are strict, so a point lying exactly on an edge counts as outside.
	/// </summary>
	bool isPointIn(Bounds bounds, Vector3 point) {
		return point.x > bounds.min.x 
			&& point.x < bounds.max.x 
			&& point.y > bounds.min.y 
			&& point.y < bounds.max.y;
	}

	bool isBoundIn(Bounds container, Bounds inbox) {
		return inbox.min.x > container.min.x 
			&& inbox.max.x < container.max.x
			&& inbox.min.y > container.min.y
			&& inbox.max.y < container.max.y;
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(minBounds.center, minBounds.size);
		var bounds = getBounds(1f);
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(bounds.center, bounds.size);

	}

	void LateUpdate () {
		// Advances once the goal falls within detectRatio times the screen, never past the last
		// goal; goes back once the previous goal is out of it. The index check comes after the
		// indexing, so nextGoalIdx must already be in range.
		Bounds detectBounds = getBounds(detectRatio);
		if (isPointIn(detectBounds, curve.goals[curve.nextGoalIdx]) && curve.nextGoalIdx < curve.goals.Count - 1) {
			Debug.Log("++");
			curve.nextGoalIdx ++;
		} else if (curve.nextGoalIdx != 0 && !isPointIn(detectBounds, curve.goals[curve.nextGoalIdx - 1])) {
			curve.nextGoalIdx--;
		}
		var touchState = GameController.queryTouchStatus();
		if (touchState == null) {
			return;
		}
		var touch = (Touch)touchState;
		if (touch.phase == TouchPhase.Began) {
			// The target is the screen at touch start, grown to include the leader, the camera and
			// the next goal. It stays fixed while the touch moves.
			minBounds = getBounds(1f);
			minBounds.Encapsulate(leader.transform.position);
			minBounds.Encapsulate(camera.transform.position);
			minBounds.Encapsulate(curve.goals[curve.nextGoalIdx]);
		} else if (touch.phase == TouchPhase.Moved) {
			Bounds screenBounds = getBounds(1f);
			Debug.DrawLine(camera.transform.position, curve.goals[curve.nextGoalIdx], Color.gray);
			if (isBoundIn(screenBounds, minBounds)) {
				return;
			}
			// Zoom only grows here. At speed 20 and 60 frames per second, each frame adds about
			// 0.33 to the orthographic size.
			camera.orthographicSize += cameraMaxZoomSpeed * Time.deltaTime;
			camera.transform.position = Vector2.MoveTowards(camera.transform.position, minBounds.center, cameraMaxMoveSpeed * Time.deltaTime);
		}
	}
}
