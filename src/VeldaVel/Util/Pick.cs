/*
 * Physics raycast helpers. GetHeight casts straight down from y = 1000 at the given x and z to
 * find the ground height. RayCast follows the segment between two points and returns the first
 * point that blocks it.
 */
using UnityEngine;


namespace VeldaVel.Util
{
	/// PickTool
	public class Pick
	{
		
		public Pick()
		{
		}

		/// 取地面高度
		public static float GetHeight( float x, float z )
		{
			Vector3 vSrc = new Vector3( x, 1000, z );
			Vector3 vDst = new Vector3( 0, -1, 0 );
			
			Ray ray = new Ray( vSrc, vDst );
						
			RaycastHit rayHit;
			if ( Physics.Raycast( ray, out rayHit, 10000 ) )
			{
				Transform tran = rayHit.transform;
				if ( tran == null )
				{
					return 0;
				}
				// Raised by 0.01 so that something placed at this height sits just above the
				// surface: a ground hit at y 3.2 returns 3.21, and a miss returns 0.
				return rayHit.point.y + 0.01f;
			}
			
			return 0;
				
		}

		public static Vector3 RayCast( Vector3 vSrc, Vector3 vDst )
		{
			Vector3 pDir = vDst - vSrc;
			
			float dist = pDir.magnitude;
			// A zero-length segment has no direction to normalise, so the start point is returned.
			if ( dist == 0 )
			{
				return vSrc;
			}
			
			pDir = pDir / dist;
			
			Ray ray = new Ray( vSrc, pDir );
			
			RaycastHit rayHit;
			if ( Physics.Raycast( ray, out rayHit, dist ) )
			{
				Transform tran = rayHit.transform;
				if ( tran == null)
				{
					return vSrc;
				}
				return rayHit.point;
			}
			// The far end is returned when nothing blocks the segment.
			return vDst;
		}
	}
}
