/*
 * Gives the animator's "Random" float a new value from 0 to 100 whenever this state machine is
 * entered.
 */
using UnityEngine;

public class AnimationStateMachineRandomizer : StateMachineBehaviour
{
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        animator.SetFloat("Random", Random.Range(0.0f, 100.0f));
    }
}
