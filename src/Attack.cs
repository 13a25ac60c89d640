using UnityEngine;
using UnityEngine.SceneManagement;

// 2015.09.07(Mon) 공격 상태
public class Attack : FiniteStateRoot
{
	Character _character;

	// 2015.09.07(Mon) State enter process
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// The Character is looked up on the animator's own object, and each time the state is
		// entered.
		_character		= animator.GetComponent<Character>();
		
		
		animator.speed	= _character._animationSpeed;
	}
	
	// 2015.09.07(Mon) State update process
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Resyncs every frame so speed changes made mid-attack take effect.
		if(animator.speed != _character._animationSpeed)
		{
			animator.speed	= _character._animationSpeed;
		}
	}

	// 2015.09.07(Mon) State exit process
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Speed is restored to normal so other states don't inherit the attack speed.
		animator.speed	= 1f;
	}
}
