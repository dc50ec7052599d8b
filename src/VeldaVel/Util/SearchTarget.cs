/*
 * Finds characters to target. SearchTargets collects each object tagged "GameChar" that has a
 * GameChar component and lies within a flat radius. SearchEnemyNearest keeps the living enemies of
 * the owner from that set and picks the closest. RayCast maps every ray hit to the GameChar on the
 * hit object or its nearest ancestor. FindProperTarget then returns the nearest of these that
 * passes an optional IsProper filter, such as IsProper_Enemy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VeldaVel.Util
{
	public class SearchTarget
	{
		public delegate bool IsProperDelegate( params object[] args );

		public SearchTarget()
		{
		}

		public static GameChar[] SearchTargets( Vector3 vCenter, float fRadius )
		{
			GameObject[] gos = GameObject.FindGameObjectsWithTag( "GameChar" );

			List<GameChar> chars = new List<GameChar>();
			for ( int i = 0; i < gos.Length; ++i )
			{
			    GameObject go = gos[i];

				GameChar c = go.GetComponent<GameChar>();
				if ( c == null )
				{
					continue;
				}

			    Vector3 vPos = go.transform.position - vCenter;
			    // Height is ignored: a character 3 up and 4 across is 4 away, so it passes a
			    // radius of 4.
			    vPos.y = 0;
				if (vPos.magnitude > fRadius)
				{
				    continue;
				}

				chars.Add( c );
			}

			return chars.ToArray();
		}

		/** 查找最近的敌人 */
		public static GameChar SearchEnemyNearest(GameChar owner, float fRadius)
		{
			GameChar[] chars = SearchTargets(owner.transform.position, fRadius);

			GameChar pTarget = null;
			float fMinDist = 0;

			for ( int i = 0; i < chars.Length; ++i )
			{
				// 排除自己
				if ( chars[i] == owner )
				{
					continue;
				}

                if (!owner.GetFightCtrl().IsEnemy(chars[i].GetFightCtrl()))
				{
					continue;
				}

			    if ( chars[i].GetFightCtrl().IsDead() )
				{
					continue;
                }

				if ( pTarget == null )
				{
					pTarget = chars[i];
					Vector3 vDiff = pTarget.transform.position - owner.transform.position;
				    // This distance uses full 3D positions, unlike the flat radius test in
				    // SearchTargets.
				    fMinDist = vDiff.magnitude;
				}
				else
				{
					float fDist = ( chars[i].transform.position - owner.transform.position ).magnitude;
				    if ( fDist < fMinDist )
				    {
				        pTarget = chars[i];
				        fMinDist = fDist;
				    }
				}
			}

			return pTarget;
		}

		public static GameChar RayCast( Ray ray, float fDist, IsProperDelegate IsProper, params object[] args )
		{
			RaycastHit[] hits = Physics.RaycastAll( ray, fDist );
			if ( hits.Length == 0 )
			{
				return null;
			}

			// chars lines up with hits by index; a hit with no GameChar leaves a null slot, so
			// hits[i].distance still belongs to chars[i].
			GameChar[] chars = new GameChar[hits.Length];
			for ( int i = 0; i < hits.Length; ++i )
			{
				Transform tran = hits[i].transform;
				GameChar c = null;
				while ( tran != null )
				{
					c = tran.GetComponent<GameChar>();
					if ( c != null )
					{
						break;
					}

					tran = tran.parent;
				}

				if ( c != null )
				{
					chars[i] = c;
				}
			}

			return FindProperTarget( hits, chars, IsProper, args );
		}

		static GameChar FindProperTarget( RaycastHit[] hits, GameChar[] chars, IsProperDelegate IsProper, params object[] args )
		{
		    GameChar c = null;

		    float fMinDist = 0;
			for ( int i = 0; i < chars.Length; ++i )
			{
				if ( chars[i] == null )
				{
					continue;
				}

				// IsProper receives two arguments, so inside the delegate args[0] is the candidate
				// and args[1] is the caller's own array.
				if ( IsProper != null && !IsProper( chars[i], args ) )
				{
					continue;
				}

				if ( c == null )
				{
					c = chars[i];
				    fMinDist = hits[i].distance;
				}
				else
				{
				    // RaycastAll returns hits in no guaranteed order, so the nearest is chosen by
				    // distance.
				    if ( hits[i].distance < fMinDist )
				    {
				        c = chars[i];
				        fMinDist = hits[i].distance;
				    }
				}
			}

			return c;
		}

		public static UnityEngine.Object GetArgs( int iIndex, object[] args )
		{
			if ( args == null )
			{
				return null;
			}

			if ( iIndex >= args.Length )
			{
				return null;
			}

			return args[iIndex] as UnityEngine.Object;
		}

		/// 是否是敌人
		/*
		 *  如果args[1] = (GameChar)param_0, 则判断是否是敌人,否则返回false
		 */
		public static bool IsProper_Enemy( params object[] args )
		{
			if ( args.Length < 2 )
			{
				return false;
			}

			GameChar c = args[0] as GameChar;

			object[] ps = (object[])args[1];
			// Reads the first element of the caller's array as the character to compare with; a
			// missing entry or a non-GameChar entry leads to false.
			GameChar b = GetArgs( 0, args[1] as object[] ) as GameChar;
			if ( c == null || b == null )
			{
				return false;
			}

		    return c.GetFightCtrl().IsEnemy(b.GetFightCtrl());
		}
	}
}
