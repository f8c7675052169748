/*
 * Holds one kitten's fixed-point physics state and its visuals. UpdateForce turns the distance to
 * the ball into an inverse-square force in lastForce. The force is attraction toward the kitten
 * until the ball comes within grip range; then a timed shot along shootAngle follows, and
 * attraction returns. UpdateModelPosDir and UpdateViewPosDir copy position and angle between the
 * transform and the model. The Burned, Lianed and Smeared properties switch gameplay flags
 * together with their effect objects. Animation and particles are skipped while
 * game.isPredictingGoal is set.
 */
using UnityEngine;
using System.Collections;
using FixMath.NET;

public class Kitten : MonoBehaviour {
    /// <summary>
    /// The sign of attractiveForce marks the phase: positive means attracting, and negative means
    /// shooting.
    /// </summary>
    private static Fix64 DEFAULT_ATTRACTIVE_FORCE = (Fix64)20;
    private Fix64 attractiveForce = DEFAULT_ATTRACTIVE_FORCE;
    private Fix64 shootForce = (Fix64)20;
    private Fix64 extraShootForce = Fix64.One;
    /// <summary>
    /// Each shot multiplies extraShootForce by this value, giving 1.2, then 1.44, and so on, until
    /// resetPhysics sets it back to 1.
    /// </summary>
    private Fix64 extraShootForceMultiplier = (Fix64)1.2;
    private Fix64 addedRadius = (Fix64)0.5f;
    /// <summary>
    /// A shot starts when the center distance plus addedRadius is under gripDistance. With 0.5 and
    /// 1.5, this means the ball is closer than 1.0.
    /// </summary>
    private Fix64 gripDistance = (Fix64)1.5f;
    /// <summary>
    /// tiempoTiro is the shot phase length in game time. tiempoAtraccion counts it down, using
    /// game.deltaTime.
    /// </summary>
    private Fix64 tiempoTiro = (Fix64)0.5f;
    private Fix64 tiempoAtraccion = Fix64.Zero;
    /// <summary>
    /// Remembers the last skin other than "Burned", so clearing Burned can restore it.
    /// </summary>
    private string originalSkin = string.Empty;

    public TeamSide team;
    public Fix64 shootAngle;
    public FixedVector2 lastForce;
    /// <summary>
    /// Model position: x is world x and y is world z.
    /// </summary>
    public FixedVector2 pos;

    [SerializeField]
    private GameObject energyParticles;

    [HideInInspector]
    public bool isDampening;

    [HideInInspector]
    public bool isOverlappingSomething;

    public bool transparentToBall;
    public bool opaqueToBall;

    [SerializeField]
    private Collider simulationCollider;

    [SerializeField]
    private Collider editionCollider;

    /// <summary>
    /// Exactly one of the two colliders is enabled at a time.
    /// </summary>
    public void UseEditionCollider (bool use)
    {
        simulationCollider.enabled = !use;
        editionCollider.enabled = use;
    }

    [SerializeField]
    private GameObject fireEffect;

    [SerializeField]
    private GameObject lianasEffect;

    [SerializeField]
    private GameObject mudEffect;

    private Game game = null;
    private Ball ball;
    public bool isAttracting;
    private bool translationEnabled;
    private bool rotationEnabled;

    private Vector2f siteCoord;

    private Animator m_Animator;
    private SkinnedMeshRenderer m_Renderer;
    private MeshRenderer m_PlanetRenderer;

    public Player Player;
    public enum KittenFace
    {
        NORMAL = 0,
        BLINKING = 1,
        NONE = 2,
        COUNT = 3
    }

    public bool TranslationEnabled
    {
        get { return translationEnabled; }
        set { translationEnabled = value; }
    }
    public bool RotationEnabled
    {
        get { return rotationEnabled; }
        set { rotationEnabled = value; }
    }

    public Vector2f SiteCoord {
        get { return siteCoord; }
        set { siteCoord = value; }
    }

