/*
 * Implements a power that raises a stone wall on its team's side for one turn. Setup finds the
 * side's wall, links it back to this power, remembers its rest position and hides it. Execute
 * moves the wall into play and enables its animators. End dissolves it over 0.5 s and then returns
 * it to rest. StoneWallAuxiliar calls End two frames after the ball touches the wall.
 */
using FixMath.NET;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class StoneWall : Power {
    private GameObject wall;
    private Vector3 posIni;
    private Vector3 posEnd;

    public StoneWall ()
    {
        powerType = PowerType.StoneWall;
    }

    public override void Setup(TeamSide t, PowerType type)
    {
        powerPerSecond = (Fix64)UserProfile.Instance.GetPowerInfo(type).powerPerSecond;
        
        wall = GameObject.Find((t == TeamSide.Left? "StoneWallLeft" : "StoneWallRight"));
        wall.GetComponent<StoneWallAuxiliar>().Power = this;
        posIni = wall.transform.position;
        posEnd = posIni;
        // The in-play position keeps the rest z and zeroes x and y.
        posEnd.x = 0;
        posEnd.y = 0;
        // Puts the wall at rest with animators off and dissolve at 0 before first use.
        DeactivateWall();
    }

    public override void Execute(string parameters) {
        wall.transform.position = posEnd;
        // Also registered for end-of-turn, so End runs even if the ball never touches the wall.
        Game.PowersToEndAtEndOfTurn.Add(this);
        setAnimations(true);
    }

    public override void End() {
        wall.GetComponent<StoneWallAuxiliar>().disolve.SetDisolveRange(0);
        SoundManager.Instance.PlaySfx("powers/powerup_rock_phase2", false, -1f);
        // Tweens the dissolve range from 0 to 1 over 0.5 s; DeactivateWall then resets it to 0.
        DOTween.To(wall.GetComponent<StoneWallAuxiliar>().disolve.GetDisolveRange, wall.GetComponent<StoneWallAuxiliar>().disolve.SetDisolveRange, 1, 0.5f).OnComplete (DeactivateWall);
    }

    private void DeactivateWall ()
    {
        wall.transform.position = posIni;
        setAnimations(false);
        wall.GetComponent<StoneWallAuxiliar>().disolve.SetDisolveRange(0);
    }

    private void setAnimations (bool state)
    {
        // Includes inactive children; each one gets a Reset trigger when enabled.
        foreach (Animator a in wall.GetComponentsInChildren<Animator>(true)) {
            a.enabled = state;
            if (state)
            {
                a.SetTrigger("Reset");
            }
        }
    }
}

public class StoneWallAuxiliar : MonoBehaviour {
    public Disolve disolve;
    public StoneWall Power { get; set; }
    public Collider blockedCollider;

    /// <summary>
    /// Reacts only to the "Pelota"-tagged ball, and only after Setup has linked a power.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (other.tag != "Pelota") {
            return;
        }

        if (Power == null) {
            return;
        }

        StartCoroutine(endCoroutine());
    }

    /// <summary>
    /// Waits two frame ends before ending the power.
    /// </summary>
    IEnumerator endCoroutine ()
    {
        yield return new WaitForEndOfFrame ();

        yield return new WaitForEndOfFrame ();

        Power.End ();
    }
}
