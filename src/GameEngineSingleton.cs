using UnityEngine;

/// <summary>
/// One instance of T for the whole game, kept across level loads: the scene's own if there is one,
/// else made from the prefab named by [Prefab] (the class name when the name is empty), or a new
/// object of that name when no such prefab loads, else a new object named after T.
/// </summary>
public class GameEngineSingleton<T> : MonoBehaviour where T : MonoBehaviour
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
					string name = typeof(T).Name;
					object[] attributes = typeof(T).GetCustomAttributes(typeof(PrefabAttribute), true);
					GameObject prefab = null;
					if (attributes.Length > 0)
					{
						if (!string.IsNullOrEmpty(((PrefabAttribute)attributes[0]).Name))
						{
							name = ((PrefabAttribute)attributes[0]).Name;
						}
						prefab = Resources.Load(name) as GameObject;
					}
					GameObject gameObject = prefab != null ? Instantiate(prefab) : new GameObject(name);
					gameObject.name = name;
					_instance = gameObject.GetComponent<T>();
					if (_instance == null)
					{
						_instance = gameObject.AddComponent<T>();
					}
				}
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
}
