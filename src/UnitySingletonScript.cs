using UnityEngine;

/// <summary>
/// Any script that inherits from this will be a singleton.
/// </summary>
public class UnitySingletonScript : MonoBehaviour 
{
	/// <summary>
	/// This holds only the base type, so every subclass shares one slot and only the first one to
	/// wake survives.
	/// </summary>
	private static UnitySingletonScript mInstance = null;
	
	public static UnitySingletonScript Instance 
	{ 
		get 
		{ 
			return mInstance; 
		} 
	}
	
	void Awake() 
	{
		if (mInstance != null && mInstance != this) 
		{
			// A later copy destroys its whole GameObject, including any other components on it.
			Destroy(this.gameObject);
			return;
		} 
		else 
		{
			mInstance = this;
		}
		
		DontDestroyOnLoad(this.gameObject);
	}
}
