/*
 * Maps each event type name to one prototype instance and turns a name into a fresh event of that
 * kind. The constructor registers thirty-two prototypes in turn, and Register keys each one by its
 * GetTypeName string. Create looks that string up and asks the prototype for a new object through
 * New. Prototypes stay inside the dictionary, and callers only get the objects New returns.
 */
using System.Collections.Generic;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Makes timeline events by type name (the XML element name), from one prototype of each kind.
    /// </summary>
    public class TEventFactory : Struct.Singleton<TEventFactory>
    {
        //prototypes by GetTypeName
        private Dictionary<string, ITEvent> _dictProtos = new Dictionary<string, ITEvent>();

        public TEventFactory()
        {
            Register( new TEventNote() );
            Register( new TEventPlayAnim() );
            Register( new TEventObjectSendMessage() );
            Register( new TEventSHideChar() );
            Register( new TEventSCharCameraLookAt() );
            Register( new TEventSCharLineEffect0() );
            Register( new TEventSCharLineEffectDTime() );
            Register( new TEventSCharPlayAnim() );
            Register( new TEventMoveCamera() );
            Register( new TEventSCameraAlign() );
            Register( new TEventSCharSpaceCameraLookAt() );
            Register( new TEventTimeScale() );
            Register( new TEventSPlayAnim() );
            Register( new TEventSPlayEffect() );
            Register( new TEventSPlayEffectDTime() );
            Register( new TEventSCharPlayEffect() );
            Register( new TEventSceneObjSendMessage() );
            Register( new TEventSCharCameraRotateY() );
            Register( new TEventSPlaySound() );
            Register( new TEventSPlayDSound() );
            Register( new TEventStartCoolPose() );
            Register( new TEventCloseCoolPose() );
            Register( new TEventCoolPoseEnlarge() );
            Register( new TEventCoolPoseBorder() );
            Register( new TEventCPAddChar() );
            Register( new TEventCPRemoveChar() );
            Register( new TEventCPCameraLookAt() );
            Register( new TEventPlayEffect() );
            Register( new TEventChangeCamera() );
            Register( new TEventCCameraAlign() );
            Register( new TEventPlaySound() );
            Register( new TEventCharEffectLayerInherit() );
        }

        private void Register( ITEvent proto )
        {
            // Indexer assignment means a second kind with the same type name silently replaces the
            // first instead of throwing, as Add would.
            _dictProtos[proto.GetTypeName()] = proto;
        }

        //a new event of that type, or null for an unknown name
        public ITEvent Create( string name )
        {
            ITEvent proto;
            // Lookup is exact and case-sensitive: "timescale" gives a new TEventTimeScale, while
            // "TimeScale" gives null. A null name makes Dictionary throw ArgumentNullException.
            if ( _dictProtos.TryGetValue( name, out proto ) )
            {
                return proto.New();
            }
            return null;
        }
    }
}
