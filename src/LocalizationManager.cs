using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Gives the text of a key, read from the key/text file Resources/LocalizedText.
/// </summary>
public class LocalizationManager
{
	private static LocalizationManager _instance;

	public static LocalizationManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LocalizationManager();
			}
			return _instance;
		}
	}

	private Dictionary<string, string> _localizedText;

	private LocalizationManager()
	{
		TextAsset file = Resources.Load<TextAsset>("LocalizedText");
		_localizedText = JsonConvert.DeserializeObject<Dictionary<string, string>>(file.text);
	}

	/// <summary>
	/// A key the file does not hold is given back as it is.
	/// </summary>
	public string GetLocalizedValue(string key)
	{
		string value;
		if (_localizedText.TryGetValue(key, out value))
		{
			return value;
		}
		return key;
	}
}
