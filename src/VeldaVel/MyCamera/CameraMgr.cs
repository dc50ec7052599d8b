/*
 * Keeps one prototype of each camera mode, keyed by the mode's own name, and one CameraItem per
 * camera name. A CameraItem is made on first request with a fresh Clone of every prototype.
 * Lookups by name never return null, because a missing camera is created on the spot. Update and
 * LateUpdate go out to every camera, and HideScene and ShowScene toggle what the main Unity camera
 * draws.
 */
using System.Collections.Generic;
using VeldaVel.Struct;
using UnityEngine;

namespace VeldaVel.MyCamera
{
	public class CameraMgr : Singleton<CameraMgr>
	{

		int _nCullingMask;

		Dictionary<string, BaseCameraMode > _dictMode = new Dictionary<string, BaseCameraMode >();

		Dictionary<string, CameraItem > _dictCameras = new Dictionary<string, CameraItem>();

		public CameraMgr()
		{
			// Mode prototypes go in first, since a camera only gets the modes registered before it.
			Register(new CameraModeNormal());
			Register(new CameraModeFixed());
			Register(new CameraModeLookAt());
			Register(new CameraModeAlign());
			Register(new CameraModeAMoveTo());
			Register(new CameraModeMoveTo());
			Register(new CameraModeRotateTo());
			Register(new CameraModeRotate());
			Register(new CameraModeSpaceLookAt());
		}

		public void Register( BaseCameraMode mode )
		{
			_dictMode[ mode.GetName() ] = mode;
		}

		public CameraItem GetCamera( string name )
		{
			CameraItem cam;
			if ( _dictCameras.TryGetValue( name, out cam ) ) {
				return cam;
			}

			cam = new CameraItem();

			_dictCameras[ name ] = cam;

			foreach( KeyValuePair<string, BaseCameraMode > kv in _dictMode ) {
				// Clones give each camera its own mode state, so calling Init on one camera's mode
				// leaves the other cameras untouched.
				cam.AddMode( kv.Key, kv.Value.Clone() );
			}

			return cam;
		}

		public void ChangeCamera(string name, string mode )
		{
			CameraItem cam = GetCamera(name);
			cam.ChangeCamera( mode );
		}

		public void SetSystemCamera( string name, Camera c )
		{
			CameraItem cam = GetCamera( name );
			cam.camera = c;
		}

		public Camera GetSystemCamera( string name )
		{
			CameraItem cam = GetCamera( name );
			return cam.camera;
		}

		public Camera GetMainCamera()
		{
			return GetSystemCamera( "main" );
		}


		public void Update()
		{
			foreach( KeyValuePair<string, CameraItem> kv in _dictCameras ) {
				kv.Value.Update();
			}
		}

		public void LateUpdate( )
		{
			foreach( KeyValuePair<string, CameraItem> kv in _dictCameras ) {
				kv.Value.LateUpdate();
			}

			// Shake runs after every mode has placed its camera.
			CameraShakeMgr.It.LateUpdate();
		}

		public void HideScene()
		{
			// ShowScene restores this saved mask, so HideScene must come first; ShowScene always
			// sets Skybox clearing.
			_nCullingMask = Camera.main.cullingMask;
			Camera.main.cullingMask = 0;
			Camera.main.clearFlags = CameraClearFlags.SolidColor;
			Camera.main.backgroundColor = Color.black;
			Log.Log.Dfk.ScreenPrint("Hide Scene");
		}

		public void ShowScene()
		{
			Camera.main.cullingMask = _nCullingMask;
			Camera.main.clearFlags = CameraClearFlags.Skybox;
			Log.Log.Dfk.ScreenPrint("ShowScene");
		}

	}
}
