/*
 * Shoveling is an animator state whose only work is to look up the Character on the parent of the
 * animator's object when the state is entered. Its update and exit handlers do nothing.
 */
using UnityEngine;

public class Shoveling : FiniteStateRoot
{
    private Character _character;

    public Shoveling()
        : base()
    { }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _character = animator.transform.parent.GetComponent<Character>();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

}
