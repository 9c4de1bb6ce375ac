using UnityEngine;
using System.Collections.Generic;

public class GoogleDocsLocalization : MonoBehaviour {

	static GoogleDocsLocalization instance = null;
	public static GoogleDocsLocalization Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType<GoogleDocsLocalization>();
				instance.UpdateData();
			}
			
			return instance;
		}
	}

	public List<string> languages = new List<string>();
	public Dictionary<string, string> values = new Dictionary<string, string>();
	int currentLanguage = 0;
	public bool IsKorean {
		get {
			return currentLanguage == 1;
		}
	}

	void Start () {

	}

	public void UpdateData() 
	{
		currentLanguage = languages.IndexOf(Application.systemLanguage.ToString());
		if(currentLanguage == -1)
		{
			currentLanguage = 1;
		}
	}
	
	public string Get(string key)
	{
		if(!values.ContainsKey(key))
		{
			return key;
		}
		return values[key];
	}

	public string Format(string key, object param)
	{
		return string.Format(Get(key), param);
	}

	public string Format(string key, object param1, object param2)
	{
		return string.Format(Get(key), param1, param2);
	}

	void Refresh()
	{
		UpdateData();
	}

	public void Quit()
	{
		Application.Quit();
	}
}
