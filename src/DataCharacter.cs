/*
 * Holds one character row loaded by column name from a MasterDataDB row into anti-cheat obscured
 * fields, with static lookups by id in the manager's dictionary or over its full list.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

//@@ 2015.09.07(Mon) 캐릭터 데이터
public class DataCharacter : DataBase
{
	public ObscuredString	_Name;
	public ObscuredString	_NameKey;
	public ObscuredInt		_RewardGold;
	public ObscuredString	_ResourcePath;
	public ObscuredString	_Description;
	
	public override void Load(MasterDataDB db, int rowIndex)
	{
		_Name			= db.GetStringData("Name", rowIndex);
		_NameKey		= db.GetStringData("NameKey", rowIndex);
		_RewardGold		= db.GetIntData("RewardGold", rowIndex);
		_ResourcePath	= db.GetStringData("ResourcePath", rowIndex);
		_Description	= db.GetStringData("Description", rowIndex);
	}
	
	public static DataCharacter GetData(int id)
	{
		DataCharacter _return = null;
		
		// An id with no entry leaves the result null.
		MasterDataManager.Instance._dicCharacter.TryGetValue(id, out _return);
		
		return _return;
	}
	
	public static List<DataCharacter> GetList()
	{
		return MasterDataManager.Instance._listCharacter;
	}
}
