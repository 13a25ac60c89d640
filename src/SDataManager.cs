/*
 * Keeps one persistent SDataManager that holds the player's save data and stores it as encrypted
 * text files under the temporary cache folder. Awake claims the singleton and hands Load to
 * MasterDataManager as a callback. Load reads or creates the player, sets IsGameStart and fires
 * onInitialze, while Save and SaveFile write the player back through ObscuredString encryption.
 */
using UnityEngine;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;

public class SDataManager : MonoBehaviour
{
	static	SDataManager	_instance	= null;
	public	static	System.Action			onInitialze;

	string			_rootPath;

	SDataPlayer		_player		= null;

	public  static  SDataPlayer Player
    {
        get { return Instance._player; }
        set { Instance._player = value; }
	}

    public	static ObscuredBool    IsGameStart	= false;

	public	static	SDataManager	Instance
	{
		get
		{
			if (_instance == null)
			{
				// Falls back to creating a new persistent GameObject, so reading Instance or
				// Player never returns null and may build the manager on demand.
				_instance	= FindObjectOfType( typeof(SDataManager) ) as SDataManager;

				if (_instance == null)
				{
					GameObject	go = new GameObject( "SDataManager" );
					DontDestroyOnLoad( go );

					_instance = go.AddComponent< SDataManager >();				
				}
			}

			return _instance;
		}
	}
	
	// Use this for initialization
	void Awake()
	{
		// A second copy, for example from reloading a scene that contains one, destroys itself
		// before touching the path or the master data.
		if (_instance == null || _instance == this)
		{
			_instance   = this;
			DontDestroyOnLoad( gameObject );
		}
        else
        {
			Destroy( gameObject );
			return;
        }

		_rootPath	= CustomString.Format( "{0}/Data/", new object[] { Application.temporaryCachePath } );

		DLog.Log("SDataManager Awake");

		MasterDataManager.Instance._parent = this;
		MasterDataManager.Instance.Load(Load);
        // Reset so the Load callback takes its full path and reads the files.
        IsGameStart = false;

		DLog.Log("MasterData Manager Data Load Start");
	}

    // 세이브 데이터 파일에 읽어들인 데이터 써주는 함수
	public	void		Save()
	{
		if ( System.IO.Directory.Exists( _rootPath ) == false )	System.IO.Directory.CreateDirectory( _rootPath );

		if (_player != null)
		{
			SaveFile("Player",   _player.MakeJson());
		}
	}

	// 파일 하나씩 쓰는 함수
	public	void		SaveFile(string fileName, string data)
	{
		DLog.Log("Save Data({0}) : {1}", fileName, data);

		string		fullPath = CustomString.Format( "{0}{1}", new object[] { _rootPath, fileName } );
		StreamWriter	sw	= new StreamWriter( fullPath );
		ObscuredString sbuf = data;
		sw.Write( sbuf.GetEncrypted() );
		sw.Flush();
		sw.Close();
	}

	// 세이브 정보 초기화 (로컬 데이터용)
	public	void		Load()
	{
		// After the first load a repeat call only refires onInitialze and keeps the player already
		// in memory.
		if(IsGameStart == true)
        {
			if (null != onInitialze)
			{
				onInitialze();							// 서버의 초기화 발동시키기
			}
			return;
		}

		if ( System.IO.Directory.Exists( _rootPath ) == false )	System.IO.Directory.CreateDirectory( _rootPath );

		string	data = string.Empty;

		data = LoadFile("Player");
		if (string.IsNullOrEmpty(data) == true)
			_player   = new SDataPlayer();
		else
			_player   = SDataCharacter.Load< SDataPlayer >(data);

		DLog.Log("MasterData Manager Data Load End");
        IsGameStart     = true;

		if ( null != onInitialze )	
		{
			onInitialze();							// 서버의 초기화 발동시키기
		}

		DLog.Log( "Game is Initialized Complete" );
	}

    // 파일 하나를 읽어 복호화한 문자열을 돌려주는 함수
    public	string		LoadFile(string fileName)
	{		
		DLog.Log("Load Data : {0}", fileName);

		string		fullPath = CustomString.Format( "{0}{1}", new object[] { _rootPath, fileName } );
		// A missing file yields an empty string, which Load treats as a new player.
		if ( File.Exists( fullPath ) == false )			return string.Empty;

		StreamReader	sr	    = new StreamReader( fullPath );
		string			buffer	= sr.ReadToEnd();
		sr.Close();

        ObscuredString  sbuf    = ObscuredString.EncryptDecrypt(buffer);
        buffer                  = sbuf.ToString();
		
		return buffer;
	}
}
