using UnityEngine;
using UnityEngine.Experimental.Director;

/// <summary>
/// Base for animator state behaviours; AnimationCtrl collects these from the Animator and indexes
/// them by _stateName. Every callback is empty, so subclasses override only what they need.
/// </summary>
public class FiniteStateRoot : StateMachineBehaviour {

	/// <summary>
	/// Must match the name passed to AnimationCtrl.GetState; for GetState&lt;T&gt;() it must equal
	/// the type name.
	/// </summary>
	public string _stateName;
	
	//OVERRIDE METHOD
	/// <summary>
	/// 상태(state)기준 최상단 Layer(Default:0)에 최초로 진입할 때 호출되는 함수
	/// </summary>
	/// <param name="animator">Animator.</param>
	/// <param name="stateInfo">State.</param>
	/// <param name="layerIndex">Layer index.</param>
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}

	/// <summary>
	/// The AnimatorControllerPlayable overloads are empty as well and are overridden separately
	/// from the plain ones.
	/// </summary>
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
	{
	}
	
	/// <summary>
	/// 상태(state)기준 최상단 Layer(Default:0)를 벗어났을 때 호출되는 함수
	/// </summary>
	/// <param name="animator">Animator.</param>
	/// <param name="stateInfo">State.</param>
	/// <param name="layerIndex">Layer index.</param>
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
	
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
	{
	}
	
	/// <summary>
	/// 현재 상태 업데이트
	/// </summary>
	/// <param name="animator">Animator.</param>
	/// <param name="stateInfo">State.</param>
	/// <param name="layerIndex">Layer index.</param>
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
	
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
	{
	}

	public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
	
	public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
	{
	}
	
	public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
	
	public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
	{
	}
	
	public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
	{
	}
	
	public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash, AnimatorControllerPlayable controller)
	{
	}
	
	public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
	{
	}
	
	public override void OnStateMachineExit(Animator animator, int stateMachinePathHash, AnimatorControllerPlayable controller)
	{
	}
}
