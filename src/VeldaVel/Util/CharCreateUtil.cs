/*
 * Spawns game characters from prefabs loaded from Resources. The prefab and prefabBullet getters
 * load and cache the prefab's transform on first access, and try again on later calls if the load
 * failed. CreateChar instantiates a prefab at the given position, runs the GameChar's Init and
 * then applies GameCharCustom's core-control setup for the requested type.
 */
using UnityEngine;
using VeldaVel.Res;
using VeldaVel.Base;
using VeldaVel.Util;
using VeldaVel.Struct;

namespace VeldaVel.Util
{
	public class CharCreateUtil
	{
		Transform s_tranPrefab;
		private static Transform s_prefab;
		private static Transform s_prefabBullet;

		public CharCreateUtil()
		{

		}

		public static Transform prefab
		{
			get
			{
				if ( s_prefab == null )
				{
					GameObject obj = Resources.Load( "Prefabs/Char/Char" ) as GameObject;
					if ( obj != null )
					{
						s_prefab = obj.transform;
					}
				}
				return s_prefab;
			}
		}

		public static Transform prefabBullet
		{
			get
			{
				if ( s_prefabBullet == null )
				{
					GameObject obj = Resources.Load( "Prefabs/Char/Bullet" ) as GameObject;
					if ( obj != null )
					{
						s_prefabBullet = obj.transform;
					}
				}
				return s_prefabBullet;
			}
		}

		public static Transform CreateChar( Vector3 vPositon, GameCharCustom.enumCharCustomType t )
		{
			return CreateChar( prefab.gameObject, vPositon, t );
		}
		
		public static Transform CreateBullet( Vector3 vPositon )
		{
			return null;
		}

		public static Transform CreateChar( GameObject pb, Vector3 vPositon, GameCharCustom.enumCharCustomType t )
		{
			// A null prefab, as when the Resources load failed, gives null instead of an instance.
			if ( null == pb )
			{
				return null;
			}

			GameObject go = ( GameObject )GameObject.Instantiate( pb, vPositon, new Quaternion() );
			if ( null == go )
			{
				return null;
			}

			// The prefab must carry a GameChar component; Init runs before the type-specific setup
			// so that setup works on an initialised character.
			GameChar c = go.GetComponent<GameChar>() ;
			c.Init();
			GameCharCustom.GameChar_InitCoreControl( t, c );

			return go.transform;
		}
	}
}
