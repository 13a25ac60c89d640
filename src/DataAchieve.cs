/*
 * Holds one achievement row from the master table and offers static lookups over the achievement
 * data kept by MasterDataManager. Load fills each field by column name from a MasterDataDB row
 * into anti-cheat obscured fields, while the lookups read the manager's dictionary by id or scan
 * its list by status.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

//@@ 2015.09.07(Mon) 업적 데이터
public class DataAchieve : DataBase
{
	public ObscuredString	_Name;
	public StatusType _Status;
	public ObscuredInt	    _Condition;
	public ObscuredInt 	    _RewardGold;
	public ObscuredString 	_StoreKey;
	public ObscuredString	_Description;

	public override void Load(MasterDataDB db, int rowIndex)
	{
		_Name	        = db.GetStringData("Name", rowIndex);
		// The Status column is cast from int to the enum without a range check, so an unmatched
		// number is kept as is.
		_Status	        = (StatusType)db.GetIntData("Status", rowIndex);
		_Condition	    = db.GetIntData("Condition", rowIndex);
		_RewardGold	    = db.GetIntData("RewardGold", rowIndex);
		_StoreKey       = db.GetStringData("StoreKey", rowIndex);
		_Description	= db.GetStringData("Description", rowIndex);
	}

	public static DataAchieve GetData(int id)
	{
		DataAchieve _return = null;

		MasterDataManager.Instance._dicAchieve.TryGetValue(id, out _return);

		return _return;
	}

	public static List<DataAchieve> GetList()
	{
		return MasterDataManager.Instance._listAchieve;
	}

    public static DataAchieve GetDataByStatus(StatusType Status)
    {
        DataAchieve _return = null;

        // Find returns the first entry with this status in list order, or null when none matches.
        _return = DataAchieve.GetList().Find(inner => inner._Status == Status);

        return _return;
    }

    public static List<DataAchieve> GetListByStatus(StatusType Status)
    {
        List<DataAchieve> _return = null;

        // FindAll yields an empty list, not null, when nothing matches.
        _return = DataAchieve.GetList().FindAll(inner => inner._Status == Status);

        return _return;
    }
}
