using UnityEngine;

/// <summary>
/// Instance gives the live T; when there is none, a new object carrying T is made and kept across
/// scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
				{
					GameObject singleton = new GameObject(typeof(T).Name);
					_instance = singleton.AddComponent<T>();
					DontDestroyOnLoad(singleton);
				}
			}
			return _instance;
		}
	}
}
