using UnityEngine;
using UnityEngine.SceneManagement;

// 2015.09.07(Mon) 달리기 상태
public class Run : FiniteStateRoot
{
	/// <summary>
	/// These fields are declared but not yet assigned anywhere in this state.
	/// </summary>
	bool		_isBooster;
	float		_elapseBooster;
	CharacterController _controller;
	Character	_character;
	
	// 2015.09.07(Mon) State enter process
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
	
	// 2015.09.07(Mon) State update process
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
	
	public void OnBooster()
	{
		
	}
}
