/*
 * Plays sounds through pooled or newly made Unity AudioSources and hands back integer ids from one
 * counter that starts at 1, with -1 meaning failure. Loops and music live in _dictSoundLoop, and
 * one-shots live in _listOnce. A clip is either found loaded and used at once, or requested by a
 * streaming load whose notifier is given the id. taskPlayLoop or taskPlayOnce, given that id and a
 * clip, attaches a source only if the entry still exists and is not cancelled. A repeating timer
 * set up in the constructor runs UpdateOnceSound, which frees finished one-shots. Stopping fades a
 * source and frees it later, into the pool or destroyed depending on SetRecycleSoundSource.
 */
using System;
using System.Collections.Generic;
using VeldaVel.Res;
using VeldaVel.Struct;
using UnityEngine;

namespace VeldaVel.Manager
{
	using Sound;

	public class AudioManager
	{
		/// <summary>
		/// One second, used for both values of the cleanup timer and as the extra time a one-shot
		/// keeps its source after its clip ends.
		/// </summary>
		const float constOnceFreeDelay = 1.0f;

		private static AudioManager _instance = null;
		private string _AudioRoot = "";
		/// <summary>
		/// Off by default, so freed sources are destroyed rather than kept in _listFree.
		/// </summary>
		private bool _bRecycleSoundSource = false;
		private bool _bLog = false;
		private int _iSrcAlloced = 0;
		private int _iSrcFreed = 0;
		/// <summary>
		/// Global volumes multiplied by each sound's own factor; a sound volume of 0 makes PlayOnce
		/// and UIPlayOnce return -1, and a music volume of 0 makes PlayMusic do nothing.
		/// </summary>
		private float _fSoundVolume = 1.0f;
		private float _fMusicVolume = 1.0f;
		AudioListener mListener = null;

		/// <summary>
		/// Pool of stopped sources, filled only while recycling is on and taken from the front.
		/// </summary>
		List< AudioSource > _listFree = new List< AudioSource >();

		AudioSource _2DSource = null;
		List< SoundOnceObject> _listOnce = new List<SoundOnceObject>();

		/// <summary>
		/// Keyed by sound id; once StopLoop removes an id, a later taskPlayLoop for it finds
		/// nothing and returns.
		/// </summary>
		Dictionary<int, SoundLoop > _dictSoundLoop = new Dictionary< int, SoundLoop >();

		/// <summary>
		/// -1 means no music is tracked.
		/// </summary>
		int _nMusicID = -1;
		/// <summary>
		/// Shared by loops and one-shots, so an id is never reused across the two kinds.
		/// </summary>
		int _nSoundIDAlloced = 1;
		private AudioManager()
		{
			// Registers OnTimer with the timer manager, which is what drives one-shot cleanup;
			// this runs on the first access to It.
			TimerManager.Instance.addTimer(OnTimer, constOnceFreeDelay, constOnceFreeDelay);
		}

		int AllocSoundID()
		{
			// Post-increment hands out the current value and then advances it: 1, 2, 3 and so on.
			return _nSoundIDAlloced ++;
		}

		public int PlayLoop( string soundName, float fVolume, Transform parent = null )
		{
			// 这个名字错了。这个函数这两年一直是Asset bundle 加载的。
			if (String.IsNullOrEmpty(soundName)) {
				return -1;
			}
			// bMusic is false here, so the clip loads in the sound category with the delay life
			// type.
			return ABPlayLoop(soundName, fVolume, parent, false);
		}

		/// <summary>
		/// Queues a SoundPlayLoopTask on IdleTaskMgr and keeps it in the entry, so StopLoop can
		/// cancel the task before it runs.
		/// </summary>
		public int oldPlayLoop( string soundName, float fVolume, Transform parent = null )
		{

			if ( String.IsNullOrEmpty( soundName ) )
			{
				return -1;
			}

			if ( parent == null ) {
				parent = globalRoot;
			}

			int id = AllocSoundID();
			SoundPlayLoopTask task = new SoundPlayLoopTask( id, soundName, fVolume, parent );

			IdleTaskMgr.It.AddTask( task );

			SoundLoop sound = new SoundLoop();
			sound.task = task;
			sound.fVolume = fVolume;
			sound.bMusic = false;
			_dictSoundLoop[id] = sound;

			return id;
		}

