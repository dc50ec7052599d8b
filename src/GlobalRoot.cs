/*
 * Lazily creates three named GameObjects that persist across scene loads, for use as shared
 * parents: a general root, a cache root and a sound root. Each getter builds its object on first
 * use, names it, marks it DontDestroyOnLoad and then returns that same instance. Unity's null test
 * is also true for a destroyed object, so a destroyed root is rebuilt on the next access.
 */
using UnityEngine;
using VeldaVel.Base;

public class GlobalRoot
{
    protected static GameObject _globalRoot;
    protected static GameObject _globalCacheRoot;
    protected static GameObject _globalSoundRoot;

    public GlobalRoot()
    {
    }
    
    public static GameObject globalRoot
    {
        get
        {
            if ( _globalRoot == null )
            {
                _globalRoot = new GameObject();
                _globalRoot.name = "GlobalRoot";
                GameObject.DontDestroyOnLoad( _globalRoot );
            }
            
            return _globalRoot;
        }
    }

	public static GameObject globalCacheRoot
	{
		get
		{
			if ( _globalCacheRoot == null )
			{
				_globalCacheRoot = new GameObject();
				_globalCacheRoot.name = "globalCacheRoot";
				GameObject.DontDestroyOnLoad( _globalCacheRoot );
			}
			
			return _globalCacheRoot;
		}
	}

	public static GameObject globalSoundRoot
	{
		get
		{
			if ( _globalSoundRoot == null )
			{
				_globalSoundRoot = new GameObject();
				_globalSoundRoot.name = "GlobalSoundRoot";
				GameObject.DontDestroyOnLoad( _globalSoundRoot );
			}
			
			return _globalSoundRoot;
		}
	}
}
