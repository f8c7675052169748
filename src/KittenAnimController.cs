/*
 * Resets the kitten's face after the Shoot animation ends, unless the face is NONE.
 */
using UnityEngine;

public class KittenAnimController : MonoBehaviour {
    Kitten m_Kitten;

    // Use this for initialization
    void Awake () {   
        // The search starts at the parent, so it finds the Kitten on the parent or on a higher
        // ancestor.
        m_Kitten = transform.parent.GetComponentInParent<Kitten>();    
    }

    private void OnAnimationEnd(string animName)
    {
        switch (animName)
        {
            case "Shoot":
                if(m_Kitten.GetFace() != Kitten.KittenFace.NONE)
                {
                    m_Kitten.SetFace(Kitten.KittenFace.NORMAL);
                }
                break;
            default:
                break;
        }
    }

}