		/// <summary>
		/// Loads the clip synchronously, so the sound starts before this returns; -1 if the clip is
		/// missing. bMusic is set before it starts, so music gets the music volume and priority.
		/// </summary>
		public int DABPlayLoop( string soundName, float fVolume, Transform parent = null, bool bMusic = false )
		{
			if ( parent == null ) {
				parent = globalRoot;
			}
			string filePath = ResUtil.MakeFilePath(soundName);
			string fileName = ResUtil.GetNameFromPath(soundName);

			AudioClip clip = ResourcesMgr.It.DLoadBundleRes( filePath, fileName, eResLifeType.lifetype_delay) as AudioClip;
			if (clip == null) {
				return -1;
			}

			// No id is taken and no entry is made when the clip is missing.
			int id = AllocSoundID();

			SoundLoop sound = new SoundLoop();
			sound.task = null;
			sound.fVolume = fVolume;
			sound.bMusic = bMusic;
			_dictSoundLoop[id] = sound;

			// The entry has to be stored before this call, because taskPlayLoop looks it up by id
			// and returns silently if it is absent.
			taskPlayLoop( id, clip, fVolume, parent );

			return id;
		}


		// -1 failed
		public int ABPlayLoop( string soundName, float fVolume, Transform parent = null, bool bMusic = true )
		{
			if ( String.IsNullOrEmpty( soundName ) )
			{
				return -1;
			}

			if (parent == null) {
				parent = globalRoot;
			}

			int id = AllocSoundID();

			SoundLoop sound = new SoundLoop();
			sound.task = null;
			sound.fVolume = fVolume;
			// The flag stays false whatever bMusic is; the music callers set it after this
			// returns.
			sound.bMusic = false;
			_dictSoundLoop[id] = sound;

			string filePath = ResUtil.MakePath(soundName);
			string fileName = ResUtil.GetNameFromPath(soundName);

			var lifeType = eResLifeType.lifetype_delay;
			ResCategory category = ResCategoryMgr.It.sound;

			// Music loads in the other category with the unloadASA life type; other sounds stay in
			// the sound category with the delay life type.
			if (bMusic) {
				lifeType = eResLifeType.lifetype_unloadASA;
				category = ResCategoryMgr.It.other;
			}
			
			category.LoadStreamingRes(filePath, fileName,
				new MusicNotify(id, soundName, fVolume, parent), typeof(AudioClip), lifeType);

			return id;
		}

		/// <summary>
		/// Clears the pending task because loading is done. A null clip or no source leaves the
		/// entry silent until StopLoop removes it.
		/// </summary>
		public void taskPlayLoop( int nID, AudioClip clip, float fVolume, Transform parent )
		{
			SoundLoop sound; 
			if (!_dictSoundLoop.TryGetValue (nID, out sound)) {
				return;
			}
			sound.task = null;

			if (clip == null) {
				return ;
			}

			AudioSource source = GetAudioSource(); 
			if (source == null) {
				return ;
			}

			FollowTarget( source, parent );

			sound.source = source;

			source.clip = clip;
			// Music uses the music volume and priority 0, the highest in Unity; for example a
			// music volume of 0.5 times a factor of 1.0 gives 0.5.
			if (sound.bMusic) {
				source.volume = _fMusicVolume * fVolume;
				source.priority = 0;
			} else {
				source.volume = _fSoundVolume * fVolume;
			}
			source.loop = true;

			source.Play();
		}

		/// <summary>
		/// The entry is removed at once, so the id is gone even while its source is still fading;
		/// an unknown id or -1 does nothing.
		/// </summary>
		public void StopLoop( int nID )
		{
			SoundLoop sound;
			if ( !_dictSoundLoop.TryGetValue( nID, out sound) ) {
				return ;
			}

			if (sound.task != null) {
				sound.task.SetCanceled();
			}

			if ( sound.source != null ) {
				BeginFadeOut(sound);
			}

			_dictSoundLoop.Remove( nID );
		}

