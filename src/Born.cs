using UnityEngine;
using UnityEngine.SceneManagement;

// 2015.09.07(Mon) 등장 상태
public class Born : FiniteStateRoot
{
	// 2015.09.07(Mon) State exit process
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
