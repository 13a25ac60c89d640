using System;
using UnityEngine;

//@@ 2015.09.07(Mon) 세이브 데이터 루트
[Serializable]
	public class SDataRoot
{
	//@@ 2015.09.07(Mon) 생성자
	public SDataRoot() { }
	//@@ 2015.09.07(Mon) 초기화 함수, 생성자에서 제어하기 힘든 부분을 제어하기 위해 사용
	public virtual void OnInitialize() { }
	// 2015.09.07(Mon) JSON Serialize
	public virtual string MakeJson()
	{
		// JsonUtility writes only fields it can serialize; the plain-int view in Gold is not
		// stored.
		return UnityEngine.JsonUtility.ToJson(this);
	}
	// 2015.09.07(Mon) 해당하는 Key값을 통한 데이터 복구
	public static T Load<T>(string json) where T : SDataRoot
	{
		// A subclass must keep its parameterless constructor and field names stable, or saved
		// records stop mapping back.
		return JsonUtility.FromJson<T>(json);
	}
}
