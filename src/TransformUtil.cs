using UnityEngine;

public static class TransformUtil
{
    // The z angle in degrees.
    public static float GetRotation(Transform transform)
    {
        return transform.eulerAngles.z;
    }

    // Turns the z angle by at most maxDegrees toward pointing the right axis at the point.
    public static void TurnToward2D(Transform transform, Vector2 point, float maxDegrees)
    {
        Vector2 direction = point - (Vector2)transform.position;
        float current = GetRotation(transform);
        float target = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        float turn = Mathf.Clamp(Mathf.DeltaAngle(current, target), -maxDegrees, maxDegrees);
        transform.rotation = Quaternion.Euler(0, 0, current + turn);
    }
}
