/*
 * Parses a tab-separated master table into columns and serves typed reads of single cells. The
 * constructor loads all rows once: row 2 holds the column names, rows from 3 on hold data, and
 * each name maps to its cells in row order. Each getter takes a column name and a zero-based data
 * row index, logs and returns a default when the column is missing, and parses the cell into a
 * number, bool, vector, color, string, localized string or comma-separated array.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

// 2015.09.07(Mon) 마스터 데이터
public class MasterDataDB
{
	/// <summary>
	/// Number of data rows, all input rows minus the three before the data, so valid rowIndex
	/// values run from 0 to count - 1; it stays 0 if loading stops early.
	/// </summary>
	public int	count;
	
	/// <summary>
	/// Column name to that column's cells, one per data row, so every list ends up with the same
	/// length.
	/// </summary>
	private Dictionary<string, List<string>> _dataList = new Dictionary<string, List<string>>();

	// 2015.09.07(Mon) 생성자
	public MasterDataDB(string[] datas)
	{
		Load(datas);
	}

	//@@ 2015.09.07(Mon) 데이터 로드하기
	private void Load(string[] datas)
	{
		// 데이터가 없다면 예외처리
		if(datas == null || datas.Length<=0)
		{
			Debug.Log("No exist datas is null in MasterDataDB.Load()");
			return;
		}
		
		// 키값이 로드 됩니다.
		string[] keys = datas[2].Split('\t');
		
		// 키값이 없다면 예외처리.
		if(keys == null || keys.Length<=0)
		{
			Debug.Log("No exist keys in datas");
			return;
		}
		
		// 키값을 딕셔너리에 등록합니다.
		for(int i=0; i<keys.Length; i++)
		{
			// Dictionary.Add throws if two header cells share a name, so column names must be
			// unique.
			_dataList.Add(keys[i], new List<string>());
		}
		
		// 모든 데이터를 리스트에 추가합니다.
		for(int i=3; i<datas.Length; i++)
		{
			// Example: a header ID\tName and a row 7\tSword give _dataList[ID] = [7] and
			// _dataList[Name] = [Sword]; a row with fewer tab fields than the header throws, and
			// extra fields are dropped.
			string[] temp = datas[i].Split('\t');
			
			for(int j=0; j<keys.Length; j++)
			{
				_dataList[keys[j]].Add(temp[j]);
			}
		}
		
		// 로드한 전체 인덱스
		count = datas.Length - 3;
	}
	//@@ 2015.09.07(Mon) Int형 로드	
	public int GetIntData(string key, int rowIndex)
	{
		// An empty cell and a missing column both yield 0, so neither can be told from a stored
		// zero; non-numeric text makes int.Parse throw, as does a rowIndex outside 0..count-1.
		int _result = 0;
		
		if(_dataList.ContainsKey(key))
		{
			List<string> _list	= _dataList[key];

			if(string.IsNullOrEmpty(_list[rowIndex]) == false)
			{
				_result = int.Parse(_list[rowIndex]);
			}
		}
		else
		{
			Debug.Log("No exist key in GetIntData() ---> " + key);
		}
		
		return _result;
	}
    //@@ 2015.09.07(Mon) Int형 배열 로드
    public ObscuredInt[] GetIntArrayData(string key, int rowIndex)
    {
        ObscuredInt[] _result = null;
        
        if(_dataList.ContainsKey(key))
        {
            List<string> _list	= _dataList[key];
            
            // Example: 3,,5 becomes [3, 0, 5], and an empty cell becomes a single 0 because
            // splitting an empty string yields one empty piece; a missing column returns null.
            string[] _split 	= _list[rowIndex].Split(',');
            
            _result             = new ObscuredInt[_split.Length];
            
            for(int i=0; i<_split.Length; i++)
            {
                if(string.IsNullOrEmpty(_split[i]) == false)
                {
                    _result[i]	= int.Parse(_split[i]);
                }
                else
                {
                    _result[i]	= 0;
                }
            }
        }
        else
        {
            Debug.Log("No exist key in GetIntArrayData() ---> " + key);
        }
        
        return _result;
    }
	//@@ 2015.09.07(Mon) Float형 로드	
	public float GetFloatData(string key, int rowIndex)
	{
		float _result = 0f;
		
		if(_dataList.ContainsKey(key))
		{
			List<string> _list	= _dataList[key];

			if(string.IsNullOrEmpty(_list[rowIndex]) == false)
			{
				// float.Parse follows the current culture's number format, so the decimal
				// separator in the data must match it.
				_result	= float.Parse(_list[rowIndex]);
			}
		}
		else
		{
			Debug.Log("No exist key in GetFloatData() ---> " + key);
		}
		
		return _result;
	}
    //@@ 2015.09.07(Mon) Bool형 로드	
    public bool GetBoolData(string key, int rowIndex)
    {
        bool _result = false;
        
        if(_dataList.ContainsKey(key))
        {
            List<string> _list	= _dataList[key];
            
            if(string.IsNullOrEmpty(_list[rowIndex]) == false)
            {
                // bool.Parse accepts only True or False, ignoring case; text such as 1 or yes
                // throws.
                _result	= bool.Parse(_list[rowIndex]);
            }
        }
        else
        {
            Debug.Log("No exist key in GetBoolData() ---> " + key);
        }
        
        return _result;
    }
    //@@ 2015.09.07(Mon) Float형 배열 로드
    public ObscuredFloat[] GetFloatArrayData(string key, int rowIndex)
    {
        ObscuredFloat[] _result = null;
        
        if(_dataList.ContainsKey(key))
        {
            List<string> _list	= _dataList[key];
            
            // Same splitting as the int array, with empty pieces becoming 0f.
            string[] _split 	= _list[rowIndex].Split(',');
            
            _result             = new ObscuredFloat[_split.Length];
            
            for(int i=0; i<_split.Length; i++)
            {
                if(string.IsNullOrEmpty(_split[i]) == false)
                {
                    _result[i]	= float.Parse(_split[i]);
                }
                else
                {
                    _result[i]	= 0f;
                }
            }
        }
        else
        {
            Debug.Log("No exist key in GetFloatArrayData() ---> " + key);
        }
        
        return _result;
    }
	//@@ 2015.09.07(Mon) Vector2형 로드	
	public Vector2 GetVector2Data(string key, int rowIndex)
	{
		Vector2 _result = new Vector2();
		
		if(_dataList.ContainsKey(key))
		{
			List<string> _list	= _dataList[key];

			string _split		= _list[rowIndex];
			
			// An empty cell leaves the zero vector; otherwise 1.5,-2 gives (1.5, -2), fewer than
			// two pieces throws and extra pieces are ignored.
			if(string.IsNullOrEmpty(_split) == false)
			{
				string[] _vector	= _split.Split(',');
				
				_result.x			= float.Parse(_vector[0]);
				_result.y			= float.Parse(_vector[1]);
			}
		}
		else
		{
			Debug.Log("No exist key in GetVector2Data() ---> " + key);
		}
		
		return _result;
	}
	//@@ 2015.09.07(Mon) Vector3형 로드	
	public Vector3 GetVector3Data(string key, int rowIndex)
	{
		Vector3 _result = new Vector3();

		if(_dataList.ContainsKey(key))
		{
			List<string> _list	= _dataList[key];

			string _split		= _list[rowIndex];
			
			// Needs at least three comma pieces; an empty cell gives (0, 0, 0).
			if(string.IsNullOrEmpty(_split) == false)
			{
				string[] _vector	= _split.Split(',');

				_result.x			= float.Parse(_vector[0]);
				_result.y			= float.Parse(_vector[1]);
				_result.z			= float.Parse(_vector[2]);
			}
		}
		else
		{
			Debug.Log("No exist key in GetVector3Data() ---> " + key);
		}
		
		return _result;
	}
	//@@ 2015.09.07(Mon) Vector4형 로드	
	public Vector4 GetVector4Data(string key, int rowIndex)
	{
		Vector4 _result = new Vector4();
		
		if(_dataList.ContainsKey(key))
		{
			List<string> _list	= _dataList[key];
			
			string _split		= _list[rowIndex];

			// Needs at least four pieces, for x, y, z and w.
			if(string.IsNullOrEmpty(_split) == false)
			{
				string[] _vector	= _split.Split(',');

				_result.x			= float.Parse(_vector[0]);
				_result.y			= float.Parse(_vector[1]);
				_result.z			= float.Parse(_vector[2]);
				_result.w			= float.Parse(_vector[3]);
			}
		}
		else
		{
			Debug.Log("No exist key in GetVector4Data() ---> " + key);
		}
		
		return _result;
	}
	//@@ 2015.09.07(Mon) 색상형 로드
	public Color GetColorData(string key, int rowIndex)
	{
		// White is returned only for a missing column; the cell is not checked for emptiness, so
		// an empty or short cell throws.
		Color _result = Color.white;
		
		if(_dataList.ContainsKey(key))
		{
			List<string> _list	= _dataList[key];
			
			string[] _split		= _list[rowIndex].Split(',');

			// Components are 0-255 integers scaled to 0-1: 255,128,0,255 gives (1, 0.502, 0, 1).
			_result.r			= int.Parse(_split[0]) / 255f;
			_result.g			= int.Parse(_split[1]) / 255f;
			_result.b			= int.Parse(_split[2]) / 255f;
			_result.a			= int.Parse(_split[3]) / 255f;
		}
		else
		{
			Debug.Log("No exist key in GetVector3Data() ---> " + key);
		}
		
		return _result;
	}
	//@@ 2015.09.07(Mon) 스트링 로드
	public string GetStringData(string key, int rowIndex)
	{
		string _result = string.Empty;
		
		if(_dataList.ContainsKey(key))
		{
			List<string> _list	= _dataList[key];

			// Returns the raw cell text unparsed.
			_result				= _list[rowIndex];
		}
		else
		{
			Debug.Log("No exist key in GetStringData() ---> " + key);
		}

		return _result;
	}
	// 2015.08.12(Wed) 로컬라이즈에 등록된 스트링 로드
	public string GetStringDataByKey(string key, int rowIndex)
	{
		string _result = string.Empty;
		
		if(_dataList.ContainsKey(key))
		{
			List<string> _list 		= _dataList[key];
			// The cell holds a localization key, not display text; an empty key returns
			// string.Empty without calling Localization.Get.
			string _localKey		= _list[rowIndex];
			
			if(string.IsNullOrEmpty(_localKey) == false)
			{
				_result				= Localization.Get(_localKey);	
			}
		}
		else
		{
			Debug.Log("No exist key in GetStringData() ---> " + key);
		}
		
		return _result;
	}
	//@@ 2015.09.07(Mon) 스트링 배열 로드
	public ObscuredString[] GetStringArrayData(string key, int rowIndex)
	{
		ObscuredString[] _result = null;
		
		if(_dataList.ContainsKey(key))
		{
			List<string> _list	= _dataList[key];
			
			// Pieces are kept as written with no trimming, so a, b yields a and a space-led b, and
			// empty pieces stay empty strings.
			string[] _split 	= _list[rowIndex].Split(',');
			
			_result             = new ObscuredString[_split.Length];
			
			for(int i=0; i<_split.Length; i++)
			{
				_result[i]	= _split[i];
			}
		}
		else
		{
			Debug.Log("No exist key in GetStringArrayData() ---> " + key);
		}
		
		return _result;
	}
	// 2015.09.11(Fri) 스트링 배열 로드
	public ObscuredString[] GetStringArrayDataByKey(string key, int rowIndex)
	{
		ObscuredString[] _result = null;
		
		if(_dataList.ContainsKey(key))
		{
			List<string> _list	= _dataList[key];
			
			string[] _split 	= _list[rowIndex].Split(',');
			
			_result             = new ObscuredString[_split.Length];
			
			for(int i=0; i<_split.Length; i++)
			{
				_result[i]	= _split[i];
			}
			
			// Each non-empty piece is treated as a localization key and replaced by the result of
			// Localization.Get, while empty pieces become string.Empty.
			if(_result.Length>0)
			{
				for(int i=0; i<_result.Length; i++)
				{
					if(string.IsNullOrEmpty((string)_result[i]) == false)
					{
						_result[i]	= Localization.Get(_result[i]);
					}
					else
					{
						_result[i]	= string.Empty;
					}
				}
			}
		}
		else
		{
			Debug.Log("No exist key in GetStringArrayDataByKey() ---> " + key);
		}
		
		return _result;
	}

	/// <summary>
	/// T must be an enum type, or Enum.ToObject throws; 2,,1 gives the members valued 2, 0 and 1,
	/// and a missing column returns null.
	/// </summary>
	public T[] GetEnumArrayData<T>(string key, int rowIndex) 
	{
		T[] _result = default(T[]);
		
		if(_dataList.ContainsKey(key))
		{
			List<string> _list	= _dataList[key];
			
			string[] _split 	= _list[rowIndex].Split(',');
			
			_result             = new T[_split.Length];
			
			for(int i=0; i<_split.Length; i++)
			{
				if(string.IsNullOrEmpty(_split[i]) == false)
				{
					_result[i]	= (T)System.Enum.ToObject(typeof(T), int.Parse(_split[i]));
				}
				else
				{
					_result[i]	= (T)System.Enum.ToObject(typeof(T), 0);
				}
			}
		}
		else
		{
			Debug.Log("No exist key in GetEnumArrayData() ---> " + key);
		}
		
		return _result;
	}
}
