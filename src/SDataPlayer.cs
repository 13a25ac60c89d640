using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class SDataPlayer : SDataRoot
{
	/// <summary>
	/// Tag for this record type; nothing reads it yet.
	/// </summary>
	public const string Signature = "Player";
	
	// 2015.09.07(Mon) 현재 스테이지
	public ObscuredInt _stage 		= 1;
	// 2015.09.07(Mon) 현재 스텝
	public ObscuredInt _subStage 	= 1;
	// 2015.09.07(Mon) 킬카운트
	public ObscuredInt _killCount 	= 0;
	// 2015.09.07(Mon) 죽은 횟수
	public ObscuredInt _dieCount 	= 0;
	// 2015.09.07(Mon) 공격관련 업그레이드 레벨
	public ObscuredInt _lvAttack 	= 1;
	// 2015.09.07(Mon) 크리티컬 관련 업그레이드 레벨
	public ObscuredInt _lvCritical 	= 1;
	// 2015.09.07(Mon) 방어관련 업그레이드 레벨
	public ObscuredInt _lvDefense 	= 1;
	// 2015.09.07(Mon) 체력관련 업그레이드 레벨
	public ObscuredInt _lvHealth 	= 1;
	// 2015.09.07(Mon) 무료 골드
	public ObscuredInt _freeGold 	= 0;
	// 2015.09.07(Mon) 유료 골드
	public ObscuredInt _cashGold 	= 0;
	// 2015.09.07(Mon) 마지막으로 상대한 적
	public ObscuredInt _lastEnemy;
	// 2015.09.07(Mon) 광고 사라질 시간
	public long _nextAds;


	// 2015.09.09(Wed) 현재 가지고 있는 골드
	public int Gold
	{
		get
		{
			// Free and paid gold are summed as plain ints, so a large enough total wraps negative
			// instead of failing.
			return (int)_freeGold + (int)_cashGold;
		}
	}
	// 2015.09.07(Mon) 무료 골드 추가
	public void AddFreeGold(int value)
	{
		_freeGold	+= value;
		
		DLog.Log("FreeGold : {0}", _freeGold);
	}
	// 2015.09.07(Mon) 유료 골드 추가
	public void AddCashGold(int value)
	{
		_cashGold	+= value;
		
		DLog.Log("CashGold : {0}", _cashGold);
	}
	// 2015.09.07(Mon) 골드 마이너스
	public bool MinusGold(int value)
	{
		// Free gold is spent first, so paid gold is only touched when free gold alone can't cover
		// the price.
		if (_freeGold >= value)
		{
			_freeGold	-= value;	
			
			DLog.Log("MinusFreeGold : {0}", _freeGold);
			
			return true;
		}
		
		if (Gold >= value)
		{
			// The paid balance pays only the shortfall. With 30 free, 100 paid and a price of 50,
			// paid drops by 20 to 80 and free goes to 0.
			_cashGold	-= (value - _freeGold);
			_freeGold	= 0;
			
			DLog.Log("MinusCashGold : {0}", _cashGold);
			
			return true;
		}
		
		// On failure neither balance changes.
		return false;
	}
	// 2015.09.07(Mon) 킬 카운트 추가
	public void AddKillCount(int value)
	{
		_killCount	+= value;	
	}
	// 2015.09.07(Mon) 다이 카운트 추가
	public void AddDieCount(int value)
	{
		_dieCount	+= value;	
	}
	// 2015.09.07(Mon) 공격 업그레이드 레벨 추가
	public int AddLvAttack(int value = 1)
	{
		_lvAttack	+= value;

		DLog.Log("Lv.{0} Attack", _lvAttack);
		
		return _lvAttack;
	}
	// 2015.09.07(Mon) 크리티컬 업그레이드 레벨 추가
	public int AddLvCritical(int value = 1)
	{
		_lvCritical	+= value;
		
		DLog.Log("Lv.{0} Critical", _lvCritical);
		
		return _lvCritical;
	}
	// 2015.09.07(Mon) 방어 업그레이드 레벨 추가
	public int AddLvDefense(int value = 1)
	{
		_lvDefense	+= value;
		
		DLog.Log("Lv.{0} Defense", _lvDefense);
		
		return _lvDefense;
	}
	// 2015.09.07(Mon) 체력 업그레이드 레벨 추가
	public int AddLvHealth(int value = 1)
	{
		_lvHealth	+= value;
		
		DLog.Log("Lv.{0} Health", _lvHealth);
		
		return _lvHealth;
	}
	// 2015.09.07(Mon) 금해 계산 - 공격력
	public int GetCostAttack()
	{
		// The cost grows with the square of the level. Attack at level 3 costs 3*3*50 = 450 and
		// level 4 costs 800.
		var cost	= (int)_lvAttack * (int)_lvAttack * 50;
		
		return cost;
	}
	// 2015.09.07(Mon) 금해 계산 - 크리티컬
	public int GetCostCritical()
	{
		// Critical has the steepest multiplier. Level 2 already costs 4000.
		var cost	= (int)_lvCritical * (int)_lvCritical * 1000;
		
		return cost;
	}
	// 2015.09.07(Mon) 금해 계산 - 방어력
	public int GetCostDefense()
	{
		var cost	= (int)_lvDefense * (int)_lvDefense * 50;
		
		return cost;
	}
	// 2015.09.07(Mon) 금해 계산 - 체력
	public int GetCostHealth()
	{
		var cost	= (int)_lvHealth * (int)_lvHealth * 100;
		
		return cost;
	}

	// 2015.09.11(Fri) 비용 토탈 계산
	public int GetCostTotal()
	{
		// This is the sum of the four current next-level costs, not gold already spent.
		var cost	= 0;
		
		cost		+= GetCostAttack();
		cost		+= GetCostCritical();
		cost		+= GetCostDefense();
		cost		+= GetCostHealth();
		
		return cost;
	}

	// 2015.09.07(Mon) 다음 수치 레벨을 비용을 충전하면 업그레이드 가능한 상태라면 TRUE 반환, 비용이 모자르다면 FALSE 반환
	public bool IsEnableUpAttack()
	{
		var cost	= GetCostAttack();
		
		// This compares against the combined free and paid gold, matching what MinusGold can
		// spend.
		return (cost <= Gold);
	}
	// 2015.09.07(Mon) 다음 수치 레벨을 비용을 충전하면 업그레이드 가능한 상태라면 TRUE 반환, 비용이 모자르다면 FALSE 반환
	public bool IsEnableUpCritical()
	{
		var cost	= GetCostCritical();
		
		return (cost <= Gold);
	}
	// 2015.09.07(Mon) 다음 수치 레벨을 비용을 충전하면 업그레이드 가능한 상태라면 TRUE 반환, 비용이 모자르다면 FALSE 반환
	public bool IsEnableUpDefense()
	{
		var cost	= GetCostDefense();
		
		return (cost <= Gold);
	}
	// 2015.09.07(Mon) 다음 수치 레벨을 비용을 충전하면 업그레이드 가능한 상태라면 TRUE 반환, 비용이 모자르다면 FALSE 반환
	public bool IsEnableUpHealth()
	{
		var cost	= GetCostHealth();
		
		return (cost <= Gold);
	}
}
