/*
 * Gives each component type T one shared instance. The first instance to Awake is stored, made
 * persistent through TheScenes, and runs SingletonAwake, while later copies destroy their
 * GameObject. Reading single first calls Init, which asks TheScenes to ensure persistent objects
 * exist while no instance is stored.
 */
using UnityEngine;


public partial class Singleton<T> : MonoBehaviour
	where T : Singleton<T>
{
	private static readonly string Name = typeof(T).ToString();

	private static T m_instance = null;
	protected sealed class CtorArgType { }
	/// <summary>
	/// Always null; it only serves as a token for calling the protected constructor.
	/// </summary>
	protected static readonly CtorArgType CtorArg = null;
	
	protected Singleton(CtorArgType _arg)
	{
	}
	
	public static void Init(string _name)
	{
		if (m_instance == null)
		{
			TheScenes.EnsurePersistentExistence();
		}
	}
	
	public static void Init()
	{
		Init(Name);
	}
	
	public static bool IsInit
	{
		get
		{
			return m_instance != null;
		}
	}
	
	protected static T single 
	{ 
		get 
		{
			Init();
			return m_instance;
		}
	}
	
	protected static GameObject goSingle
	{
		get
		{
			return single.gameObject;
		}
	}
	
	protected virtual void SingletonAwake() {}
	
	void Awake()
	{
		if (m_instance == null)
			SetInstance(this as T);

		// A duplicate's whole GameObject is destroyed, not just this component.
		if (this == m_instance)
			SingletonAwake();
		else
			GameObject.Destroy(gameObject);
	}
	
	private static void SetInstance( T _instance)
	{
		m_instance = _instance;
		TheScenes.MakePersistent(m_instance.gameObject);
	}
}
