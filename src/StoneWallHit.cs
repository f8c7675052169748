/*
 * Ends the linked stone wall power two frames after the "Pelota"-tagged ball enters this trigger.
 * Hits are ignored until Power is set.
 */
using UnityEngine;
using System.Collections;

public class StoneWallHit : MonoBehaviour {
    private StoneWall power;

    public StoneWall Power {
        get {
            return power;
        }

        set {
            power = value;
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.tag != "Pelota") {
            return;
        }

        if (Power == null) {
            return;
        }

        StartCoroutine(EndCoroutine ());
        
    }

    IEnumerator EndCoroutine ()
    {
        yield return new WaitForEndOfFrame ();

        yield return new WaitForEndOfFrame ();

        Power.End();
            
    }
  
}
