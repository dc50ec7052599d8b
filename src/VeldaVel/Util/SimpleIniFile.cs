/*
 * Flat key/value settings store. Load clears the map and fills it through ResUtil's config parser.
 * Save writes every entry back as key=value lines. The typed getters parse the stored strings and
 * return the default when the key is missing or parsing fails, and the setters store ToString
 * text.
 */
using System.Collections.Generic;
using UnityEngine;
using VeldaVel.Res;
using VeldaVel.Util;
using VeldaVel.Struct;

namespace VeldaVel.Util
{
    public class SimpleIniFile
    {
        public Dictionary<string, string> _kv = new Dictionary<string, string>();

        public void Load( string file )
        {
            _kv.Clear();
			// No user data is passed because the callback writes only into _kv.
			ResUtil.ParseConfigFile( file, new ResUtil.ConfigFileEntryParseCallback( ConfigFileEntryParseCallback ), null );
        }

        public void ConfigFileEntryParseCallback( string baseKey, string subKey, string val, object userData )
        {
            // Only the sub-key is kept, so equal sub-keys under different base keys overwrite each
            // other and the last one read wins.
            _kv[subKey] = val;            
        }

        // 还有一个Save 

        public void Save( string file )
        {
            // Entries follow dictionary enumeration order, which need not match the order of the
            // loaded file.
            string content = string.Empty;
            foreach (var item in _kv)
            {
                content += SaveLine( item.Key, item.Value );
            }
            PathUtil.SurePath( file );
            ResUtil.WriteTextFile( file, content );
        }


        string SaveLine( string key, string value )
        {
            // Each line ends in CRLF: key "vol" with value "0.5" is written as vol=0.5 followed by
            // \r\n.
            return string.Format( "{0}={1}\r\n", key, value );
        }
        
        public string GetValue( string key, string def )
        {
            string val = null;
            if( _kv.TryGetValue( key, out val ) )
            {
                return val;
            }
            return def;
        }

        public void SetValue( string key, string value )
        {
            _kv[key] = value;
        }

        public bool HasKey( string key )
        {
            return _kv.ContainsKey( key );
        }

        //以下是bool int float

        public bool GetBool( string key, bool def = false  )
        {
            if ( !HasKey( key ) )
            {
                return def;
            }
            bool ret;
            // bool.TryParse accepts "True" and "false" in any case, which covers what SetBool
            // writes with ToString.
            if ( bool.TryParse( _kv[key], out ret ) )
            {
                return ret;
            }
            return def;
        }
        public void SetBool( string key, bool value  )
        {
            SetValue( key, value.ToString() );
        }


        public int GetInt( string key, int def = 0  )
        {
            if ( !HasKey( key ) )
            {
                return def;
            }
            int ret;
            if ( int.TryParse( _kv[key], out ret ) )
            {
                return ret;
            }
            return def;
        }
        public void SetInt( string key, int value )
        {
            SetValue( key, value.ToString() );
        }


        public float GetFloat( string key, float def = 0 )
        {
            if ( !HasKey( key ) )
            {
                return def;
            }
            float ret;
            if ( float.TryParse( _kv[key], out ret ) )
            {
                return ret;
            }
            return def;
        }
        public void SetFloat( string key, float value )
        {
            // Both this ToString and the TryParse in GetFloat follow the current culture, so a
            // saved value reads back as the same number under the same culture.
            SetValue( key, value.ToString() );
        }

        /// <summary>
        /// GetValue with an empty-string default.
        /// </summary>
        public string GetString( string key, string def = "" )
        {
            return GetValue( key, def );
        }
        public void SetString( string key, string value )
        {
            SetValue( key, value );
        }
    }
}
