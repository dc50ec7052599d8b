/*
 * Holds one Unity camera and its named modes, at most one of them active; switching ends the old
 * mode before starting the new one, and per-frame calls reach only the active mode.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VeldaVel.MyCamera
{
	public class CameraItem
	{
		public Camera camera;

		Dictionary<string, BaseCameraMode> _dictMode = new Dictionary<string, BaseCameraMode>();

		BaseCameraMode _curMode = null;

		public CameraItem()
		{
		}

		public void AddMode(string name, BaseCameraMode mode)
		{
			_dictMode[ name ] = mode;
			mode.SetOwner( this );
		}

		public BaseCameraMode GetMode(string name)
		{
			BaseCameraMode bc;
			if ( _dictMode.TryGetValue( name, out bc ) ) {
				return bc;
			}
			return null;
		}

		public BaseCameraMode GetCurMode()
		{
			return _curMode;
		}

		public string GetCurModeName()
		{
			if ( _curMode == null ) {
				return string.Empty;
			}

			return _curMode.GetName();
		}

		/// <summary>
		/// An unknown name leaves the current mode running; naming the active mode ends it and
		/// starts it again.
		/// </summary>
		public void ChangeCamera( string name )
		{
			BaseCameraMode mode;
			if ( !_dictMode.TryGetValue( name, out mode ) ) {
				return ;
			}

			if (_curMode != null) {
				_curMode.End();
			}
			_curMode = mode;
			_curMode.Start();
		}

		public void Update()
		{
			if ( _curMode != null ) {
				_curMode.Update();
			}
		}

		public void LateUpdate()
		{
			if ( _curMode != null ) {
				_curMode.LateUpdate();
			}
		}

	}
}
