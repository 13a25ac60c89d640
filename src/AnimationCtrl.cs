/*
 * Wraps the Animator on the same object: OnInitialize must run first, because it caches that
 * Animator and indexes its FiniteStateRoot behaviours by _stateName. Play and CrossFade pass each
 * request through IsIgnored. That check refuses the request when layer 0 is already in that state,
 * when a transition into "Stand" is under way, or when the current state is listed in _fixed.
 * Passing forcibly skips the check. Each accepted request moves the current name into
 * PrevAnimation, so both names track requests made here, not the Animator's own transitions.
 */
using UnityEngine;
using System.Collections.Generic;

//애니메이션 제어 스크립트
//애니메이션은 Upper/Bottom으로 나누어져 있으며,
//각 레이어별 강제 갱신을 요하는 상태는 Uppper(Attack, Dash 등...)
//캐릭터는 Upper(Attack, Dash 등...), Bottom(Idle, Run, Walk, Dash 등...
public class AnimationCtrl : MonoBehaviour
{
	//모든 상태
	private Animator _animator;
	/// <summary>
	/// _stateList keeps every behaviour found, repeats included, while _states keeps only the first
	/// behaviour per non-empty name.
	/// </summary>
	private List<FiniteStateRoot> _stateList = new List<FiniteStateRoot>();
	private Dictionary<string, FiniteStateRoot> _states = new Dictionary<string, FiniteStateRoot>();

	//무법제 상태(무조건 실행)
	[SerializeField]
	public List<string> _fixed;

	//이전/현재 상태 모션
	private string _prevAnimation = string.Empty;
	private string _currAnimation = string.Empty;


	#region Property

	public Animator Controller {
		set {
			_animator = value;
		} get {
			return _animator;
		}
	}

	public List<FiniteStateRoot> StateList {
		get {
			return _stateList;
		}
	}

	public string PrevAnimation {
		get {
			return _prevAnimation;
		}
	}

	public string CurrAnimation {
		set {
			_currAnimation = value;
		} get {
			return _currAnimation;
		}
	}
	#endregion

	public void OnInitialize()
	{
		Load();
	}
	
	private void Load()
	{
		_animator = gameObject.GetComponent<Animator>();
		FiniteStateRoot[] list = _animator.GetBehaviours<FiniteStateRoot>();
		
		//Reset
		_states.Clear();
		_stateList.Clear();
		
		_stateList.AddRange(list);
		
		if(list != null && list.Length > 0)
		{
			for(int idx = 0; idx < list.Length; idx++)
			{
				// Empty and repeated names are skipped, so a later behaviour with the same
				// _stateName never replaces the first one in lookups.
				if(!string.IsNullOrEmpty(list[idx]._stateName) && !_states.ContainsKey(list[idx]._stateName))
				{
					_states.Add(list[idx]._stateName, list[idx]);
				}
			}
		}
	}
	
	public FiniteStateRoot GetState(string stateName)
	{
		if(_states.ContainsKey(stateName))
		{
			return _states[stateName];
		}
		return null;
	}
	
	public T GetState<T>()
		where T : FiniteStateRoot
	{
		// The key is the type's full name from ToString, so this only finds a behaviour whose
		// _stateName was set to exactly that text; a nested type gives "Outer+Inner".
		string stateName = typeof(T).ToString();
		if(_states.ContainsKey(stateName))
		{
			return (T)_states[stateName];
		}
		
		return null; 
	}
	
	public T GetState<T> (string stateName) 
		where T : FiniteStateRoot
	{
		if(_states.ContainsKey(stateName))
		{
			// The cast throws InvalidCastException when the behaviour stored under that name is
			// not a T.
			return (T)_states[stateName];
		}
		
		return null; 
	}
	
	public bool IsPlaying(string state)
	{
		// This compares against the last accepted request, not the Animator's real state, so it
		// stays true after the clip ends until another request is accepted.
		return _currAnimation == state;
	}

	public void Play(string state, bool forcibly = false)
	{
		// A true result from IsIgnored means the request may go through; forcibly bypasses all
		// three checks, so the call reaches the Animator even while that state is current.
		if(IsIgnored(state) || forcibly)
		{
			Controller.Play(state);
			_prevAnimation = _currAnimation;
			_currAnimation = state;
		}
	}

	public void Resume()
	{
		if(Controller != null)
		{
			// Speed scales the whole Animator, so Pause freezes every layer, and Resume always
			// sets 1 rather than restoring an earlier speed.
			Controller.speed = 1.0f;
		}
	}

	public void Pause()
	{
		if(Controller != null)
		{
			Controller.speed = 0.0f;
		}
	}

	public void CrossFade(string state, float transitionDuration, bool forcibly = false)
	{
		if(IsIgnored(state) || forcibly)
		{
			// The fixed-time variant takes transitionDuration in seconds, not as a fraction of the
			// clip.
			_animator.CrossFadeInFixedTime(state, transitionDuration);
			_prevAnimation = _currAnimation;
			_currAnimation = state;
		}
	}
	
	private bool IsIgnored (string state)
	{
		// Only layer 0 is inspected, so states on other layers never block a request.
		AnimatorStateInfo stateInfo = Controller.GetCurrentAnimatorStateInfo(0);
		AnimatorStateInfo nextState = Controller.GetNextAnimatorStateInfo(0);

		// A request for the state already current is refused, and so is any request while layer 0
		// is moving into "Stand".
		if(stateInfo.IsName(state) || nextState.IsName("Stand"))
		{
			return false;
		}
		
		// While the current state is in _fixed, every request without forcibly is refused until
		// that state is left.
		if(_fixed.Count > 0)
		{
			for(int ifx = 0; ifx < _fixed.Count; ifx ++)
			{
				if(stateInfo.IsName(_fixed[ifx])) {
					return false;
				}
			}
		}

		return true;
	}
}
