/*
 * Spawns hit effects and sounds when the ball's trigger meets a kitten. Entering and leaving both
 * call MakeHitAnimation, with sign +1 and -1.
 */
using UnityEngine;

public class HitDetector : MonoBehaviour {
    /// <summary>
    /// Compares the direction from this center to the kitten with the ball velocity (reversed on
    /// exit). With limitAngle 30, an entry at 10° gives the strong hit effect, and an entry at 60°
    /// gives the side effect. An exit at 60° spawns nothing.
    /// </summary>
    private void MakeHitAnimation(Collider other, float sign)
    {
        Vector3 centerToCollider = (other.transform.position - this.transform.position).normalized;
        Vector3 ballDirection = new Vector3((float)ball.Velocity.x, 0, (float)ball.Velocity.y);
        float angle = Vector3.Angle(centerToCollider, sign * ballDirection);

        if (angle > limitAngle && sign < 0)
        {
            return;
        }

        bool colisionFuerte = angle < limitAngle;

        SoundManager.Instance.PlaySfx(colisionFuerte ? "tocagato" : "tin", false, 0.15f);

        // The effect is placed on the kitten's surface, one collider radius back toward the ball
        // center.
        float radioKitten = ((SphereCollider)other).radius;

        GameObject go = GameObject.Instantiate(colisionFuerte ? HitAnimation : SideAnimation,
            other.transform.position - centerToCollider * radioKitten,
            Quaternion.identity);

        float signo = Vector3.Cross(ballDirection, centerToCollider).y;

        go.transform.LookAt(other.transform, Vector3.up);

        // A negative cross product means the ball passed on the other side, so the effect is
        // mirrored.
        if (signo < 0)
        {
            go.transform.localScale *= -1;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Kitten")
        {
            // Burned or smeared kittens let the ball through, so no effect is shown.
            if (other.GetComponent<Kitten>().transparentToBall)
            {
                return;
            }

            MakeHitAnimation(other, +1);            
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Kitten")
        {
            if (other.GetComponent<Kitten>().transparentToBall)
            {
                return;
            }

            MakeHitAnimation(other, -1);
        }
    }

    [SerializeField]
    private GameObject HitAnimation;

    [SerializeField]
    private GameObject SideAnimation;

    [SerializeField]
    private Ball ball;
    
    public float limitAngle;
}