		void BeginFadeOut(SoundLoop sound)
		{
			MusicFadeout fade = sound.source.gameObject.AddComponent<MusicFadeout>();
			fade.source = sound.source;
			// A volume of 0.8 gives a speed of 0.4, and the timer frees the source after 3 seconds
			// through OnFadeOutEnd.
			fade.fFadeSpeed = sound.source.volume / 2.0f;

			TimerManager.Instance.addTimer(OnFadeOutEnd, 3.0f, 0, sound );
		}

		public void PlayMusic(string music) {
			if (_fMusicVolume == 0)
				return;
			
			if ( String.IsNullOrEmpty(music)) {
				return ;
			}
			// The previous music is stopped first, so only one music id is tracked at a time.
			if (_nMusicID != -1) {
				StopMusic();
			}

			// The entry is created with bMusic false; setting it here puts it under
			// SetMusicVolume, out of SetSoundVolume, and under taskPlayLoop's music branch if that
			// has not run yet.
			_nMusicID = PlayLoop(music, 1.0f);
			SoundLoop sound; 
			if (!_dictSoundLoop.TryGetValue (_nMusicID, out sound)) {
				return ;
			}
			sound.bMusic = true;
		}

		void DABPlayMusic(string music) {
			if ( String.IsNullOrEmpty(music)) {
				return ;
			}
			if (_nMusicID != -1) {
				StopMusic();
			}

			// If the clip is missing, -1 is stored, so the music reads as stopped.
			_nMusicID = DABPlayLoop(music, 1.0f, null, true);
			SoundLoop sound; 
			if (!_dictSoundLoop.TryGetValue (_nMusicID, out sound)) {
				return ;
			}
			sound.bMusic = true;
		}

		public void ABPlayMusic(string music) {
			if ( String.IsNullOrEmpty(music)) {
				return ;
			}
			if (_nMusicID != -1) {
				StopMusic();
			}
			
			// Uses the default bMusic of true, so the load goes to the other category with the
			// unloadASA life type.
			_nMusicID = ABPlayLoop(music, 1.0f);
			SoundLoop sound; 
			if (!_dictSoundLoop.TryGetValue (_nMusicID, out sound)) {
				return ;
			}
			sound.bMusic = true;
		}
		
		public void StopMusic()
		{
			// With no music, StopLoop(-1) finds no entry and returns.
			StopLoop(_nMusicID);
			_nMusicID = -1;
		}

		void OnFadeOutEnd( object[] args )
		{
			// args[0] is the SoundLoop passed by BeginFadeOut; it has already left the dictionary,
			// so this is the last step for its source.
			SoundLoop sound = args[0] as SoundLoop;
			FreeAudioSource( sound.source );
		}

        // SoundOnce

		SoundOnceObject AllocOnceObject()
		{
			SoundOnceObject once = new SoundOnceObject();
			once.idSound = AllocSoundID();
			once.bWaitLoad = true;
			// Added right away, so StopOnce and taskPlayOnce can find it by id while it is still
			// loading.
			_listOnce.Add( once );

			return once;
		}

		SoundOnceObject FindOnceObject( int id )
		{
			for ( int i = 0; i < _listOnce.Count; ++i ) {
				if ( _listOnce[ i ].idSound == id ) {
					return _listOnce[ i ];
				}
			}
			return null;
		}

		/// <summary>
		/// While the sound is still loading, it is only marked cancelled, so taskPlayOnce skips it
		/// and cleanup drops it; once playing, it fades over fFadeoutTime.
		/// </summary>
		public void StopOnce( int idSound, float fFadeoutTime = 1.0f )
		{
			SoundOnceObject sound = FindOnceObject( idSound );
			if ( sound == null ) {
				return ;
			}

            if (sound.bWaitLoad)
            {
                sound.bCanceled = true;
            }
            else
            {
                BeginFadeOut(sound, fFadeoutTime);
            }
		}

