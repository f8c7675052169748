/*
 * Plays the rock power's first stomp sound, likely from an animation event.
 */
using UnityEngine;

public class StoneSfx : MonoBehaviour {
    public void PlayStompSound()
    {
        SoundManager.Instance.PlaySfx("powers/powerup_rock_phase1", false, -1f);
    }
}
