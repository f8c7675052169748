using UnityEngine;

/// <summary>
/// This StateMachineBehaviour is used to self-destroy an object after finish an animation.
/// </summary>
public class DestroyAnimationObject : StateMachineBehaviour 
{
	//Called when leaving the animation state
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Destroy(animator.gameObject);
	}
}
