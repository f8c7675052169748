/*
 * Forwards the exit of its animator state to the HowToPlay screen set on it.
 */
using UnityEngine;

public class HowToPlayKitten : StateMachineBehaviour 
{
    public HowToPlay m_HowToPlayScreen;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_HowToPlayScreen.OnKittenAnimationEnded();
    }
}
