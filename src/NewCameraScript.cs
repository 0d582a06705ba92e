using UnityEngine;

public class NewCameraScript : MonoBehaviour
{
    
    public Transform leader;
    public LineRenderer lineToFollow;
    Vector3[] arrayOfLinePoints;

    void Start()
    {
        // The line's points are cached once; later edits to the LineRenderer are not seen.
        arrayOfLinePoints = new Vector3[lineToFollow.positionCount];
        lineToFollow.GetPositions(arrayOfLinePoints);
    }

    void Update()
    {
        transform.position = leader.position;
    }
        
    /*
     * Param:
     *      Leader = the position of the leader being followed by camera
     *      positionArray = mean to store the position Array of a linerenderer line
     * Return:
     *      The Index of first vector in the Line to Vector2 leader , while its x-posiiton left of the x-position of leader
     */
    int indexOfClosestVectorOnLine(Vector2 leader, Vector3[] positionsArray)
    {
        // j lags i by one, so the result is the last point whose x is not beyond leader.x; e.g. xs
        // 0,2,4 and leader 3 gives 1. If the first point is already beyond, 0 is returned.
        int i = 0, j = 0;
        // There is no concept of bounds checking, and indexes don't go past length of an array. So normal ==.
        for (i = 0; i < positionsArray.Length; i++)
        {
            if (positionsArray[i].x > leader.x)
            {
                //Return index
                return j;
            }
            j = i;
        }


        Debug.Log("This is an unexpected event...");
        // If this code does executes, then it means across the whole Line from the closest index #0 and last one #length-1
        // none of the Vector2's are smaller than the Leader, leading to the conclusion that the Position of Leader DOES go beyond the boundaries of the line
        return i;
    }

    /*
     * Param: LineRenderer line, Vector2 worldPos
     * Return:
     *      A Vector becomes the intersection between the PERPENDICULAR LINE CROSSING the leader and THE LEADER
     *      + Line Render Line
     */
    Vector2 getClosestOnLine(LineRenderer line, Vector2 worldPos)
    {
        return new Vector2(0.0f, 0.0f);
    }

    Vector2 getPointOnLine(Vector2 leader, float slope, float yIntercept)
    {
        float y = leader.x * slope + yIntercept;
        return new Vector2(leader.x,y);
    }

    float getSlope(Vector2 point1, Vector2 point2)
    {
        // Vertical segments (equal x) divide by zero and give infinity or NaN.
        return (point2.y - point1.y) / (point2.x - point1.x);
    }

    float getYIntercept(Vector2 point1, Vector2 point2, float slope)
    {
        return point1.y - (point1.x * slope);
    }
    /*
     *      Mid-point is the easiest midpoint
     * 
     */
    Vector2 getMidpoint(float x1, float y1, float x2, float y2)
    {
        float x = (x2 + x1)/2.0f;
        float y = (y2 + y1)/2.0f;
        return new Vector2(x, y);
    }
}
