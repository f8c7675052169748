using UnityEngine;

/*
 * Este script de comportamiento controla la aleatorizacion del trigger Standing y de la variable IdleBlend del gato
 */
public class RandomizeKittenAnimator : StateMachineBehaviour {

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		float rand = Random.value;	//Valor aleatorio entre 0 y 1
		// 20% × 10% means each entry has only a 2% chance to set Standing to true; in the other
		// 18% it is set to false, and otherwise left as it was.
		if (rand < 0.2f) {	//20% de posibilidades de ir a Standing
			animator.SetBool ("Standing", (Random.value < 0.1f));	//10% de posibilidades de que Standing sea true	
		}

		//La IdleBlend siempre toma un valor entre 0 y 1
		animator.SetFloat("IdleBlend", Random.value);
	}
	
}