		void BeginFadeOut(SoundOnceObject sound, float fFadeoutTime )
		{
			// A zero time would divide by zero below, so it becomes 1 second.
			if (fFadeoutTime == 0) {
				fFadeoutTime = 1.0f;
			}
			MusicFadeout fade = sound.source.gameObject.AddComponent<MusicFadeout>();
			fade.source = sound.source;
            // For example, volume 0.6 over 2 seconds gives a speed of 0.3.
            fade.fFadeSpeed = sound.source.volume / fFadeoutTime;
			// Kept so FreeOnceSound can destroy the component before the source goes back to the
			// pool.
			sound.fadeout = fade;

			// The id is passed instead of the object, so a sound that cleanup has already removed
			// is looked up, not found, and skipped.
			TimerManager.Instance.addTimer(OnOnceFadeOutEnd, fFadeoutTime + 1.0f, 0, sound.idSound );
		}

		void OnOnceFadeOutEnd( object[] args )
		{
			int idSound = (int)args[ 0 ];
			SoundOnceObject sound = FindOnceObject( idSound );
			if ( sound == null ) {
				return ;
			}

			// An end time of 0 makes IsOver true, so the next cleanup tick frees the source.
			sound.fToEnd = 0.0f;
		}

		// Play

		// 不跟随，配合UI使用
		public int UIPlayOnce( string soundName, float fVolume = 1.0f)
		{
			if (_fSoundVolume == 0)
				return -1;

			if ( String.IsNullOrEmpty( soundName ) )
			{
				return -1;
			}

			return implABPlayOnce(soundName, fVolume);
		}

		public int PlayOnce( string soundName, float fVolume = 1.0f, Transform parent = null )
		{
			if (_fSoundVolume == 0)
				return -1;

			if ( String.IsNullOrEmpty( soundName ) )
			{
				return -1;
			}

			return implABPlayOnce(soundName, fVolume, parent);
		}

		// -1 failed
		public int ABPlayOnce( string soundName, float fVolume = 1.0f, Transform parent = null )
		{
			return implABPlayOnce(soundName, fVolume, parent);
		}

		private int implABPlayOnce( string soundName, float fVolume = 1.0f, Transform parent = null )
		{
			if ( String.IsNullOrEmpty( soundName ) )
			{
				return -1;
			}

			if (parent == null) {
				parent = globalRoot;
			}

			//sound.source 必须有一个，不然不会播放
			string filePath = ResUtil.MakePath(soundName);
			string fileName = ResUtil.GetNameFromPath(soundName);
			BundleRes bundleRes = ResourcesMgr.It.FindBundleRes(
				filePath, fileName, typeof(AudioClip)) as BundleRes;

			// Allocated before either branch, so the id exists for the immediate taskPlayOnce call
			// or for the later load result.
			SoundOnceObject sound = AllocOnceObject();

			// A bundle that is already loaded is used synchronously; if the asset is missing the
			// clip is null and the sound never plays. One still loading is waited for as a new load.
			if (bundleRes != null && bundleRes.IsLoadOver()) {
				AudioClip clip = null;
				if (bundleRes.GetBundle() != null
					&& bundleRes.GetBundle().GetAsset(fileName) != null)
				{
					clip = bundleRes.GetBundle().GetAsset(fileName).GetAsset() as AudioClip;
				}

				taskPlayOnce( sound.idSound, clip, fVolume, parent );
			} else {
				ResCategoryMgr.It.sound.LoadStreamingRes(filePath, fileName,
					new SoundOnceNotify(sound.idSound, soundName, fVolume, parent ),
					typeof(AudioClip), eResLifeType.lifetype_delay);
			}
			 
			return sound.idSound;
		}

