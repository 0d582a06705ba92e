using System;
using UnityEngine;

public class PillowPoofAutoDestroy : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        AudioManager.GetInstance().playOnce("pillow_poof", UnityEngine.Random.Range(0.5f, 1f));
    }
    /// <summary>
    /// Meant to be called from outside, e.g. an animation event at the end of the poof.
    /// </summary>
    public void KillPoof()
    {
        Destroy(this.gameObject);
    }
}
