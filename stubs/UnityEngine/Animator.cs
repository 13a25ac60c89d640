// Stand-in for Unity (the engine): a plain stand-in that lets the scripts run, not Unity itself.
// The animator: states of a controller that the host defines, their behaviours, and events that send messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Experimental.Director;

namespace UnityEngine.Experimental.Director
{
	public struct AnimatorControllerPlayable
	{
	}
}

namespace UnityEngine
{
	/// <summary>The host's: the states the editor would have drawn; the first state added is the default.</summary>
	public class RuntimeAnimatorController : Object
	{
		public class State
		{
			public string name;
			public float length;
			public string next;
			public Type[] behaviours;
			public readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();

			/// <summary>At the normalized time, the function is sent as a message to the animator's object.</summary>
			public State AddEvent(float normalizedTime, string function)
			{
				events.Add(new KeyValuePair<float, string>(normalizedTime, function));
				return this;
			}
		}

		public readonly List<State> states = new List<State>();

		public State AddState(string name, float length, string next, params Type[] behaviours)
		{
			State state = new State { name = name, length = length, next = next, behaviours = behaviours };
			states.Add(state);
			return state;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string _name;
		float _length;
		float _time;

		internal AnimatorStateInfo(string name, float length, float time) { _name = name; _length = length; _time = time; }

		/// <summary>
		/// Only the bare state name matches here, unlike Unity, which also accepts the
		/// layer-qualified name such as "Base Layer.Idle".
		/// </summary>
		public bool IsName(string name) { return _name != null && _name == name; }

		public float normalizedTime { get { return _length > 0f ? _time / _length : 0f; } }

		public float length { get { return _length; } }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;

		RuntimeAnimatorController.State _state;
		RuntimeAnimatorController.State _asked;
		float _time;
		readonly Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]> _behaviours = new Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]>();

		StateMachineBehaviour[] Behaviours(RuntimeAnimatorController.State state)
		{
			if (!_behaviours.TryGetValue(state, out StateMachineBehaviour[] list))
				_behaviours[state] = list = state.behaviours.Select(t => (StateMachineBehaviour)Activator.CreateInstance(t)).ToArray();
			return list;
		}

		public T[] GetBehaviours<T>() where T : StateMachineBehaviour
		{
			if (runtimeAnimatorController == null) return new T[0];
			return runtimeAnimatorController.states.SelectMany(Behaviours).OfType<T>().ToArray();
		}

		/// <summary>
		/// The layer index is ignored because there is a single state for the whole animator,
		/// unlike Unity, which keeps a separate current state for each layer.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return _state == null ? new AnimatorStateInfo() : new AnimatorStateInfo(_state.name, _state.length, _time);
		}

		/// <summary>States switch without a transition, so there is never a next state.</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

		public void Play(string stateName) { Ask(stateName); }

		/// <summary>
		/// The transition duration is ignored: the state is entered whole on the next update, with
		/// no blend, unlike Unity, which fades between the two states over that many seconds.
		/// </summary>
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Ask(stateName); }

		/// <summary>The state asked for is entered on the next update.</summary>
		void Ask(string stateName) { _asked = Find(stateName) ?? _asked; }

		RuntimeAnimatorController.State Find(string stateName)
		{
			RuntimeAnimatorController.State state = runtimeAnimatorController?.states.Find(s => s.name == stateName);
			if (state == null) Debug.LogWarning("Animator.Play: State could not be found: " + stateName);
			return state;
		}

		void Switch(RuntimeAnimatorController.State state)
		{
			if (state == null) return;
			if (_state != null)
			{
				AnimatorStateInfo exit = GetCurrentAnimatorStateInfo(0);
				foreach (StateMachineBehaviour b in Behaviours(_state)) Call(() => b.OnStateExit(this, exit, 0));
			}
			_state = state;
			_time = 0f;
			AnimatorStateInfo enter = GetCurrentAnimatorStateInfo(0);
			foreach (StateMachineBehaviour b in Behaviours(state)) Call(() => b.OnStateEnter(this, enter, 0));
		}

		internal void Tick(float deltaTime)
		{
			if (runtimeAnimatorController == null || runtimeAnimatorController.states.Count == 0) return;
			if (_state == null && _asked == null)
			{
				Switch(runtimeAnimatorController.states[0]);
				return;
			}
			if (_asked != null)
			{
				RuntimeAnimatorController.State asked = _asked;
				_asked = null;
				Switch(asked);
			}
			RuntimeAnimatorController.State state = _state;
			AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
			foreach (StateMachineBehaviour b in Behaviours(state)) Call(() => b.OnStateUpdate(this, info, 0));

			float before = _time;
			_time += deltaTime * speed;
			foreach (KeyValuePair<float, string> e in state.events)
			{
				float at = e.Key * state.length;
				if (before < at && at <= _time) gameObject.SendMessage(e.Value);
			}
			if (_asked == null && state.next != null && _time >= state.length) Switch(Find(state.next));
		}

		static void Call(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash, AnimatorControllerPlayable controller) { }
		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash, AnimatorControllerPlayable controller) { }
	}
}