		/// <summary>
		/// Returns without a source when cancelled during loading; IsOver then treats waiting plus
		/// cancelled as finished.
		/// </summary>
		public void taskPlayOnce( int id, AudioClip clip, float fVolume, Transform parent )
		{
			SoundOnceObject sound = FindOnceObject( id );
			if (sound == null) {
				return ;
			}

			if (sound.bCanceled) {
				return ;
			}

			// A clip that failed to load is cancelled, so the next cleanup tick drops the entry.
			if ( clip == null )
			{
				sound.bCanceled = true;
				return ;
			}

			AudioSource source = null;

			source = GetAudioSource(); 
			if (source == null) {
				// Without a source the sound is cancelled, so cleanup removes it.
				sound.bCanceled = true;
				return ;
			}

			FollowTarget( source, parent );
			
			source.loop = false;
			source.clip = clip;
			// A sound volume of 0.5 times a factor of 0.8 gives 0.4.
			source.volume = _fSoundVolume * fVolume;

			source.Play();

			if (_bLog) {
				Debug.Log( clip.name + " begin play with" + source );
			}

			// Clearing bWaitLoad switches IsOver from the cancel flag to the time test.
			sound.bWaitLoad = false;
			sound.source = source;
			sound.fVolume = fVolume;
			// At time 10 with a 2.5-second clip, the end time is 13.5.
			sound.fToEnd = Time.time + clip.length + constOnceFreeDelay;

		}

		/// <summary>
		/// Takes a clip directly, with no load; a null clip is cancelled and dropped at the next
		/// tick.
		/// </summary>
		public void PlayLocalOnce( AudioClip clip, float fVolume = 1.0f)
		{
			SoundOnceObject once = AllocOnceObject();
			taskPlayOnce( once.idSound, clip, fVolume, globalRoot );
		}

		bool IsOnceOver( SoundOnceObject so )
		{
			return so.IsOver();
		}

		/// <summary>
		/// The fade component is destroyed so a pooled source does not keep fading when it is
		/// reused; a null source is ignored by both calls.
		/// </summary>
		void FreeOnceSound( SoundOnceObject so )
		{
			AudioSource src = so.source;
			LogPlayOver( src );

			MusicFadeout fadeout = so.fadeout;
			if ( fadeout != null ) {
				GameObject.Destroy( fadeout );
			}
			
			FreeAudioSource( src );
		}

		void UpdateOnceSound()
		{

			int i = 0;
			
			// i advances only when nothing was removed, because RemoveAt shifts the next item into
			// slot i.
			while (i < _listOnce.Count )
			{
				SoundOnceObject so = _listOnce[ i ];
				if (IsOnceOver( so ) ) {
					FreeOnceSound( so );
					_listOnce.RemoveAt( i );
				} else {
					i ++;
				}
			}
		}

		void LogPlayOver(AudioSource src) {

			if (src == null) {
				return ;
			}
			
			if (_bLog) {
				if (src.clip == null) {
					Debug.Log(src + " play over");
				}
				else {
					Debug.Log( src.clip.name + " play over with " + src );
				}
			}
		}

		public static AudioManager It
		{
			get {
				// Created on first access, which also starts the cleanup timer.
				if (_instance == null) {
					_instance = new AudioManager();
				}
				return _instance;
			}
		}

		private Transform globalRoot {
			get {
				return GlobalRoot.globalSoundRoot.transform;
			}
		}

		public void SetRecycleSoundSource( bool bEnable )
		{
			// Affects only sources freed after this call.
			_bRecycleSoundSource = bEnable;
		}

		/// <summary>
		/// Uses the listener on the main camera. If there is none, one is added to the main camera,
		/// or to the first Camera found when there is no main camera.
		/// </summary>
		public void InitListener()
		{
			Camera cmr = Camera.main;
			mListener = cmr != null ? cmr.GetComponent<AudioListener>() : null;
            if (mListener == null)
            {
                Camera camera = Camera.main;
                if (camera == null)
                {
                    camera = GameObject.FindObjectOfType(typeof(Camera)) as Camera;
                }
                if (camera != null)
                {
                    mListener = camera.gameObject.AddComponent<AudioListener>();
                }
            }

		}
		
		void InitAudioSource( AudioSource source )
		{
			// Unity 3D rolloff starts at 3 units and stops attenuating beyond 10.
			source.minDistance = 3.0f;
			source.maxDistance = 10.0f;

			// Every source lives under globalRoot and follows other transforms through
			// FollowTargetTransform instead of being reparented.
			source.transform.parent = globalRoot;
		}

