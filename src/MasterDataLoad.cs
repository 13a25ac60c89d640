/*
 * Awake registers this object with MasterDataManager, then starts its load.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MasterDataLoad : MonoBehaviour
{
	void Awake()
	{
		MasterDataManager.Instance._parent = this;
		MasterDataManager.Instance.Load(null);
	}
}
