using UnityEngine;

//@@ 2015.09.07(Mon) 데이터 베이스
public class DataBase
{
	/// <summary>
	/// The ID is not set by Load; it must be assigned by whoever builds the tables.
	/// </summary>
	public int ID;

	//@@ 2015.09.07(Mon) 데이터 로드
	public virtual void Load(MasterDataDB db, int rowIndex)
	{
	}
}
