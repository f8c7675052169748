/*
 * Gives a wall its fixed-point collision normal, taken from its right axis flattened onto the XZ
 * plane, and plays a short hit effect where a ball enters its trigger.
 */
#region

using FixMath.NET;
using UnityEngine;

#endregion

public class WallCollider : MonoBehaviour
{
    #region Instance Fields

    [SerializeField]
    private GameObject wallHitAnimation;

    private FixedVector2 normal;

    private Collider col;

    #endregion

    #region Public Properties

    public FixedVector2 Normal
    {
        get
        {
            return normal;
        }
    }

    #endregion

    #region Unity Methods

    private void Awake()
    {
        col = GetComponent<Collider>();
    }

    private void Start()
    {
        // Set in Start, so reads of Normal before then return the default; it has unit length only
        // when the right axis lies flat.
        normal = new FixedVector2((Fix64)transform.right.x, (Fix64)transform.right.z);
    }

    private void OnDrawGizmosSelected()
    {
        Debug.DrawLine(transform.position, transform.position + new Vector3(transform.right.x, 0, transform.right.z));
    }

    private void OnTriggerEnter(Collider other)
    {
        Ball ball = other.GetComponent<Ball>();
        if (ball != null)
        {
            GameObject hitAnimation = Instantiate(wallHitAnimation);
            Bounds bounds = col.bounds;
            hitAnimation.transform.forward = transform.right;
            // The effect is placed on the point of the wall's bounds nearest the ball, pushed 0.1
            // along the normal, and is destroyed after one second.
            hitAnimation.transform.position = hitAnimation.transform.forward * 0.1f + bounds.ClosestPoint(ball.transform.position);
            Destroy(hitAnimation, 1f);
        }
    }

    #endregion
}
