/*
 * Death-state animator behaviour: entry takes the Character from the animator's parent and clears
 * a flag, which update then raises once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// 2015.09.07(Mon) 사망 상태
public class Die : FiniteStateRoot
{
	Character 	_character;
	bool		_isProcess;
	
	// 2015.09.07(Mon) State enter process
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		_character	= animator.transform.parent.GetComponent<Character>();
		_isProcess	= false;
	}
	// 2015.09.07(Mon) State update process
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(_isProcess)
		{
			return;
		}
		
		// For a 0.5 s clip this fires when normalizedTime reaches 1.5.
		if(stateInfo.normalizedTime >= stateInfo.length + 1f)
		{
			_isProcess = true;
		}
	}
}
