/*
 * Sets the required Rigidbody2D's velocity and rotation once, in Start, from the public fields.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class ApplyInitialVelocity : MonoBehaviour {
	public Vector2 velocity;
	public float rotation;

	void Start () {
		var rb = GetComponent<Rigidbody2D>();
		rb.velocity = velocity;
		rb.rotation = rotation;
	}
	
	
	void Update () 
	{
		
	}
}
