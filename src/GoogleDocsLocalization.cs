/*
 * Loads a tab-separated text resource into a key-to-text dictionary for one language, chosen by
 * the device's system language. The first row lists the languages, and each later row holds a key
 * followed by one text per language. Instance finds the component in the scene and loads the data
 * on first access, and Get and Format look up texts from it.
 */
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
		// A first row of language names, then rows of a key and one text per language.
		string[] rows = Resources.Load<TextAsset>(AppData.DOCS_LOCALIZATION).text.Trim().Split('\n');
		languages = new List<string>(rows[0].Trim().Split('\t'));
		// Matches the enum name of the system language, such as "Korean", against the header
		// cells; a language with no column falls back to column 1, the same index IsKorean tests
		// for.
		currentLanguage = languages.IndexOf(Application.systemLanguage.ToString());
		if(currentLanguage == -1)
		{
			currentLanguage = 1;
		}

		values.Clear();
		for (int i = 1; i < rows.Length; i++)
		{
			string[] cells = rows[i].Trim().Split('\t');
			// If a key appears twice, the later row overwrites the earlier one.
			values[cells[0]] = cells[currentLanguage];
		}
	}
	
	public string Get(string key)
	{
		// An unknown key is returned as is, so the key text itself shows up on screen instead of
		// an exception being thrown.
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
