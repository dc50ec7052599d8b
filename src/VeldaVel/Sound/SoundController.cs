/*
 * Sound front end for one object. Init records the GameObject's transform, or null when none is
 * given. Every play call hands that transform, with the sound name and volume, to the AudioManager
 * singleton, which does the work. The loop calls return AudioManager's ID, and StopLoop needs that
 * ID to stop the same sound.
 */
using UnityEngine;
using VeldaVel.Manager;

namespace VeldaVel.Sound
{
	public class SoundController
	{
		Transform _tran;

		int _nLoopID = 1;

		public SoundController()
		{
		}

		public void Init( GameObject obj )
		{
			if ( obj != null )
			{
				_tran = obj.transform;
			}
			else
			{
				_tran = null;
			}
		}

		// 播放一次性音效
		// AB
		public void ABPlayOnce( string soundName, float volume )
		{
			AudioManager.It.ABPlayOnce( soundName, volume, _tran );
		}
		
		// 播放循环音效，返回值为那个id
		// AB
		public int ABPlayLoop( string soundName, float volume )
		{
			return AudioManager.It.ABPlayLoop( soundName, volume, _tran, true );
		}
		
		// 播放一次性音效
		public void PlayOnce( string soundName, float volume )
		{
			AudioManager.It.PlayOnce( soundName, volume, _tran );
		}
		
		// 播放循环音效，返回值为那个id
		public int PlayLoop( string soundName, float volume )
		{
			return AudioManager.It.PlayLoop( soundName, volume, _tran );
		}
		
		// 停止播放循环音效
		public void StopLoop( int nID )
		{
			AudioManager.It.StopLoop( nID );
		}
	}
}
