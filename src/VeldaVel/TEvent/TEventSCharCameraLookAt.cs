/*
 * Holds the settings of a camera look-at-bone event and writes them to, or reads them from, one
 * XML element named by its type name.
 */
using System.Xml;
using UnityEngine;

namespace VeldaVel.TEvent
{
    //摄像机看某点
    [Tooltip("摄像机看某点,定帧")]
    [TEventCategory("Camera")]
    public class TEventSCharCameraLookAt : ITEvent
    {
        public Vector3       vEuler = Vector3.zero;
        public string        camera = string.Empty;
        public string        gamechar = string.Empty;
        public string        boneLookedAt = string.Empty;
        public float         fDist = 6;
        public Vector3       vOffset = Vector3.zero;


        public TEventSCharCameraLookAt()
        {

        }

        public string GetTypeName()
        {
            return "scharcameralookat";
        }

        /// <summary>
        /// Creates a fresh instance of the runtime type through its parameterless constructor, so
        /// the result has the field initial values, not this instance's values.
        /// </summary>
        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );

            xele.SetAttribute( "camera", camera );
            // Attribute names differ from field names: gamechar is written as "target" and
            // boneLookedAt as "lookat", and LoadFromXml reads the same names back.
            xele.SetAttribute( "target", gamechar );
            xele.SetAttribute( "lookat", boneLookedAt );
            xele.SetAttribute( "dist", fDist.ToString() );
            xele.SetAttribute( "offset", Util.Xml.Vector3ToString( vOffset ) );
            xele.SetAttribute( "euler", Util.Xml.Vector3ToString( vEuler ) );

            parent.AppendChild( xele );
        }


        public void LoadFromXml( XmlNode node )
        {
            camera = Util.Xml.GetAttribute<string>( node, "camera", string.Empty );
            gamechar = Util.Xml.GetAttribute<string>( node, "target", string.Empty );
            boneLookedAt = Util.Xml.GetAttribute<string>( node, "lookat", string.Empty );
            // A missing dist attribute loads as 0, not the initial value of 6 that a new instance
            // gets.
            fDist = Util.Xml.GetAttribute<float>( node, "dist", 0 );
            vOffset = Util.Xml.GetAttributeVector3( node, "offset", Vector3.zero );
            vEuler = Util.Xml.GetAttributeVector3( node, "euler", Vector3.zero );
        }
    }
 }
