/*
 * Keeps a path preview alive by repeatedly cloning this object as a hidden ghost carrying the
 * body's current velocity and rotation. The clone's Character runs the prediction. The static
 * hasIndicator flag links the two: it is set when a clone spawns and cleared by the clone or by a
 * timed destroy after GeneratingInterval, and then the loop spawns the next clone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Character))]
[RequireComponent(typeof(ApplyInitialVelocity))]

public class Indicator : MonoBehaviour
{
    public static bool hasIndicator = false;
    public Gradient lineGradient;
    new Rigidbody2D rigidbody;
    float GeneratingInterval = 0.01f;
    public float indicatorLifeTime = 5;

    // Use this for initialization
    void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        StartCoroutine(indicateSelf());
        GetComponent<LineRenderer>().colorGradient = lineGradient;
    }

    bool canIndicate()
    {
        return !LevelController.Instance.character.isDead;
    }
    IEnumerator indicateSelf()
    {
        while (true)
        {
            // Instantiating runs Awake on the copy, including Character's, which sets
            // initialVelocity. The assignments below overwrite that.
            var ghost = GameObject.Instantiate(this.gameObject, transform.position, Quaternion.identity);
            hasIndicator = true;
            var lineRenderer = ghost.GetComponent<LineRenderer>();
            lineRenderer.enabled = true;
            var rb = ghost.GetComponent<Rigidbody2D>();
            // The clone stays out of simulation until its own Update enables it for the manual
            // stepping.
            rb.simulated = false;
            var character = ghost.GetComponent<Character>();
            character.isGhost = true;
            
            rb.velocity = rigidbody.velocity;
            rb.rotation = rigidbody.rotation;
            var aiv = ghost.GetComponent<ApplyInitialVelocity>();
            aiv.velocity = rigidbody.velocity;
            aiv.rotation = rigidbody.rotation;
            // Disabled so the clone never starts its own spawning loop, because Unity skips Start
            // on a disabled component.
            ghost.GetComponent<Indicator>().enabled = false;
            SpriteRenderer[] spriteRenderers = ghost.GetComponentsInChildren<SpriteRenderer>();
            foreach(SpriteRenderer spriteRenderer in spriteRenderers)
            {
                spriteRenderer.enabled = false;
            }
            StartCoroutine(destroyIndicator(ghost));
            yield return new WaitUntil(() => !hasIndicator);
        }
    }

    IEnumerator destroyIndicator(GameObject obj)
    {
        yield return new WaitForSeconds(GeneratingInterval);
        hasIndicator = false;
        GameObject.Destroy(obj);
    }
}
