/*
 * Drives the player body, a Rigidbody2D that stays frozen until the first completed tap in the
 * play phase. Each physics step it is speed-capped and turned to face its velocity, and holding a
 * touch freezes it. The same component runs on ghost clones spawned by Indicator. On a clone,
 * Update fast-forwards physics and writes the path into the real character's LineRenderer, then
 * destroys the clone. Switching to the play phase rewinds the body to its last start point.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Indicator))]
public class Character : MonoBehaviour {
    /// <summary>
    /// Set on clones made by Indicator. It turns Update into path prediction and makes this
    /// component ignore collisions.
    /// </summary>
    public bool isGhost;
	public Vector2 initialVelocity = new Vector2(10f, 10f);
	public float maxSpeed = 5f;
	public Vector2 previousVelocity;
	public Vector2 previousInitialPosition;
	public float previousRotation;
	public Animator anim;
	/// <summary>
	/// Stays false until the first released tap launches the body. Touch pausing and SetRBActive
	/// only work once it is true.
	/// </summary>
	public bool firstTouchApplied;
	private bool powerUpState = false;
    public bool isDead;

    Rigidbody2D rb;
    LineRenderer trail;
	// Use this for initialization
    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        // On ghost clones, Indicator overwrites this launch velocity right after instantiation.
        rb.velocity = initialVelocity;
		previousInitialPosition = transform.position;
		anim = GetComponent<Animator>(); 
		// for tails
		trail = GetComponent<LineRenderer>();
	}

	void Start () 
	{
		PhaseController.m_instance.onPhaseSwitched += UpdateFromPhaseSwitch; 
	}

	private void UpdateFromPhaseSwitch(Phase phase)
	{
		if (phase == Phase.PHASE_PLAY)
		{
			ResetCharacter(previousInitialPosition);
		}
		else if (phase == Phase.PHASE_PLAN)
		{
			Debug.Log("ok");
		}
	}

    private void OnDestroy()
    {
		PhaseController.m_instance.onPhaseSwitched -= UpdateFromPhaseSwitch; 
	}

    void FixedUpdate()
	{
		// Caps speed while keeping direction. With maxSpeed 5, a velocity of (6, 8) has magnitude
		// 10 and becomes (3, 4).
		if (rb.velocity.magnitude > maxSpeed) {
			rb.velocity = rb.velocity.normalized * maxSpeed;
		}
		Debug.DrawRay(rb.position, rb.velocity, Color.red);
		// Radians to degrees, so the sprite always faces its direction of travel.
		rb.rotation = Mathf.Rad2Deg * Mathf.Atan2(rb.velocity.y, rb.velocity.x);
	}


	void Update() {
        if (!isGhost)
        {
            return;

        }
            

        var touchState = GameController.queryTouchStatus();
        // While a touch is active and the level has a pillow, prediction waits until that pillow's
        // Platform is rotating. Until then the clone survives to the next frame.
        if (touchState != null && GameController.currentLevel.pillow) {
            if (!GameController.currentLevel.pillow.GetComponent<Platform>().isRotating) {
                return;
            }
        }
        transform.position = GameController.currentLevel.character.transform.position;
        Debug.Log(transform.position);

        // Physics is stepped by hand here. Automatic simulation is off and the real body is taken
        // out of simulation, so only this clone moves during the loop.
        Physics2D.autoSimulation = false;
        var originalSimulated = GameController.currentLevel.character.rb.simulated;
        GameController.currentLevel.character.rb.simulated = false;
        rb.simulated = true;
        var originalPosition = rb.position;
        var originalRotation = rb.rotation;
        var originalVelocity = rb.velocity;
        var originalAngularVelocity = rb.angularVelocity;

        // Makes 50 Simulate calls of one fixed step each. At a 0.02 s step, this traces one second
        // of flight.
        GameController.currentLevel.character.trail.positionCount = 50;
        for (int i = 0; i < 50; i++) {
            Physics2D.Simulate(Time.fixedDeltaTime);
            GameController.currentLevel.character.trail.SetPosition(i, rb.position);
        }
        GameController.currentLevel.character.rb.simulated = originalSimulated;
        Physics2D.autoSimulation = true;
        Destroy(gameObject);
        // Clearing the flag lets Indicator's waiting loop spawn the next clone.
        Indicator.hasIndicator = false;
    }

    void LateUpdate ()
    {
		if (PhaseController.m_instance.currentPhase != Phase.PHASE_PLAY || GameController.getGameController().isPaused)
		{
			return;
		}
		

        var touchState = GameController.queryTouchStatus();
        if (touchState == null) {
            return;
        }
        var touch = (Touch)touchState;

        // A new touch after launch saves the body's velocity and rotation, then freezes the body
        // and its animator.
        if (touch.phase == TouchPhase.Began && firstTouchApplied) {
			previousVelocity = rb.velocity;
			previousRotation = rb.rotation;
			rb.simulated = false;
			anim.enabled = false;
        }

		// Releasing a touch resumes a launched body. The first release launches it instead, once
		// MainCamera reports initPos, and plays a bounce at a random pitch between 0.9 and 1.05.
		if (touch.phase == TouchPhase.Ended)
		{
			if (firstTouchApplied)
			{
				rb.simulated = true;
				anim.enabled = true;
			}
			else if (PhaseController.m_instance.currentPhase == Phase.PHASE_PLAY && MainCamera.Instance.initPos)
			{
				rb.simulated = true;
				firstTouchApplied = true;
				MonoSingleton<AudioManager>.GetInstance().playOnce("bounce", UnityEngine.Random.Range(0.9f,1.05f));
				if (UiController.getInstance().tapToStart != null)
				{
					UiController.getInstance().tapToStart.SetActive(false);
					UiController.getInstance().persistentGroup.alpha = 1;
				}
			}
		}
    }

	/// <summary>
	/// Leaves the body frozen at the start point with the launch velocity already set, so the next
	/// first release starts the run from there.
	/// </summary>
	public void ResetCharacter(Vector2 initialPosition)
	{
        isDead = false;
		previousInitialPosition = initialPosition;

		trail.enabled = true;
		transform.position = initialPosition;
		rb.velocity = initialVelocity;
		transform.rotation = Quaternion.identity;
        anim.SetBool("isDead", false);

		firstTouchApplied = false;
		rb.simulated = false;

		if (UiController.getInstance().tapToStart != null)
		{
			UiController.getInstance().tapToStart.SetActive(true);
		}
	}
    private void OnCollisionEnter2D(Collision2D collision) {
        if (isGhost) {
            return;
        }
        if (collision.gameObject.layer == LayerMask.NameToLayer("boundary")) {
            Boundary boundary = collision
                .transform.GetComponentInParent<Boundary>();
            if (boundary != null) {
                switch (boundary.type) {
                    case BoundaryType.BOUNDARY_PILLOW_WALL:
                        anim.SetTrigger("hitPillow");
                        MonoSingleton<AudioManager>.GetInstance().playOnce("bounce", UnityEngine.Random.Range(0.9f, 1.05f));
                        MainCamera.Instance.BounceCamera(collision.contacts[0].point - new Vector2(transform.position.x, transform.position.y));
                        break;
                    // Death clears the pillows and hides the trail. The level reset itself is
                    // started by Boundary's own collision handler.
                    case BoundaryType.BOUNDARY_DEATH_WALL:
                        anim.SetBool("isDead", true);
                        LevelController.Instance.DeleteAllPillows();
                        isDead = true;
                        trail.enabled = false;
                        MonoSingleton<AudioManager>.GetInstance().playOnce("SFX_Teddy_Death", 1);
                        break;
                    case BoundaryType.BOUNDARY_CLOUD_WALL:
                        break;
                }
            }
            else {
                Debug.LogWarning("didn't find parent!");
            }

        }
        else if (collision.gameObject.layer == LayerMask.NameToLayer("Platform")) {
            anim.SetTrigger("hitPillow");
            MainCamera.Instance.BounceCamera(collision.contacts[0].point - new Vector2(transform.position.x, transform.position.y));
        }
    }

	public void OnFinish()
	{
        rb.simulated = false;
        trail.enabled = false;
	}

	public void SetRBActive(bool active)
	{
		// Before the first launch the body stays frozen, so requests are ignored until then.
		if (firstTouchApplied)
		{
			rb.simulated = active;
		}
	}
}
