/*
 * Single persistent holder of the active language. The first instance to wake keeps itself across
 * scenes and loads the system language. SelectLanguage loads the text asset for a language through
 * BundleLoader into Localization, or falls back to TempLocalizeFile.
 */
using UnityEngine;

//언어 데이터에 접근하기 위한 싱글톤 클래스(LocalizationSetting.Instance.Current...)
//언어 Prefab의 Name이 언어명과 일치해야함
public class LocalizationSetting : MonoBehaviour {
	#region instance
	private static LocalizationSetting _instance = null;
	public static LocalizationSetting Instance
	{
		get
		{
			// Finds an existing instance or creates one, so Instance is never null.
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(LocalizationSetting)) as LocalizationSetting;
				if (_instance == null) {
					GameObject go = new GameObject("LocalizationSetting");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<LocalizationSetting>();
				}		
			}
			return _instance;
		}

	}

	void Awake()
	{
		// The first instance wins; any later one destroys its own object and skips initialization.
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
			return;
		}

		// Uses the enum name of the system language as the language key.
		OnInitialize(Application.systemLanguage.ToString());
	}
	#endregion

	public TextAsset TempLocalizeFile;

	public string Current;

	public void OnInitialize(string language)
	{
		SelectLanguage(language);
	}

	public void SelectLanguage(SystemLanguage language)
	{
		SelectLanguage(language.ToString());
	}

	public void SelectLanguage(string language)
	{
		// Current changes even when loading fails, and also for an empty name, where nothing is
		// loaded.
		Current = language;

		if(!string.IsNullOrEmpty(language))
		{
            // BundleLoader tries Resources first, then the bundle cache.
            TextAsset source = BundleLoader.Load<TextAsset>("Localize/" + language);
			if(source != null)
			{    
				TextAsset text = Instantiate(source); //instantiate 하면 (Clone)이 붙기 때문에 이름에서 떼어준다.
				text.name = text.name.Replace("(Clone)",string.Empty);
				
				Localization.language = language;
				Localization.Load(text);
			}
            else
            {
                // On fallback, Localization.language is left unchanged.
                Localization.Load(TempLocalizeFile);
            }
		}
	}
	
	
	
}
