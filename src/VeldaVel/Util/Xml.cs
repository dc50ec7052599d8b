/*
 * Reads typed values from XML. GetValue finds a named child and converts its text with
 * Convert.ChangeType, and ToValue converts a raw string. Both return the default when the node is
 * missing or the conversion throws. String reads are trimmed, Vector3 values are kept as "x,y,z"
 * text, and the attribute readers cast the node to XmlElement first.
 */
using System;
using System.Xml;
using System.Text;
using UnityEngine;


namespace VeldaVel.Util
{		
	public class Xml
	{
	    public Xml()
	    {
	    }

	    // GetValue
	    public static T GetValue<T>( XmlNode node, string name, T defValue )
	    {
	        if ( node == null )
	        {
	            return defValue;
	        }
	
	        XmlNode child = node.SelectSingleNode( name );
	        if ( child == null )
	        {
	            return defValue;
	        }
	
	        T val;
	
	        try
	        {
	            val = (T)Convert.ChangeType( child.InnerText, typeof( T ) );
	        }
	        catch
	        {
	            // Any exception from the conversion, such as text that is not a number, is logged,
	            // and the default is used instead.
	            Console.WriteLine( "Node {0} convert to time fail:", name );
	            val = defValue;
	        }
	
	        return val;
	    }
	
	
	    static public T ToValue<T>( string content, T defValue )
	    {
	        T val;
	
	        try
	        {
	            val = (T)Convert.ChangeType( content, typeof( T ) );
	        }
	        catch
	        {
			    Console.WriteLine( "content {0} convert  fail:", content );
	            val = defValue;
	        }
	
	        return val;
	    }
	
	    static public T GetValue<T>( XmlNode node, T defValue )
	    {
	        return ToValue<T>( node.InnerText, defValue );
	    }
	
		static public string GetStringValue( XmlNode node, string name, string defValue )
		{
		    string val = GetValue<string>( node, name, defValue );
		    // Removes the whitespace around the element text, such as indentation in
		    // pretty-printed XML.
		    val = val.Trim();
		    return val;
		}
	
	    static public string GetStringValue( XmlNode node, string defValue )
	    {
	        string val = GetValue<string>( node, defValue );
	        val = val.Trim();
	        return val;
	    }

        static Vector3 GetVector3FromString( string s, Vector3 vDef )
        {
            string[] ss = s.Split( new char[] { ',' } );
            // Anything but exactly three comma-separated parts gives the default, including the
            // empty string from a missing node; "1,2.5,3" gives (1, 2.5, 3).
            if ( ss.Length != 3 )
            {
                return vDef;
            }

            return new Vector3( Convert.ToSingle( ss[0] ), Convert.ToSingle( ss[1] ), Convert.ToSingle( ss[2] ) );
        }

        public static string Vector3ToString( Vector3 v )
        {
            // Writes the form that GetVector3FromString parses: (1, 2.5, 3) becomes "1,2.5,3".
            StringBuilder sb = new StringBuilder( 36 );
            sb.AppendFormat( "{0},{1},{2}", v.x, v.y, v.z );
            return sb.ToString();
        }

        static public Vector3 GetVector3( XmlNode node, string name, Vector3 vDef )
        {
            string s = GetStringValue( node, name, string.Empty );
            return GetVector3FromString( s, vDef );
        }

        static public Vector3 GetVector3( XmlNode node, Vector3 vDef )
        {
            string s = GetStringValue( node, string.Empty );
            return GetVector3FromString( s, vDef );
        }

        static public T GetAttribute<T>( XmlNode node, string name, T defValue = default(T) )
        {
            XmlElement ele = (XmlElement)node;

            // GetAttribute gives an empty string for a missing attribute, so a missing int
            // attribute fails to convert and returns the default, while the string type returns
            // empty.
            return ToValue( ele.GetAttribute( name ), defValue );
        }

        static public Vector3 GetAttributeVector3( XmlNode node, string name, Vector3 vDef )
        {
            XmlElement ele = (XmlElement)node;
            string s = ele.GetAttribute( name );
            return GetVector3FromString( s, vDef );
        }
	}
}
