/*
 * When the level's character enters the trigger and is not a ghost, the pickup turns off its
 * collider, sets the Animator's activate flag and hands its transform to the level's
 * updateNextSpawn.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour
{

    public GameObject nextToSpawn;

    void OnTriggerEnter2D(Collider2D other){
        

        if(other.GetComponentInParent<Rigidbody2D>().gameObject.GetInstanceID() !=
        GameController.CurrentLevel.character.gameObject.GetInstanceID()) {
            // Any other body that enters is destroyed.
            Destroy(other.gameObject);
            return;
        }

        if(other.GetComponentInParent<Character>()) {
            Character character = other.GetComponentInParent<Character>();

            if(character.isGhost) {
                return;
            }

        }

        // With the collider off, the pickup fires only once.
        GetComponent<Collider2D>().enabled = false;
        GetComponent<Animator>().SetBool("activate",true);
        
        GameController.currentLevel.updateNextSpawn(transform);
    }
}