    /// <summary>
    /// Burned reads and writes transparentToBall, which makes UpdateForce skip this kitten and
    /// HitDetector ignore it. Setting it true starts the delayed fire and skin change. Setting it
    /// false restores originalSkin and hides the fire effect.
    /// </summary>
    public bool Burned
    {
        get
        {
            return transparentToBall;
        }

        set {
            transparentToBall = value;

            if (transparentToBall)
            {
                StartCoroutine(ApplyBurnEffect());
            }
            else
            {
                SetSkin(originalSkin);
                fireEffect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows fire after 0.2 s and swaps to the burned skin 0.5 s later. The swap happens only if
    /// Burned is still true then, so a clear in between leaves the skin alone.
    /// </summary>
    private IEnumerator ApplyBurnEffect ()
    {
        yield return new WaitForSeconds (0.2f);

        fireEffect.SetActive (true);

        yield return new WaitForSeconds (0.5f);

        if (Burned) {
            SetSkin ("Burned");
        }
    }

    /// <summary>
    /// Lianed stores opaqueToBall and shows or hides the lianas effect to match.
    /// </summary>
    public bool Lianed
    {
        get
        {
            return opaqueToBall;
        }

        set
        {
            opaqueToBall = value;
            if (opaqueToBall)
            {
                lianasEffect.SetActive(true);
            }
            else
            {
                lianasEffect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Smeared shares transparentToBall with Burned, but drives only the mud effect and leaves the
    /// skin alone.
    /// </summary>
    public bool Smeared {
        get {
            return transparentToBall;
        }

        set {
            transparentToBall = value;

            if (transparentToBall) {
                mudEffect.SetActive (true);
            } else {
                mudEffect.SetActive (false);
            }
        }
    }

    // Use this for initialization
    void Start () {
        m_Animator = GetComponentInChildren<Animator>();
        m_Renderer = GetComponentInChildren<SkinnedMeshRenderer>();
        m_PlanetRenderer = GetComponentInChildren<MeshRenderer>();

        game = FindObjectOfType<Game>();
        ball = FindObjectOfType<Ball>();
        isAttracting = false;
        RotationEnabled = true;
        TranslationEnabled = true;

        // Setting all three flags false here also hides their effect objects at startup.
        Burned = false;
        Lianed = false;
        Smeared = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if ((other.GetComponent<Kitten>() != null)   ||
            (other.GetComponent<Goal>() != null)     ||
            (other.GetComponent<WallCollider>() != null) ||
            (other.GetComponent<Ball>() != null))
        {
            isOverlappingSomething = true;
        }
    }

    /// <summary>
    /// Stay sets the flag again each physics step. If one overlap ends while another continues, an
    /// exit may clear the flag, and the next step sets it back.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if ((other.GetComponent<Kitten>() != null)   ||
            (other.GetComponent<Goal>() != null)     ||
            (other.GetComponent<WallCollider>() != null) ||
            (other.GetComponent<Ball>() != null))
        {
            isOverlappingSomething = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if ((other.GetComponent<Kitten>() != null)   ||
            (other.GetComponent<Goal>() != null)     ||
            (other.GetComponent<WallCollider>() != null) ||
            (other.GetComponent<Ball>() != null))
        {
            isOverlappingSomething = false;
        }
    }

    /// <summary>
    /// The force is gravityForce/dist² times the phase strength. For example, a ball 0.8 away gives
    /// dist 1.3, which is under 1.5, so a shot starts. extraShootForce goes 1→1.2, attractiveForce
    /// goes 20→-20, and the timer becomes 0.5. The force is then gravityForce/1.69·20·1.2 along
    /// (sin, cos) of shootAngle.
    /// </summary>
    public void UpdateForce()
    {
        if (transparentToBall)
        {
            return;
        }

        FixedVector2 diff = pos - ball.Position;

        Fix64 dist = pos.Dist(ball.Position);
        dist += addedRadius;

        // Requiring a positive attractiveForce makes the shot fire once per phase. Later frames
        // inside grip range fall through to the countdown.
        if ((dist < gripDistance) && (attractiveForce > Fix64.Zero))
        {
            isDampening = true;

            extraShootForce *= extraShootForceMultiplier;

            attractiveForce = -Fix64.Abs(attractiveForce);

            tiempoAtraccion = tiempoTiro;

            if (game.isPredictingGoal == false &&
                this.gameObject.activeInHierarchy) {
                EmitEnergyParticles ();
                m_Animator.SetTrigger("Shoot");
            }
        }
        else
        {
            isDampening = false;

            tiempoAtraccion -= game.deltaTime;

            // When the timer runs out, attraction is restored and the particles stop. Until then,
            // particles keep being emitted.
            if (tiempoAtraccion <= Fix64.Zero)
            {
                tiempoAtraccion = Fix64.Zero;
                attractiveForce = Fix64.Abs(attractiveForce);
                energyParticles.GetComponent<ParticleSystem>().Stop();
            }
            else
            {
                if (game.isPredictingGoal == false)
                {
                    EmitEnergyParticles();
                }
            }
        }

        Fix64 g = game.gravityForce / (dist * dist);
        FixedVector2 dir;
        if (attractiveForce > Fix64.Zero)
        {
            // When attracting, the direction runs from the ball toward this kitten.
            dir = diff / dist;
            g *= attractiveForce;
        }
        else
        {
            dir.x = Fix64.Sin(shootAngle);
            dir.y = Fix64.Cos(shootAngle);
            g *= shootForce * extraShootForce;
        }

        lastForce = dir * g;
    }

    private void EmitEnergyParticles()
    {
        // Needs the parent Team to have an EnergyBar, which is set only when a power is in play.
        if (game.isPredictingGoal == false && transform.parent.GetComponent<Team>().EnergyBar != null)
        {
            energyParticles.GetComponent<ParticleSystem>().Emit(1);
        }
    }

    /// <summary>
    /// The guard ignores repeated entries, so the Waiting animation is set once per entry.
    /// OnExitAttraction mirrors this.
    /// </summary>
    public void OnEnterAttraction() {

        if (isAttracting) return;

        if (game.isPredictingGoal == false) {
            m_Animator.SetBool ("Waiting", true);
        }

        isAttracting = true;

    }

    public void OnExitAttraction() {

        if (!isAttracting) return;

        if (game.isPredictingGoal == false) {
            m_Animator.SetBool ("Waiting", false);
        }

        isAttracting = false;

    }

    /// <summary>
    /// Reads world x and z into pos, and the yaw in degrees into shootAngle in radians.
    /// UpdateViewPosDir writes them back and keeps the transform's height.
    /// </summary>
    public void UpdateModelPosDir()
    {
        pos.x = (Fix64)this.transform.position.x;
        pos.y = (Fix64)this.transform.position.z;

        shootAngle = (Fix64)((transform.rotation.eulerAngles.y) * Mathf.Deg2Rad);
    }

    public void UpdateViewPosDir()
    {
        transform.position = new Vector3((float)pos.x, transform.position.y, (float)pos.y);
        transform.rotation = Quaternion.identity;
        var euler = transform.rotation.eulerAngles;
        euler.y = (float)shootAngle * Mathf.Rad2Deg;
        transform.eulerAngles = euler;
    }
    
    public void SetInRandomPos(Vector3 pos) {
        this.transform.position = pos;
        UpdateModelPosDir();
    }

    public float RandomPosCoords(float minPos, float maxPos) {
        return Random.Range(minPos, maxPos);
    }

    /// <summary>
    /// Ends any shot in progress: clears the timer and shot multiplier, makes attraction positive
    /// again, and reloads position and angle from the transform.
    /// </summary>
    internal void resetPhysics()
    {
        tiempoAtraccion = Fix64.Zero;
        extraShootForce = Fix64.One;
        attractiveForce = Fix64.Abs(attractiveForce);
        isDampening = false;
        isAttracting = false;

        UpdateModelPosDir ();
    }

    public void Celebrate() {
        if (!this.gameObject.activeInHierarchy)
            return;

        if (game.isPredictingGoal == false) {
            m_Animator.SetTrigger ("Won");
            m_Animator.SetFloat ("CelebBlend", Random.Range (0.0f, 1.0f));
        }
    }

    public void BeSad() {
        if (!this.gameObject.activeInHierarchy)
            return;

        if (game.isPredictingGoal == false) {
            m_Animator.SetTrigger ("Lost");
            m_Animator.SetFloat ("SadBlend", Random.Range (0.0f, 1.0f));
        }
    }

    public void SetFace(KittenFace index)
    {
        // Clamps to 0..2, so COUNT (3) maps to NONE (2).
        int indexClamped = Mathf.Clamp((int)index, 0, (int)KittenFace.COUNT - 1);
        if (m_Renderer)
        {
            m_Renderer.material.SetInt("_FaceIndex", indexClamped);
        }
    }

    public KittenFace GetFace()
    {
        return (KittenFace)m_Renderer.material.GetInt("_FaceIndex");
    }

    public void ResetAnimator()
    {
        m_Animator.SetBool ("Waiting", false);
        m_Animator.SetBool ("Lost", false);
        m_Animator.ResetTrigger ("Shoot");
        m_Animator.SetTrigger ("Reset");
    }

    /// <summary>
    /// Left team kittens face 180° around y. The model is then resynced, and all power states are
    /// cleared.
    /// </summary>
    public void Reset()
    {
        transform.rotation = Quaternion.identity;
        if (team == TeamSide.Left)
        {
            transform.Rotate(0, 180, 0);
        }

        UpdateModelPosDir();

        isOverlappingSomething = false;
        Burned = false;
        Lianed = false;
        Smeared = false;
    }

    /// <summary>
    /// If a skin has no eye textures of its own, the generic Open/Closed textures are used. Tint
    /// and rim settings are applied only for non-burned skins whose info has a thumbnail.
    /// </summary>
    public void SetSkin (string skinName) {

        if (skinName != "Burned") {
            originalSkin = skinName;
        }

        Texture tex = Resources.Load<Texture> ("Skins/CatCute_" + skinName);
        Texture faceOpened = Resources.Load<Texture>("Skins/Eyes/Open" + skinName);

        if (faceOpened == null)
        {
            faceOpened = Resources.Load<Texture>("Skins/Eyes/Open");
        }

        Texture faceClosed = Resources.Load<Texture>("Skins/Eyes/Closed" + skinName);

        if (faceClosed == null)
        {
            faceClosed = Resources.Load<Texture>("Skins/Eyes/Closed");
        }

        m_Renderer.material.mainTexture = tex;
        m_Renderer.material.SetTexture("_Face0", faceOpened);
        m_Renderer.material.SetTexture("_Face1", faceClosed);

        if (skinName != "Burned") {
            SkinInfo skinInfo = UserProfile.Instance.GetSkinInfo (skinName);

            if (skinInfo.Thumbnail != null) {
                m_Renderer.material.SetColor ("_Color", skinInfo.MaterialColor);
                m_Renderer.material.SetColor ("_RimColor", skinInfo.RimColor);
                m_Renderer.material.SetFloat ("_RimPower", skinInfo.RimPower);
            }
        }
    }

    /// <summary>
    /// Tints both the kitten and its planet black when disabled, and white otherwise.
    /// </summary>
    public void ShowDisabled(bool isDisabled) {
        if (isDisabled) {
            m_Renderer.material.SetColor ("_Color", Color.black);
            m_PlanetRenderer.material.SetColor ("_Color", Color.black);
        } else {
            m_Renderer.material.SetColor ("_Color", Color.white);
            m_PlanetRenderer.material.SetColor ("_Color", Color.white);
        }
    }
}
