using UnityEngine;
using UnityEngine.SceneManagement;

// 2015.09.07(Mon) 뒷걸음 상태
public class BackWalk : FiniteStateRoot
{
	// 2015.09.07(Mon) State enter process
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}

	// 2015.09.07(Mon) State exit process
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
