/*
 * Names the Unity layer indices used by the game; each value is a layer number that must stay
 * within 0–31.
 */
using VeldaVel.Log;

namespace VeldaVel
{
    namespace Define
    {
#region Layer_Define

        public enum enumLayerDefine
        {
            Layer_Default           = 0,                    
            /// <summary>
            /// Values jump from 0 to 8; 1–7 and 13 have no name here.
            /// </summary>
            Layer_NGUI              = 8,
            Layer_UIParticle        = 9,
            Layer_CoolPose          = 10,                   
            Layer_Player            = 11,                  
            Layer_Hide              = 12,       
            Layer_CoolPoseScene     = 14,
            Layer_ScrollViewNew     = 15,
            Layer_mainHighlight     = 16,
            Layer_talkDark          = 17,
        }
        #endregion
    }
}
