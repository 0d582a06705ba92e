/*
 * Gives a boundary its effect on the current level's character. Depending on type, a collision
 * either resets the level or returns to plan mode, each after a delay of 2. Enabling or disabling
 * the component fades its sprite and switches all child colliders on or off. This also runs in
 * edit mode.
 */
using UnityEngine;


[RequireComponent(typeof(Rigidbody2D))]
[ExecuteInEditMode]
public class Boundary : MonoBehaviour {
    public BoundaryType type;

    private SpriteRenderer sprite;
    public int StepBackForCloudWall = 2;
    public float opacityOnDisable = 0.5f;
    // Use this for initialization
    void Awake () 
    {
        sprite = GetComponentInChildren<SpriteRenderer>();
        // A component that starts disabled never receives OnDisable, so Awake applies the faded,
        // non-colliding state itself.
        if(enabled == false)
        {
            toggleOpacity(0.5f);
            var collider2Ds = GetComponentsInChildren<Collider2D>();
            foreach (var collider2D in collider2Ds)
            {
                collider2D.enabled = false;
            }
        }
    }

    void OnDisable()
    {
        toggleOpacity(opacityOnDisable);
        var collider2Ds = GetComponentsInChildren<Collider2D>();
        foreach(var collider2D in collider2Ds)
        {
            collider2D.enabled = false;
        }
    }

    void OnEnable()
    {
        toggleOpacity(1);
        var collider2Ds = GetComponentsInChildren<Collider2D>();
        foreach (var collider2D in collider2Ds)
        {
            collider2D.enabled = true;
        }
    }
    public void toggleOpacity(float percent)
    {
        // This also resets the tint to white. Alpha is clamped, so 1.5 becomes 1 and -0.2 becomes
        // 0.
        sprite.color = new Color(1, 1, 1, Mathf.Clamp01(percent));
    }



    private void OnCollisionEnter2D(Collision2D other)
    {
        // Any other colliding object is ignored, including ghost clones, which are separate
        // GameObjects.
        if (other.gameObject.GetInstanceID() != GameController.CurrentLevel.character.gameObject.GetInstanceID())
        {
            return;
        }
        switch (type)
        {
            case BoundaryType.BOUNDARY_DEATH_WALL:
                GameController.CurrentLevel.resetLevelDelayed(2);
                break;
            case BoundaryType.BOUNDARY_CLOUD_WALL:
                GameController.CurrentLevel.enterPlanModeDelayed(2f);
                break;
            default:
                break;
        }
    }
}
