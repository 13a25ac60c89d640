/*
 * Holds one in-app store row: name, reward, bonus, a cost kept as text, an icon name and
 * per-platform and market keys, each loaded by column name from MasterDataDB. Static lookups read
 * the manager's store dictionary by id, or scan its list for the first row whose name or market
 * key matches.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

//@@ 2016.03.30(Wed) 인앱 데이터
public class DataStore : DataBase
{
    public ObscuredString 	_Name;
    public ObscuredInt 		_Reward;
    public ObscuredInt 		_Bonus;
    public ObscuredString	_Cost;
    public ObscuredString	_IconName;
    public ObscuredString	_Key_ios;
    public ObscuredString	_Key_android;
    public ObscuredString 	_Key_Market;

    public override void Load(MasterDataDB db, int rowIndex)
    {
        _Name		        = db.GetStringData("Name", rowIndex);
        _Reward			    = db.GetIntData("Reward", rowIndex);
        _Bonus			    = db.GetIntData("Bonus", rowIndex);
        _Cost			    = db.GetStringData("Cost", rowIndex);
        _IconName		    = db.GetStringData("IconName", rowIndex);
        _Key_ios		    = db.GetStringData("Key_ios", rowIndex);
        _Key_android		= db.GetStringData("Key_android", rowIndex);
        _Key_Market		    = db.GetStringData("Key_Market", rowIndex);
    }

    public static DataStore GetData(int id)
    {
        DataStore _return = null;

        MasterDataManager.Instance._dicStore.TryGetValue(id, out _return);

        return _return;
    }

    public static List<DataStore> GetList()
    {
        return MasterDataManager.Instance._listStore;
    }

    public static DataStore GetDataByName(string Name)
    {
        DataStore _return = null;

        // Only the first row with a matching name is returned, later duplicates are never reached,
        // and no match gives null.
        _return = DataStore.GetList().Find(inner => inner._Name == Name);

        return _return;
    }

    public static DataStore GetDataByKey_Market(string Key_Market)
    {
        DataStore _return = null;

        // Matching uses the market key only, and the platform-specific keys are not consulted.
        _return = DataStore.GetList().Find(inner => inner._Key_Market == Key_Market);

        return _return;
    }
}
