/*
 * Ends the level when the current level's character collides with this body. It marks the level
 * finished, freezes the character and switches to scene 1. Any other object that collides is
 * destroyed instead.
 */
using UnityEngine;
[RequireComponent(typeof(Rigidbody2D))]
public class FinishLevel : MonoBehaviour
{
	void Start () 
	{
		
	}
	
	
	void Update () 
	{
		
	}

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.GetInstanceID() != GameController
            .CurrentLevel.character.gameObject.GetInstanceID())
        {
            Debug.Log("wesdf");
            GameObject.Destroy(other.gameObject);
            return;
        }
            
        
        GameController.finishCurrentLevel();

        LevelController.Instance.character.OnFinish();
        MonoSingleton<SceneSwticher>.GetInstance().SwitchScene(1, true);
         

    }
}
