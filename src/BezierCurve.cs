using System.Collections.Generic;
using UnityEngine;

// The points the camera moves on along, and the one it heads for.
public class BezierCurve : MonoBehaviour
{
    public List<Vector2> goals = new List<Vector2>();
    public int nextGoalIdx;
}
