/*
 * Base for in-game characters. OnCharacterLoad clones a prefab, loaded once per id through
 * BundleLoader, under a parent at zero local position and rotation with the prefab's scale.
 * OnInitialize must run before Update does anything, because it binds the AnimationCtrl,
 * CharacterController and Status on the same object and sets _isLoaded. After that, while
 * GameManager.IsGameStart is true, Update forces "Attack" each time _animationTerm seconds of
 * TimeManager time build up outside Attack.
 */
using UnityEngine;
using System;

//캐릭터 기본 설정
//Player, Enemy Etc.. 사용
public class Character : MonoBehaviour
{
	/// <summary>
	/// Prefabs keyed by character id, shared by all loads; nothing here removes entries.
	/// </summary>
	public static System.Collections.Generic.Dictionary<int, Character> CharacterCache = new System.Collections.Generic.Dictionary<int, Character>();

	#region Message

	public static Character OnCharacterLoad(int id, Transform parent) 
	{
		DLog.Log("Load Character : {0}", id);

		Character res = null;

		Vector3 targetScale = new Vector3(10, 10, 10);
		if(CharacterCache.ContainsKey(id)) {
			res = CharacterCache[id];
		} else {
			DataCharacter data = DataCharacter.GetData(id);
			
			res = BundleLoader.Load<Character>(data._ResourcePath);
			// A prefab that fails to load is not cached, so the next call for that id tries again.
			if (res == null) return null;
			CharacterCache.Add(id, res);
		}

		targetScale = res.transform.localScale;

		Character character = GameObject.Instantiate(res);

		character.transform.parent = parent;
		character.transform.localPosition = Vector3.zero;
		character.transform.localRotation = Quaternion.Euler(Vector3.zero);
		character.transform.localScale = targetScale;
		// Gives the instance the prefab's name without the "(Clone)" suffix that Instantiate adds.
		character.name = res.name.Replace("(Clone)", string.Empty);
		
		return character;
	}
	#endregion

	#region Property
	[HideInInspector]
	public AnimationCtrl _animator;
	[HideInInspector]
	public CharacterController _controller;
	[HideInInspector]
	public Status _status;
	#endregion

	#region Event
	public Action onAttack;
	#endregion
	

	protected GameObject _currentModel;

	public void OnInitialize()
	{
		_animator = gameObject.GetComponent<AnimationCtrl>();
		_animator.OnInitialize();

		_controller = gameObject.GetComponent<CharacterController>();
		_status = gameObject.GetComponent<Status>();
		
		_isLoaded = true;
	}
	protected virtual void OnDestroy()
	{
		if (_currentModel != null)
        {
            Destroy(_currentModel);
        }
	}

	#region Attack


	protected bool _isLoaded = false;
	private float _elapseTime = 0;
	[HideInInspector]
	public float _animationSpeed = 1.0f;
	[HideInInspector]
	public float _animationTerm = 1.0f;



	void Update()
	{
		if(!_isLoaded || !GameManager.IsGameStart)
			return ;

		// IsPlaying reads the last requested name, so after a forced Attack the timer stays
		// stopped until some other animation is requested.
		if(!_animator.IsPlaying("Attack"))
		{
			_elapseTime += TimeManager.deltaTime;
			// With _animationTerm 1.0 at 60 frames per second, Attack is requested after about 60
			// frames.
			if(_elapseTime >= _animationTerm)
			{
				_animator.Play("Attack", true);
				_elapseTime = 0;
			}
		}
	}

	/// <summary>
	/// Runs every handler subscribed to onAttack; nothing happens when none is subscribed.
	/// </summary>
	public void OnAttack()
	{
		//공격 이펙트 오브젝트 활성화 --> 여러 개일 경우
		if(onAttack != null)
			onAttack();
	}
	#endregion

	#region unload & die
	public virtual void UnloadCharacter()
	{
		GameObject.Destroy(this.gameObject);
	}

	public virtual void OnDie()
	{
		// Forced, so Die plays even when IsIgnored would refuse it.
		_animator.Play("Die", true);
	}

	#endregion

}
