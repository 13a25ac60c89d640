/*
 * Stand is an animator state that looks up the Character on the animator's own object when entered
 * and sets its current animation name to "Stand". Each update writes the name back if something
 * else changed it. Walk's enter and update handlers do nothing.
 */
using UnityEngine;

public class Stand : FiniteStateRoot
{
    Character _character;
    public Stand() : base()
    { }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _character = animator.GetComponent<Character>();

        // Without a Character component, neither handler changes anything.
        if (_character != null)
            _character._animator.CurrAnimation = "Stand";
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_character != null && _character._animator.CurrAnimation != "Stand")
            _character._animator.CurrAnimation = "Stand";
    }
}


public class Walk : FiniteStateRoot
{
    public Walk()
        : base()
    { }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
