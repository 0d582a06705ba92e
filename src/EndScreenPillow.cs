using UnityEngine;

public class EndScreenPillow : MonoBehaviour
{
    public Vector2 speedTrigger = new Vector2(2, 2);
   ParticleSystem particles;
    bool firstTime = true;

    // Use this for initialization
    void Start()
    {
        particles = GetComponentInChildren<ParticleSystem>();

    }

    // Update is called once per frame
    void Update()
    {

    }


    void OnCollisionEnter2D(Collision2D collision)
    {
        // Plays on every collision; firstTime is set but not read here.
        particles.Play();
        firstTime = false;
    }
}
