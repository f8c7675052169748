/*
 * Simulates and shows the ball, keeping its position, velocity and force in Fix64 fixed-point
 * values. The game steps it through UpdatePhysics, which first tests the listed colliders to
 * bounce off walls or register goals, then applies drag, kitten forces and rebounds and moves the
 * ball. The same path runs during goal prediction, when sounds, effects and visual updates are
 * skipped. The class also drives the ball's feedback: clickable gizmo, light colour, a warp effect
 * set by speed, the trail, the goal shrink and an ice block that dissolves in or out.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections;
using FixMath.NET;
using DG.Tweening;

public class Ball : MonoBehaviour
{
    [SerializeField]
    private BallTrail trail;

    [SerializeField]
    private Animator clickableGizmo;

    [SerializeField]
    private GameObject DiskAppear;

    [SerializeField]
    private MeshRenderer model;

    [SerializeField]
    private GameObject iceBlock;

    private Material lightMaterialInstance;
    private Color defaultLightColor;
    private Disolve disolve;    
    
    [HideInInspector]
	public Kitten lastTouchedAIKitten;
    [HideInInspector]
    public Vector3 velocity;

    /// <summary>
    /// Velocity is multiplied by drag each step, and by PlayerDampening as well while the acting
    /// kitten is dampening.
    /// </summary>
    private Fix64 drag = (Fix64)0.998;
    private Fix64 PlayerDampening = (Fix64)0.75f;
    /// <summary>
    /// Distance at which an opaque kitten pushes the ball back out.
    /// </summary>
    private Fix64 lianedReboundRadius = (Fix64)2;

    private bool isInteractive = true;

    private FixedVector2 pos;
    /// <summary>
    /// The setter keeps the transform in step, mapping the fixed-point y onto world z and keeping
    /// the current height.
    /// </summary>
    public FixedVector2 Position {
        get { return pos; }
        set { 
            pos = value; 
            transform.position = new Vector3 ( (float) pos.x, transform.position.y, (float) pos.y ); 
        }
    }

    private FixedVector2 vel;
    public FixedVector2 Velocity {
        get { return vel; }
        set { vel = value; }
    }

    public FixedVector2 force;

    public Game game;

    private Vector3 initialPosition;

    [SerializeField]
    private GameObject warp;
    [SerializeField]
    private float maxVelocity;
    [SerializeField]
    private AnimationCurve WarpCurve;

    private float radiusSquared;
    [SerializeField]
    private Collider[] collidersToCheck;
    private bool collisionThisFrame;
    /// <summary>
    /// TurnClickable and TurnLight act only while isInteractive is true, so both are switched off
    /// before the flag is cleared.
    /// </summary>
    public bool IsInteractive {
        get { return isInteractive; }
        set {
            if(value == false ) {
                TurnClickable(false);
                TurnLight(false);
            }

            isInteractive = value; }
    }

    private void Awake ()
    {
	    // Starts with the ice block hidden and the dissolve range set at once, without a tween.
	    disolve = iceBlock.GetComponent<Disolve> ();
        Freeze (false, false);
	}

    void Start()
    {
        radiusSquared = GetComponent<SphereCollider>().radius;
        radiusSquared *= radiusSquared;

        // Recorded once at Start and used as the reset spot, the ball's fixed height and the field
        // centre for wall bounces.
        initialPosition = transform.position;
        ResetTrail();

        foreach(Material mat in model.materials) {
            // Unity adds " (Instance)" to the names of materials read through renderer.materials,
            // so the match includes that suffix.
            if(mat.name == "DiscoBall (Instance)") {
                lightMaterialInstance = mat;
                defaultLightColor = lightMaterialInstance.color;
                break;
            }
        }
    }

    /// <summary>
    /// Uses axis-aligned bounds overlap rather than physics callbacks, handling each enabled
    /// collider that overlaps in array order.
    /// </summary>
    void CheckColliders()
    {
        collisionThisFrame = false;
        foreach(Collider collider in collidersToCheck)
        {
            if(!collider.enabled) continue;

            if(collider.bounds.Intersects(GetComponent<SphereCollider>().bounds))
            {
                CollisionDetected(collider);
                collisionThisFrame = true;
            }
        }
    }

    void CollisionDetected( Collider other )
    {
        // Collisions are ignored unless a simulation is playing or a goal is being predicted.
        if ((!game.isPlayingSimulation) && (!game.isPredictingGoal)) return;

        WallCollider wallCollider = other.GetComponent<WallCollider>();

        if(wallCollider != null) {
            // Bounces only while heading out from the field's centre, across the wall's normal, so
            // a ball still inside the wall after a bounce keeps going out of it.
            Vector3 outwards = other.transform.position - initialPosition;
            Fix64 outwardsDot = FixedVector2.Dot(new FixedVector2((Fix64)outwards.x, (Fix64)outwards.z), wallCollider.Normal);
            if(FixedVector2.Dot(vel, wallCollider.Normal) * outwardsDot > Fix64.Zero) {
                if(!game.isPredictingGoal) SoundManager.Instance.PlaySfx("rebote", false, 0.3f);
                vel = FixedVector2.Reflect( vel, wallCollider.Normal);
            }
        }
        else {
            Goal goalCollider = other.GetComponent<Goal>();
            if(goalCollider != null) {
                if(!game.isPredictingGoal) {
                    StartCoroutine(efectoGol (goalCollider.gameObject));
                    // The goal is credited to the team opposite the goal's own side.
                    game.AddGoal( goalCollider.Team == TeamSide.Left ? TeamSide.Right : TeamSide.Left);
                    game.PauseSimulation();
                    ShowFullTrail();
                }
                // Runs during prediction too, which is how the game learns the predicted outcome.
                game.OnGoal(goalCollider.Team);
            }
        }
    }

    /// <summary>
    /// Shrinks the ball to about zero over 0.3 seconds while the goal's first child is shown, waits
    /// 1.3 seconds, shows DiskAppear for 0.7 seconds, then resets the ball and restores its scale.
    /// </summary>
    public IEnumerator efectoGol(GameObject goal) {
        if (goal != null) {
            goal.transform.GetChild(0).gameObject.SetActive(true);
        }
        float elapsedTime = 0;
        Vector3 defaultScale = transform.localScale;
        while (elapsedTime < 0.3f) {
            transform.localScale -= defaultScale * Time.deltaTime / 0.3f;
            yield return null;
            elapsedTime += Time.deltaTime;
        }
        if (goal != null) {
            goal.transform.GetChild(0).gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(1.3f);
        DiskAppear.SetActive(true);
        yield return new WaitForSeconds(0.7f);
        Reset();
        transform.localScale = defaultScale;
        DiskAppear.SetActive(false);
    }

    /// <summary>
    /// Clears velocity and force and returns the ball to its starting spot; the warp update with
    /// zero velocity fades the effect to the curve's value at zero.
    /// </summary>
    public void Reset() {
        vel.x = Fix64.Zero;
        vel.y = Fix64.Zero;
        force.x = Fix64.Zero;
        force.y = Fix64.Zero;
        pos.x = (Fix64) initialPosition.x;
        pos.y = (Fix64) initialPosition.z;

        velocity = Vector3.zero;

        transform.position = initialPosition;
        transform.rotation = Quaternion.identity;
        UpdateWarp();
        if(!game.isPredictingGoal) //Solo suenan cuando el player mueve la bola
            SoundManager.Instance.PlaySfx("resetbola", false, 0.5f);
    }

    /// <summary>
    /// With a null kitten only the collision test runs, so the ball does not move that step.
    /// </summary>
    public void UpdatePhysics(Kitten kitten)
    {
        CheckColliders();
        if(kitten == null) return;

        Fix64 stepDrag = drag;
        force.x = Fix64.Zero;
        force.y = Fix64.Zero;

        if(kitten.isDampening)
        {
            if (kitten.team == TeamSide.Right)
            {
                lastTouchedAIKitten = kitten;
            }

            // Example: 0.998 times 0.75 gives 0.7485, so a speed of 10 drops to about 7.49 in one
            // step instead of 9.98.
            stepDrag *= PlayerDampening;
            if(!game.isPredictingGoal)
                kitten.Player.IncreaseEnergy();
        }

        if (kitten.opaqueToBall)
        {
            var d = (pos - kitten.pos).Magnitude();
            if (d < lianedReboundRadius)
            {
                vel = FixedVector2.Reflect(vel, pos - kitten.pos);
                // After reflecting the velocity, the ball is placed exactly lianedReboundRadius
                // from the kitten along the same line, so it cannot stay inside.
                pos = kitten.pos + (pos - kitten.pos).Normalized() * lianedReboundRadius;
            }
        }
        else
        {
            // Force already carries one deltaTime here and gains another when added to velocity
            // below.
            force.x += kitten.lastForce.x * game.deltaTime;
            force.y += kitten.lastForce.y * game.deltaTime;
        }

        // Drag and force are skipped on a collision step, so a reflected velocity keeps its full
        // size for that step.
        if(!collisionThisFrame)
        {
            vel.x *= stepDrag;
            vel.y *= stepDrag;
            vel.x += (force.x * game.deltaTime);
            vel.y += (force.y * game.deltaTime);
        }

        pos.x += vel.x * game.deltaTime;
        pos.y += vel.y * game.deltaTime;
        transform.position = new Vector3((float)pos.x, initialPosition.y, (float)pos.y);

        if(!game.isPredictingGoal) {
            velocity = new Vector3((float)vel.x, 0f, (float)vel.y);
    
            trail.transform.position = transform.position;
            UpdateWarp();
        }
    }

    void UpdateWarp()
    {
        warp.transform.LookAt(warp.transform.position+velocity,Vector3.up);
 
        var color = warp.GetComponentInChildren<MeshRenderer>().material.color;
        // Example: with maxVelocity 20 and a speed of 10, the alpha is the curve's value at 0.5.
        color.a = WarpCurve.Evaluate(velocity.magnitude / maxVelocity);
        warp.GetComponentInChildren<MeshRenderer>().material.color = color;   
    }

    public void ResetTrail() {
        trail.Reset();
    }

    public void ShowFullTrail() {
        trail.ShowFullTrail();
    }

    public void TurnClickable(bool state) {
        if(isInteractive)
        {
            clickableGizmo.SetBool("IsOn", state);
        }
	}

    public void TurnLight(bool state) {
        if(isInteractive) {
            lightMaterialInstance.DOColor(state ? defaultLightColor : Color.clear, 0.5f);
        }
    }

    /// <summary>
    /// A smooth freeze shows the block first and tweens the range to 0; a smooth thaw tweens to 5
    /// and hides the block when the tween completes. The instant path sets 0 or 1.
    /// </summary>
    public void Freeze(bool state, bool smooth = true ) {
        if(smooth ) {
            if(state) iceBlock.SetActive(state);

            Tween t = DOTween.To(disolve.GetDisolveRange, disolve.SetDisolveRange, state ? 0f : 5f, 0.25f);
            if(!state) t.OnComplete(() => { iceBlock.SetActive(false); });
        }
        else {
            disolve.SetDisolveRange(state ? 0f : 1f);
            iceBlock.SetActive(state);
        }
    }
}
