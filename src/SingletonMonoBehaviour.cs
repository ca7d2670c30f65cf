/*
 * Base class for components that keep one instance per type T; when none exists, Instance creates
 * one on a new "~TypeName" GameObject.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : Component
{
	static private bool _isDestroyed = false;
	static private T _instance;

	static public T Instance
	{
		get
		{
			if (_instance == null && !_isDestroyed)
			{
				var go = new GameObject("~" + typeof(T).Name);
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}

	static public bool HasInstance
	{
		get { return _instance != null; }
	}

	void Awake()
	{
		// A second copy removes only its own component, not its GameObject, and skips OnAwake.
		if (_instance != null && _instance != this as T)
		{
			Destroy(this);
			return;
		}

		_instance = this as T;

		DontDestroyOnLoad(gameObject);
		this.OnAwake();
	}

	protected void OnDestroy()
	{
		_isDestroyed = true;
		this.OnReleaseResource();
	}

	protected virtual void OnAwake()
	{}

	protected virtual void OnReleaseResource()
	{}
}
