/*
 * Turns a transform toward a target a little each frame: it slerps by 5 times the frame delta,
 * then keeps only the yaw so the owner stays upright.
 */
using UnityEngine;

namespace VeldaVel.Util
{
    /// 转身
    public class Turn
    {
        const float const_fRotSpeed = 5.0f;

        public Turn()
        {
        }

        public static void TurnUpdate( GameChar owner, Vector3 vTargetPos )
        {
			TurnUpdate( owner.transform, vTargetPos );
        }

		public static void TurnUpdate( Transform owner, Vector3 vTargetPos )
		{
			Vector3 vMyPos = owner.position;
			
			Vector3 vDir = vTargetPos - vMyPos;
			
			// A target at the owner's own position gives no direction to look along, so the
			// rotation is left as it is.
			if ( vDir.sqrMagnitude == 0 )
			{
				return;
			}
			
			owner.rotation = Quaternion.Slerp( owner.rotation, Quaternion.LookRotation( vDir ), const_fRotSpeed * Time.deltaTime );
			owner.eulerAngles = new Vector3( 0, owner.eulerAngles.y, 0 );
		}

        public static float Atan( float x, float z )
        {
            return Mathf.Atan2( z, x );
        }
    }
}
