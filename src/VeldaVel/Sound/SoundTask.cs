using System;
using UnityEngine;
using VeldaVel.Res;
using VeldaVel.Manager;

namespace VeldaVel.Sound
{
	public class SoundPlayOnceTask : IdleTask
	{
		string _strSound;
		float _fVolume;

		Transform _tranParent;

		int _idSound;
		
		// strSound	: 683_near_attack01
		// strVoice	: 641_IT_pickup01
		public SoundPlayOnceTask( int idSound, string strSound, float fVolume, Transform parent )
		{
			_strSound = strSound;
			_tranParent = parent;
			_fVolume = fVolume;
			_idSound = idSound;
		}
		
		public override void Execute()
		{
			AudioClip audioClip = ResourcesMgr.It.LoadLocalPrefab( _strSound, eResLifeType.lifetype_delay ) as AudioClip;
			AudioManager.It.taskPlayOnce( _idSound, audioClip, _fVolume, _tranParent );
		}
	}
	
	public class SoundPlayLoopTask : IdleTask
	{
		int _nID;
		string _strSound;
		float _fVolume;

		Transform _tranParent;

		bool _bCanceled = false;
		
		// strSound	: 683_near_attack01
		// strVoice	: 641_IT_pickup01
		public SoundPlayLoopTask( int nID, string strSound, float fVolume, Transform parent )
		{
			_nID = nID;
			_strSound = strSound;
			_tranParent = parent;
			_fVolume = fVolume;
		}

		public void SetCanceled( )
		{
			_bCanceled = true;
		}

		public override void Execute()
		{
			if ( _bCanceled )
			{
				return;
			}

			AudioClip audioClip = ResourcesMgr.It.LoadLocalPrefab( _strSound, eResLifeType.lifetype_delay ) as AudioClip;
			AudioManager.It.taskPlayLoop( _nID, audioClip, _fVolume, _tranParent );
		}
	}
	
	public class ABSoundPlayLoopTask : IdleTask
	{
		int _nID;
		string _strSound;
		float _fVolume;

		Transform _tranParent;

		bool _bCanceled = false;
		
		// strSound	: 683_near_attack01
		// strVoice	: 641_IT_pickup01
		public ABSoundPlayLoopTask( int nID, string strSound, float fVolume, Transform parent )
		{
			_nID = nID;
			_strSound = strSound;
			_tranParent = parent;
			_fVolume = fVolume;
		}

		public void SetCanceled( )
		{
			_bCanceled = true;
		}

		public override bool IsOver()
		{
			return true;
		}

		public override void Execute()
		{
			if ( _bCanceled )
			{
				return;
			}

			AudioClip audioClip = ResourcesMgr.It.LoadLocalPrefab( _strSound, eResLifeType.lifetype_delay ) as AudioClip;
			AudioManager.It.taskPlayLoop( _nID, audioClip, _fVolume, _tranParent );
		}
	}
	
	public class SoundOnceNotify : ResNotify
	{
		string _strSound;
		float _fVolume;
		
		Transform _tranParent;

		int _idSound;
		
		// strSound	: 683_near_attack01
		// strVoice	: 641_IT_pickup01
		public SoundOnceNotify( int idSound, string strSound, float fVolume, Transform parent )
		{
			_strSound = strSound;
			_tranParent = parent;
			_fVolume = fVolume;
			_idSound = idSound;
		}

		public override void OnResNotify( UnityEngine.Object objLoaded )
		{
			try
			{
				AudioClip audioClip = null;
				if ( objLoaded != null )
				{
					audioClip = objLoaded as AudioClip;
				}
#if !ART_MODE
				AudioManager.It.taskPlayOnce( _idSound, audioClip, _fVolume, _tranParent );
#endif
			}
			catch ( Exception )
			{
			}
		}
	}
	
	public class MusicNotify : ResNotify
	{
		int _nID;
		string _strSound;
		float _fVolume;
		
		Transform _tranParent;
		
		bool _bCanceled = false;
		
		// strSound	: 683_near_attack01
		// strVoice	: 641_IT_pickup01
		public MusicNotify( int nID, string strSound, float fVolume, Transform parent )
		{
			_nID = nID;
			_strSound = strSound;
			_tranParent = parent;
			_fVolume = fVolume;
		}

		public override void OnResNotify( UnityEngine.Object objLoaded )
		{
			try
			{
				AudioClip audioClip = null;
				if ( objLoaded != null )
				{
					audioClip = objLoaded as AudioClip;
				}

				AudioManager.It.taskPlayLoop( _nID, audioClip, _fVolume, _tranParent );
			}
			catch ( Exception )
			{
			}
		}
	}
}
