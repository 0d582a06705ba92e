/*
 * Collects itself when the current level's character enters its trigger. It hides this object,
 * reports its ID to the current level and plays the collect sound.
 */
using UnityEngine;

public class Collectible : MonoBehaviour
{
    public int ID;
    public bool isTriggered;
    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only the body whose Rigidbody2D owner is the current level's character counts. Ghost
        // clones are separate objects and stop here.
        if (other.GetComponentInParent<Rigidbody2D>().gameObject.GetInstanceID() != GameController.
            CurrentLevel.character.gameObject.GetInstanceID())
        {
            Debug.Log("nope");
            return;
        }
        var component = other.GetComponentInParent<Character>();
        if (component && component.isGhost)
        {
            return;
        }
        
        isTriggered = true;
        this.gameObject.SetActive(false);
        GameController.currentLevel.collect(ID);
        MonoSingleton<AudioManager>.GetInstance().playOnce("collect");
           
    }
}
