/*
 * A switch that the level's character turns on by entering its trigger. The first entry plays the
 * hit animation, spawns the pulse, disables each listed Boundary component and plays a click.
 * After that, blockedTrigger makes every later entry do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Switch : MonoBehaviour
{

    
    public Boundary[] boundries;
    public float opacityWhenDisable = 0.5f;
    public bool status = true;
    Animator animator;
    public bool blockedTrigger;
    public Animation pulse;
    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D other){

         if(other.GetComponentInParent<Rigidbody2D>().gameObject.GetInstanceID() !=
        GameController.CurrentLevel.character.gameObject.GetInstanceID()) {
                return;
            }
        if(!blockedTrigger) {
            status = true;

            animator.SetTrigger("Hit_Trigger");
            Instantiate(pulse,transform.position,Quaternion.identity);

            foreach(Boundary boundary in boundries) {
                // Only the Boundary component is disabled; its game object stays active.
                boundary.enabled = false;
            }

            // Set after the effects run, so the switch reacts once while the flag stays true.
            blockedTrigger = true;

            AudioManager.GetInstance().playOnce("switch_click",1f);
        }

    }

    void OnTriggerExit2D(Collider2D collision) {

    }

    System.Collections.IEnumerator Block () {
        yield return new WaitForSeconds(2);
        blockedTrigger = false;
    }
}
