using UnityEngine;

/// <summary>
/// One live component of type T. Instance() takes the object the scene holds, found by the class
/// name ("GameManager" for GameManager), or makes a new GameObject of that name. Init runs once,
/// on the first Instance() call or at Start, whichever comes first, so a scene object's serialized
/// fields are set by then; DeInit runs on destroy.
/// </summary>
public class SingletonGameObject<T> : MonoBehaviour where T : SingletonGameObject<T>
{
	private static T sm_instance;

	// Subclasses clear it in their static constructor to die with their scene.
	protected static bool sm_dontDestoyOnLoad = true;

	private bool m_inited;

	public static T Instance()
	{
		if (sm_instance == null)
		{
			GameObject go = GameObject.Find(typeof(T).Name);
			T component = go != null ? go.GetComponent<T>() : null;
			if (component == null)
			{
				component = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			// A new component's Awake may have claimed it already.
			if (sm_instance == null)
			{
				component.Claim();
			}
		}
		sm_instance.InitOnce();
		return sm_instance;
	}

	public static T TryInstance()
	{
		return sm_instance;
	}

	public static bool IsAlive()
	{
		return sm_instance != null;
	}

	protected virtual void Init() { }

	protected virtual void DeInit() { }

	protected void Awake()
	{
		if (sm_instance == null)
		{
			Claim();
		}
	}

	protected void Start()
	{
		if (sm_instance == this)
		{
			InitOnce();
		}
	}

	protected void OnDestroy()
	{
		if (sm_instance != this)
		{
			return;
		}
		if (m_inited)
		{
			DeInit();
		}
		sm_instance = null;
	}

	private void Claim()
	{
		sm_instance = (T)this;
		// An instance exists, so T's static constructor has already set the flag.
		if (sm_dontDestoyOnLoad)
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	private void InitOnce()
	{
		if (!m_inited)
		{
			// Set first: Init may reach Instance() again.
			m_inited = true;
			Init();
		}
	}
}