		AudioSource FindFreeSource()
		{
			if ( _listFree.Count == 0 ) {
				return null;
			}

			AudioSource source = _listFree[ 0 ];
			_listFree.RemoveAt( 0 );

			Log.Log.Asset.Print("AudioSource {0} reuse!", source.GetInstanceID() );
			return source;
		}

		AudioSource NewAudioSource()
		{
			AudioSource source;
			
			GameObject go = new GameObject( "sound" );
			if ( go == null ) {
				return null;
			}
			source = go.AddComponent<AudioSource>();
			if (source != null) {
				InitAudioSource( source );
				Log.Log.Asset.Print("AudioSource {0} alloced!", source.GetInstanceID() );
			}
			_iSrcAlloced ++;
			return source;
		}

		AudioSource GetAudioSource( )
		{
			AudioSource source = FindFreeSource();

			if (source == null) {
				source = NewAudioSource();
			}

			return source;
		}
		
		/// <summary>
		/// Frees immediately; the object[] overload of OnFreeDelay has the timer callback shape.
		/// </summary>
		void FreeAudioSource( AudioSource src)
		{
			if (src == null) {
				return ;
			}

			OnFreeDelay(src);
		}

		void OnFreeDelay( object[] args )
		{
			AudioSource src = args[ 0 ] as AudioSource;
			OnFreeDelay( src );
		}

		/// <summary>
		/// Stops the source, clears its clip, moves it back to the root origin and drops any follow
		/// component, then pools or destroys it.
		/// </summary>
		void OnFreeDelay(AudioSource src)
		{
			if (src == null) {
				return ;
			}
			
			Log.Log.Asset.Print("AudioSource {0} Freed!", src.GetInstanceID() );
			
			src.Stop();
			src.clip = null;
			
			src.transform.parent = globalRoot;
			src.transform.localPosition = Vector3.zero;
			RemoveFollow( src );

			_iSrcFreed ++;

			if (_bRecycleSoundSource) {
				_listFree.Add (src);
			}
			else {
				GameObject.Destroy(src.gameObject);
			}
		}
		
		void FollowTarget( AudioSource src, Transform parent )
		{
			// Sounds at globalRoot need no follow component.
			if ( parent == globalRoot ) {
				return ;
			}

			FollowTargetTransform follow = src.gameObject.AddComponent<FollowTargetTransform>();
			if (follow == null) {
				return ;
			}
			follow._target = parent;
		}

		void RemoveFollow( AudioSource src )
		{
			FollowTargetTransform follow = src.gameObject.GetComponent<FollowTargetTransform>();
			if (follow == null) {
				return ;
			}

			GameObject.Destroy( follow );
		}
		
		/// <summary>
		/// Runs on every timer tick and leads to UpdateOnceSound.
		/// </summary>
		void OnTimer(object[] args)
		{
			Update();
		}
		
		void Update()
		{
			UpdateOnceSound();
		}
		
		void UpdateOnceWaitSound()
		{
		}

		/// <summary>
		/// Music loops are skipped here; music has its own volume. Each source gets the global value
		/// times its own per-sound factor.
		/// </summary>
		public void SetSoundVolume(float fVolume)
		{
			// Returns early when the value is unchanged.
			if (_fSoundVolume == fVolume) {
				return;
			}
			_fSoundVolume = fVolume;
			// Every one-shot takes the new global value times its own factor.
			foreach( SoundOnceObject b in _listOnce) {
				b.SetVolume(_fSoundVolume);
			}
			
			foreach( SoundLoop s in  _dictSoundLoop.Values) {
				if (s.bMusic) {
					continue;
				}

				s.SetVolume(_fSoundVolume);
			}

		}

		/// <summary>
		/// Only the entry under _nMusicID is updated; with no music, the value is just stored for
		/// the next music start.
		/// </summary>
		public void SetMusicVolume(float fVolume)
		{
			if (_fMusicVolume == fVolume) {
				return;
			}

			_fMusicVolume = fVolume;
			if (_nMusicID == -1) {
				return;
			}
			SoundLoop sl = null;
			if (_dictSoundLoop.TryGetValue(_nMusicID, out sl)){
				sl.SetVolume(_fMusicVolume);
			}
		}
	}

}
