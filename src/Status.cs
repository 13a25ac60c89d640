/*
 * Holds one character's combat numbers in ObscuredTypes fields and fills them from GameManager's
 * per-level formulas. It applies incoming hits and invokes onDie when health reaches zero. The
 * player is set up from four upgrade levels plus the Upgrade methods, and enemies from a stage
 * number.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class Status : MonoBehaviour
{
	public GameObject _effDamaged;

	[HideInInspector]
	public ObscuredInt _attack;
	[HideInInspector]
	public ObscuredFloat _critical;
	[HideInInspector]
	public ObscuredInt _defense;
	[HideInInspector]
	public ObscuredInt _curHealth;
	[HideInInspector]
	public ObscuredInt _maxHealth;

	public Action onDie;


	void Awake()
	{
		if (_effDamaged != null)
		{
			_effDamaged.SetActive(false);
		}
	}

	public void OnInitialize(int lvAttack, int lvCritical, int lvDefense, int lvHealth)
	{
		_attack = GameManager.GetAttack(lvAttack);
		_critical = GameManager.GetCritical(lvCritical);
		_defense = GameManager.GetDefense(lvDefense);
		_maxHealth = GameManager.GetHealth(lvHealth);
		_curHealth = _maxHealth;
	}

	public void UpgradeAttack(int level)
	{
		_attack = GameManager.GetAttack(level);

		Debug.Log("_attack : " + _attack);
	}

	public void UpgradeCritical(int level)
	{
		_critical = GameManager.GetCritical(level);

		Debug.Log("_critical : " + _critical);
	}

	public void UpgradeDefense(int level)
	{
		_defense = GameManager.GetDefense(level);

		Debug.Log("_defense : " + _defense);
	}

	/// <summary>
	/// Current health moves by the same amount as max, so damage already taken carries over: 150 of
	/// 200 upgraded to max 300 becomes 250 of 300.
	/// </summary>
	public void UpgradeHealth(int level)
	{
		int oldHp = _maxHealth;
		_maxHealth = GameManager.GetHealth(level);
		_curHealth = _curHealth + (_maxHealth - oldHp);

		Debug.Log("_maxHealth : " + _maxHealth);
	}

	/// <summary>
	/// Every four stages add a full level, and each stage in between adds one level's worth of one
	/// more stat, in the order attack, critical, defense. Stage 6 gives level 2 (attack 12,
	/// critical 0.5, defense 6, health 200) plus addLevel 2, so attack becomes 18 and critical
	/// 0.75.
	/// </summary>
	public void OnInitialize( int stageId)
	{
		//4의경우 지급레벨 1
		int level = (stageId / 4) + 1;
		int addLevel = stageId % 4;

		_attack = GameManager.GetAttack(level);
		_critical = GameManager.GetCritical(level);
		_defense = GameManager.GetDefense(level);
		_maxHealth = GameManager.GetHealth(level);
		_curHealth = _maxHealth;

		if (addLevel >= 1)
			_attack = _attack + GameManager.GetAttack(1);

		if (addLevel >= 2)
			_critical = _critical + GameManager.GetCritical(1);

		if (addLevel >= 3)
			_defense = _defense + GameManager.GetDefense(1);
	}


	public void OnHeal(int health)
	{
		_curHealth = Mathf.Min(_curHealth + health, _maxHealth);
	}

	/// <summary>
	/// The roll is a float in 0.1..100, so critical works as a percent chance: critical 0.75 crits
	/// on rolls up to 0.75. A crit multiplies by 1.5 and truncates, then defense is subtracted with
	/// a floor of 1. For example, attack 18 with a crit gives 27, minus defense 9 leaves 18. The
	/// effect is switched off before being switched on so that it restarts.
	/// </summary>
	public int OnDamage(int damage, float critical = 0f)
	{
		float rand = UnityEngine.Random.Range(0.1f, 100f);

		bool useCri = rand <= critical;
		damage = (int)(damage * (useCri ? 1.5f : 1f));
		damage -= _defense;

		if (damage <= 0)
			damage = 1;

		if (_effDamaged != null)
		{
			if (_effDamaged.activeSelf)
				_effDamaged.SetActive(false);

			_effDamaged.SetActive(true);
		}

		DLog.Log("Damage : {0}", damage);

		_curHealth -= damage;

		// Health is clamped to 0, and onDie fires on every hit that leaves it at or below zero.
		if (_curHealth <= 0)
		{
			_curHealth = 0;

			if (onDie != null)
				onDie();
		}

		return damage;
	}

	/// <summary>
	/// Follows the same rules as the other overload, but takes attack and critical from the
	/// attacker's Status and shows a floating number: Critical style on a crit, otherwise textType.
	/// </summary>
	public int OnDamage(Status status, StatusTextType textType)
	{
		float rand = UnityEngine.Random.Range(0.1f, 100f);
		bool useCri = rand <= status._critical;

		int damage = status._attack;
		damage = (int)(damage * (useCri ? 1.5f : 1f));
		damage -= _defense;

		if (damage <= 0)
			damage = 1;

		if (_effDamaged != null)
		{
			if (_effDamaged.activeSelf)
				_effDamaged.SetActive(false);

			_effDamaged.SetActive(true);
		}

		if(useCri)
			UIStatusText.SetNumber(transform.position, StatusTextType.Critical, damage.ToString(), 0.5f);
		else
			UIStatusText.SetNumber(transform.position, textType, damage.ToString(), 0.5f);

		DLog.Log("Damage : {0}", damage);

		_curHealth -= damage;

		if (_curHealth <= 0)
		{
			_curHealth = 0;

			if (onDie != null)
				onDie();
		}

		return damage;
	}

	public void Reset()
	{
		_curHealth = _maxHealth;
	}
}
