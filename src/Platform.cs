/*
 * A platform the player steers. The newest instance turns toward the dragged pointer, and
 * releasing the pointer starts its countdown to destruction. Awake makes it current, shows its
 * arrow and starts a coroutine that waits for readyToDie and then for ageInSecond more seconds.
 * LateUpdate records whether the angle changed this frame. Contact with the level's character
 * plays a particle effect and asks LevelController to delete it. Destruction spawns poofPrefab
 * unless the application is quitting.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Rigidbody2D))]
public class Platform : MonoBehaviour
{
    /// <summary>
    /// Overwritten by every Awake, so only the newest platform reacts to input and older ones skip
    /// Update.
    /// </summary>
    static Platform current = null;

    public float ageInSecond = 5;
    public bool isRotating = true;
    public float rotationAngleSpeed = 180;
    public float deadZone = 10;
    public GameObject poofPrefab;

    public GameObject arrowIndicator;

    bool readyToDie;
    

    Vector2 targetPos;
    float startRot;
    public static bool quitting;

    void Awake() {
        current = this;
        arrowIndicator.SetActive(true);
        StartCoroutine(dieAfter());
    }

    System.Collections.IEnumerator dieAfter()
    {
        // The lifetime counts from the release, not from creation.
        yield return new WaitUntil(()=>readyToDie);
        yield return new WaitForSeconds(ageInSecond);
        Destroy(gameObject);
    }
    // Update is called once per frame

    void Update()
    {
        if(Platform.current != this) {
            return;
        }
        Touch? touch = GameController.queryTouchStatus();
        
        if(touch == null) {
            return;
        }
        switch(touch.Value.phase)
        {
            case TouchPhase.Moved:
            
                Vector2 touchPoint = Camera.main.ScreenToWorldPoint(touch.Value.position);
                Vector2 toTouch = touchPoint - (Vector2)transform.position;
                Debug.DrawLine(touchPoint, transform.position, Color.cyan);
                // Compared squared: with deadZone 10, the pointer must be more than 10 world units
                // away (sqrMagnitude over 100).
                if(toTouch.sqrMagnitude > deadZone*deadZone) {
                    startRot = TransformUtil.GetRotation(transform);
                    // The step passed is rotationAngleSpeed × deltaTime, for example 180 × 1/60 =
                    // 3.
                    TransformUtil.TurnToward2D(transform, touchPoint, rotationAngleSpeed * Time.deltaTime);
                }
                break;
            case TouchPhase.Ended:
                // Releasing the pointer starts the death timer and hides the arrow. A later drag
                // still turns the platform while it is current.
                this.readyToDie = true;
                arrowIndicator.SetActive(false);
                break;
        }
    }

    void LateUpdate()
    {
        // True when this frame's turn changed the angle; startRot then catches up, so without a
        // turn the flag falls false.
        float rotation = TransformUtil.GetRotation(transform);
        isRotating = Math.Abs(startRot - rotation) > 1e-9;
        startRot = rotation;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        GameObject obj = collision.gameObject;

        // Collisions are ignored unless the parent rigidbody belongs to the level's character.
        if(obj.GetComponentInParent<Rigidbody2D>().gameObject.GetInstanceID() !=
        GameController.CurrentLevel.character.gameObject.GetInstanceID()) {
                return;
            }

        GetComponentInChildren<ParticleSystem>().Play();
        LevelController.Instance.DeletePillow(this.gameObject);

    }

    void OnLevelWasLoaded(int level) {
        // Clears the flag from an earlier quit so that destroyed platforms spawn poofs again.
        quitting = false;
    }
    void OnApplicationQuit() {
        quitting = true;
    }

    void OnDestroy() {
        if(!quitting) {
            Instantiate(poofPrefab, transform.position, transform.rotation);
        }
    }
}
