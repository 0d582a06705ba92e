/*
 * Drops a given number of pillow prefabs from this object's position, spread evenly over a set
 * time. dropPillows sets the count and the interval and starts the run. Update then calls
 * makePillow once per interval. Each call spawns one pillow with a random x offset and tilt and
 * lowers the count, and the run stops when the count reaches zero.
 */
using UnityEngine;

public class PillowProducerScript : MonoBehaviour
{
    /*
     * Used in level end screen
     * Attach to Pillow Generator
     * 
     */

    public GameObject pillowsToDrop;
    public float instatiationTimer;
    public float minTimer;
    public bool test;


    public int range = 2;

    public float rotateBase = 270;
    public float rotateDeviation = 30;

    private float dropInterval;
    private int numPillowsToSpawn;
    private Transform producerTransform;
    private bool isMade;
    private bool dropPillowBool;

    private float timer;


    // Start is called before the first frame update
    void Start()
    {
        producerTransform = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (dropPillowBool)
        {
            timer += Time.deltaTime;
            if (timer >= dropInterval && numPillowsToSpawn >= 0)
            {
                makePillow();
                timer = 0;
                if(numPillowsToSpawn == 0)
                {
                    dropPillowBool = false;
                }
            }
        }
    }
    public void dropPillows(int amountPillows)
    {
        // Splits instatiationTimer evenly across the pillows: 2 s over 4 pillows gives 0.5 s each.
        // With zero pillows the interval is infinite or NaN, so the check in Update never passes
        // and none drop.
        dropInterval = instatiationTimer / amountPillows;
        dropPillowBool = true;
        numPillowsToSpawn = amountPillows;
        Debug.Log("temp is " + dropInterval);
    }
    void makePillow()
    {
        // Both bounds are ints, so the integer overload applies and its max is excluded: a range
        // of 2 gives -2, -1, 0 or 1.
        float xOffset = Random.Range(-range, range);
        float zRot = Random.Range(rotateBase - rotateDeviation, rotateBase + rotateDeviation);
        Debug.Log(zRot);
        // Keeps this transform's x and y angles; z is the random zRot.
        Quaternion rot = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, zRot);
        Instantiate(pillowsToDrop, new Vector2(producerTransform.position.x + xOffset, producerTransform.position.y), rot);
        Debug.Log("Made A pillow");
        numPillowsToSpawn--;
    }
}
