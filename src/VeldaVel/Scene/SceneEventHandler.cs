/*
 * Turns scene animation events into calls on the camera, effect, audio and scene systems, using
 * one table that maps event type names to handler delegates. The constructor fills a TEventHandler
 * with the built-in handlers. Handle passes an event and an argument through that table.
 * RegisterHandler, Clear and GetHandler all work on the same table. Each handler first requires
 * the argument to be a SuperAnim and the event to be its own event class. It then resolves keys
 * through SceneController.GetParam into transforms, characters, strings or floats, and returns
 * quietly or logs an error when a lookup fails.
 */
using UnityEngine;
using VeldaVel.Anim;
using VeldaVel.TEvent;
using VeldaVel.MyCamera;
using VeldaVel.Manager;
using VeldaVel.Struct;

namespace VeldaVel.Scene
{
    /// <summary>
    /// The full table is built in the constructor, so every built-in name can be dispatched as soon
    /// as an instance exists.
    /// </summary>
    public class SceneEventHandler : Singleton<SceneEventHandler>
    {
        /// <summary>
        /// The one dispatch table shared by Handle, RegisterHandler, Clear and GetHandler; it is
        /// created in the constructor and never replaced.
        /// </summary>
        TEventHandler _handle = null;
        public SceneEventHandler()
        {
            // These names match the strings the event classes return from GetTypeName; for
            // example, TEventSHideChar returns "shidechar" and TEventSCharLineEffect0 returns
            // "scharlineeffect0".
            _handle = new TEventHandler();
            _handle.RegisterHandler("movecamera", OnEvent_MoveCamera);
            _handle.RegisterHandler("scameraalign", OnEvent_CameraAlign);
            _handle.RegisterHandler("scharcameralookat", OnEvent_SCharCameraLookat);
            _handle.RegisterHandler("scharspacecameralookat", OnEvent_SCharSpaceCameraLookat);
            _handle.RegisterHandler("timescale", OnEvent_TimeScale);
            _handle.RegisterHandler("ssendmessage", OnEvent_SceneObjSendMessage);
            _handle.RegisterHandler("shidechar", OnEvent_HideChar);
            _handle.RegisterHandler("splayanim", OnEvent_PlayAnim);
            _handle.RegisterHandler("splayeffect", OnEvent_PlayEffect);
            _handle.RegisterHandler("splayeffectdtime", OnEvent_PlayEffectDTime);
            _handle.RegisterHandler("scharplayanim", OnEvent_CharPlayAnim);
            _handle.RegisterHandler("scharplayeffect", OnEvent_CharPlayEffect);
            _handle.RegisterHandler("scharlineeffect0", OnEvent_CharLineEffect0);
            _handle.RegisterHandler("scharlineeffectdtime", OnEvent_CharLineEffectDTime);
            _handle.RegisterHandler("scharcameraroty", OnEvent_CharCameraRotateY);
            _handle.RegisterHandler("splaysound", OnEvent_PlaySound);
            _handle.RegisterHandler("splaydsound", OnEvent_PlayDSound);
            _handle.RegisterHandler("cpcameralookat", OnEvent_CPCameraLookAt);
            _handle.RegisterHandler("startcoolpose", OnEvent_StartCoolPose);
            _handle.RegisterHandler("closecoolpose", OnEvent_CloseCoolPose);
            _handle.RegisterHandler("coolposeenlarge", OnEvent_CoolPoseEnlarge);
            _handle.RegisterHandler("cpaddchar", OnEvent_CPAddChar);
            _handle.RegisterHandler("cpremovechar", OnEvent_CPRemoveChar);
            _handle.RegisterHandler("coolposeborder", OnEvent_CoolPoseBorder);
        }

        /// <summary>
        /// Adds the entry to the same table that holds the built-in handlers, so later Handle calls
        /// can reach it; what a repeated name does is decided by TEventHandler.
        /// </summary>
        public void RegisterHandler( string name, TEventHandlerDelegate handle )
        {
            _handle.RegisterHandler( name, handle );
        }

        /// <summary>
        /// Works on the one table holding both the built-in and the added handlers, and nothing in
        /// this class registers the built-ins again afterwards.
        /// </summary>
        public void Clear()
        {
            _handle.Clear();
        }

        /// <summary>
        /// Returns the live table itself, so registrations made through the returned reference are
        /// seen by Handle.
        /// </summary>
        public ITEventHandler GetHandler()
        {
            return _handle;
        }

        /// <summary>
        /// The result comes only from the table: true when it reports the event handled, and false
        /// after logging the event's type name. The handlers return void, so one that exits early
        /// on a failed cast or lookup still counts as handled.
        /// </summary>
        public bool Handle( ITEvent eve, object arg )
        {
			if (_handle.Handle(eve, arg) == false) {
				UnityEngine.Debug.Log( "unhandle event:" + eve.GetTypeName() );
				return false;
			}
			
			return true;
        }

        /// <summary>
        /// Moves the named camera toward vTarget at aspeed by setting up its "amoveto" mode and
        /// switching to it; a missing camera or mode ends the call with no change.
        /// </summary>
        void OnEvent_MoveCamera( ITEvent eve, object arg )
        {
            // The SuperAnim argument is only type-checked and never used otherwise. Every handler
            // in this class opens with this same guard and returns silently when either cast
            // yields null.
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventMoveCamera pEvent = eve as TEventMoveCamera;

            if ( pSuperAnim == null || pEvent == null )
            {
                return;
            }

            CameraItem Camera = Singleton<CameraMgr>.It.GetCamera( pEvent.camera );

            if ( Camera == null )
            {
                return;
            }

            // GetMode is looked up by name and cast with as, so a mode under "amoveto" of another
            // class also gives null and stops the call.
            CameraModeAMoveTo cMoveTo = Camera.GetMode( "amoveto" ) as CameraModeAMoveTo;

            if ( cMoveTo == null )
            {
                return;
            }

            // The mode is initialised before ChangeCamera activates it, so it starts with the new
            // target and speed.
            cMoveTo.Init( pEvent.vTarget, pEvent.aspeed );

            Singleton<CameraMgr>.It.GetCamera( pEvent.camera ).ChangeCamera( "amoveto" );
        }

        /// <summary>
        /// Aligns the named camera to a scene transform looked up by the align key; an unresolved
        /// key is logged as an error.
        /// </summary>
        void OnEvent_CameraAlign( ITEvent eve, object arg )
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSCameraAlign pEvent = eve as TEventSCameraAlign;

            if ( pSuperAnim == null || pEvent == null )
            {
                return;
            }

            // GetParam returns untyped values and each lookup casts with as, so a value of the
            // wrong type is treated the same as a missing one.
            Transform target = Singleton<SceneController>.It.GetParam( pEvent.align ) as Transform;

            if ( target == null )
            {
                Debug.LogError( "can not find transform:" + pEvent.align );
                return;
            }

            Singleton<SceneController>.It.Camera_Align( pEvent.camera, target );
        }

        /// <summary>
        /// Resolves the character by key, then a bone inside it by name, and passes that bone, the
        /// character's forward vector, fDist and vEuler to Camera_LookAt, with Vector3.zero as the
        /// offset argument.
        /// </summary>
        void OnEvent_SCharCameraLookat( ITEvent eve, object arg )
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSCharCameraLookAt pEvent = eve as TEventSCharCameraLookAt;

            if ( pSuperAnim == null || pEvent == null )
            {
                return;
            }

            GameChar Target = Singleton<SceneController>.It.GetParam( pEvent.gamechar ) as GameChar;

            if ( Target == null )
            {
                return;
            }

            Transform tran = Target.Nodes().FindNode( pEvent.boneLookedAt );

            if ( tran == null )
            {
                return;
            }

            Singleton<SceneController>.It.Camera_LookAt( pEvent.camera, tran, Target.transform.forward, pEvent.fDist, Vector3.zero, pEvent.vEuler );
        }

        /// <summary>
        /// Passes the character's transform and the event's vSrc and vDst vectors to
        /// Camera_LookAtInSpace; only the character lookup can stop it here.
        /// </summary>
        void OnEvent_SCharSpaceCameraLookat( ITEvent eve, object arg )
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSCharSpaceCameraLookAt pEvent = eve as TEventSCharSpaceCameraLookAt;

            if ( pSuperAnim == null || pEvent == null )
            {
                return;
            }

            GameChar gameChar = Singleton<SceneController>.It.GetParam( pEvent.gamechar ) as GameChar;

            if ( gameChar == null )
            {
                return;
            }

            Singleton<SceneController>.It.Camera_LookAtInSpace( pEvent.camera, gameChar.transform, 
				pEvent.vSrc, pEvent.vDst );
        }

        /// <summary>
        /// Hides a character by deactivating only the game object of its model transform; nothing
        /// in this class turns the model back on.
        /// </summary>
        void OnEvent_HideChar( ITEvent eve, object arg )
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSHideChar pEvent = eve as TEventSHideChar;

            if ( pSuperAnim == null || pEvent == null )
                return;

            GameChar target = Singleton<SceneController>.It.GetParam( pEvent.name ) as GameChar;
            if ( target == null )
                return;

            if ( target.tranModel == null )
                return;

            target.tranModel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Sets Unity's global time scale, which affects every scaled-time update in the game, not
        /// only this animation; 0 freezes scaled time, and the value holds until something sets it
        /// again.
        /// </summary>
        void OnEvent_TimeScale(ITEvent eve, object arg)
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventTimeScale pEvent = eve as TEventTimeScale;

            if (pSuperAnim == null || pEvent == null)
                return;

			Time.timeScale = pEvent.fScale;
        }

        /// <summary>
        /// Plays a legacy Animation clip on a transform resolved by key; an unknown key and a
        /// transform without an Animation component are both logged as errors.
        /// </summary>
        void OnEvent_PlayAnim( ITEvent eve, object arg )
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSPlayAnim pEvent = eve as TEventSPlayAnim;

            if ( pSuperAnim == null || pEvent == null )
            {
                return;
            }

            Transform target = Singleton<SceneController>.It.GetParam( pEvent.target ) as Transform;

            if ( target == null )
            {
                Debug.LogError( "can not find transform:" + pEvent.target );
                return;
            }

            if ( target.animation == null )
            {
                Debug.LogError( "transform " + pEvent.target + " has not animation!" );
                return;
            }

            target.animation.Play( pEvent.anim );
        }

        /// <summary>
        /// Plays a one-shot effect on the transform resolved by the target key, with three cases.
        /// With no armtarget, the effect plays at the target. If armtarget resolves, the offset
        /// from the target to that transform is passed as well. If armtarget does not resolve, the
        /// handler falls back to the plain call.
        /// </summary>
        void OnEvent_PlayEffect( ITEvent eve, object arg )
        { 
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSPlayEffect pEvent = eve as TEventSPlayEffect;

            if ( pSuperAnim == null || pEvent == null )
            {
                return;
            }

            Transform target = Singleton<SceneController>.It.GetParam( pEvent.target ) as Transform;

            if ( target == null )
            {
                Debug.LogError( "can not find transform:" + pEvent.target );
                return;
            }

            if ( string.IsNullOrEmpty( pEvent.armtarget ) == true )
            {
                Singleton<EffectManager>.It.GetGlobalCtrl().PlayOnceEffect( pEvent.effect, target, pEvent.life );
            }
            else
            {
                Transform armTransform = Singleton<SceneController>.It.GetParam(pEvent.armtarget) as Transform;
                if (armTransform == null)
                {
                    Singleton<EffectManager>.It.GetGlobalCtrl().PlayOnceEffect(pEvent.effect, target, pEvent.life);
                    return;
                }

                // For example, an arm at (2,1,0) and a target at (0,1,0) give a relativePos of
                // (2,0,0).
                Vector3 relativePos = armTransform.position - target.position;
                 Singleton<EffectManager>.It.GetGlobalCtrl().PlayOnceEffect2(pEvent.effect, target, relativePos, pEvent.life);
            }  

        }
        //播放某个时间特效
        void OnEvent_PlayEffectDTime(ITEvent eve, object arg)
        {
            // Follows the same three cases as OnEvent_PlayEffect, but the effect's lifetime comes
            // from a scene parameter instead of the event.
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSPlayEffectDTime pEvent = eve as TEventSPlayEffectDTime;

            if (pSuperAnim == null || pEvent == null)
            {
                return;
            }

            Transform target = Singleton<SceneController>.It.GetParam(pEvent.target) as Transform;

            if (target == null)
            {
                Debug.LogError("can not find transform:" + pEvent.target);
                return;
            }

            // The event holds only a key, and this is an unboxing cast, so the parameter must be a
            // boxed float; a null value or a boxed int or double throws instead of returning.
            float dtime = (float)Singleton<SceneController>.It.GetParam(pEvent.dtime);

            if (string.IsNullOrEmpty(pEvent.armtarget) == true)
            {
                Singleton<EffectManager>.It.GetGlobalCtrl().PlayOnceEffect(pEvent.effect, target, dtime);
            }
            else
            {
                Transform armTransform = Singleton<SceneController>.It.GetParam(pEvent.armtarget) as Transform;
                if (armTransform == null)
                {
                    Singleton<EffectManager>.It.GetGlobalCtrl().PlayOnceEffect(pEvent.effect, target, dtime);
                    return;
                }

                Vector3 relativePos = armTransform.position - target.position;
                Singleton<EffectManager>.It.GetGlobalCtrl().PlayOnceEffect2(pEvent.effect, target, relativePos, dtime);
            }

        }




        /// <summary>
        /// Plays the named animation through the character's own animation controller; a missing
        /// character is skipped without logging.
        /// </summary>
        void OnEvent_CharPlayAnim( ITEvent eve, object arg )
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSCharPlayAnim pEvent = eve as TEventSCharPlayAnim;

            if ( pSuperAnim == null || pEvent == null )
            {
                return;
            }

            GameChar target = Singleton<SceneController>.It.GetParam( pEvent.target ) as GameChar;

            if ( target == null )
            {
                return;
            }

            target.GetAnimCtrl().PlayAnim( pEvent.anim );
        }

        /// <summary>
        /// Plays a one-shot effect through the character's effect controller, using the event's
        /// bind name and life; a missing character is skipped without logging.
        /// </summary>
        void OnEvent_CharPlayEffect( ITEvent eve, object arg )
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSCharPlayEffect pEvent = eve as TEventSCharPlayEffect;

            if ( pSuperAnim == null || pEvent == null )
            {
                return;
            }

            GameChar target = Singleton<SceneController>.It.GetParam( pEvent.target ) as GameChar;

            if ( target == null )
            {
                return;
            }

            target.GetEffectCtrl().PlayOnceEffect( pEvent.effect, pEvent.bind, pEvent.life );
        }

        /// <summary>
        /// Plays three effects from a bone on a character to a scene transform: a start effect at
        /// the bone aimed at the destination, a line effect between them, and an end effect at the
        /// destination, all with one life.
        /// </summary>
        void OnEvent_CharLineEffect0( ITEvent eve, object arg )
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSCharLineEffect0 pEvent = eve as TEventSCharLineEffect0;

            if ( pSuperAnim == null || pEvent == null )
            {
                return;
            }

            // The destination is checked before the character, so when both keys fail, only the
            // destination error is logged.
            Transform dst_tran = Singleton<SceneController>.It.GetParam( pEvent.dstt ) as Transform;
            if ( dst_tran == null )
            {
                Debug.LogError( "can not find transform:" + pEvent.dstt );
                return;
            }

            GameChar target = Singleton<SceneController>.It.GetParam( pEvent.gamechar ) as GameChar;
            if ( target == null )
            {
                Debug.LogError( "can not find char:" + pEvent.gamechar );
                return;
            }

            Transform src_tran = target.Nodes().FindNode( pEvent.srcbone );

            // With the bone at (0,1,0) and the destination at (0,1,5), dir becomes (0,0,5). If the
            // bone is not found, the start effect is skipped while the line and end effects still
            // play.
            Vector3 dir = Vector3.forward;
            if ( src_tran != null )
            {
                dir = dst_tran.position - src_tran.position;
                target.GetEffectCtrl().PlayOnceEffect2( pEvent.start, src_tran, dir, pEvent.life );
            }

            // The line effect receives the bone name rather than the found transform, so it is
            // requested even when FindNode returned null.
            target.GetEffectCtrl().PlayLineEffect( pEvent.line, pEvent.srcbone, dst_tran, pEvent.life);
            target.GetEffectCtrl().PlayOnceEffect( pEvent.end, dst_tran, pEvent.life );
        }

        /// <summary>
        /// Runs the same three-effect sequence as OnEvent_CharLineEffect0, with every effect's
        /// duration read from the scene parameter named by dtime.
        /// </summary>
        void OnEvent_CharLineEffectDTime( ITEvent eve, object arg )
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSCharLineEffectDTime pEvent = eve as TEventSCharLineEffectDTime;

            if ( pSuperAnim == null || pEvent == null )
            {
                return;
            }

            Transform dst_tran = Singleton<SceneController>.It.GetParam( pEvent.dstt ) as Transform;
            if ( dst_tran == null )
            {
                Debug.LogError( "can not find transform:" + pEvent.dstt );
                return;
            }

            // This is read before the character lookup, so a parameter that is not a boxed float
            // throws even when the character key would also have failed.
            float dtime = (float)Singleton<SceneController>.It.GetParam( pEvent.dtime );

            GameChar target = Singleton<SceneController>.It.GetParam( pEvent.gamechar ) as GameChar;
            if ( target == null )
            {
                Debug.LogError( "can not find char:" + pEvent.gamechar );
                return;
            }

            Transform src_tran = target.Nodes().FindNode( pEvent.srcbone );

            Vector3 dir = Vector3.forward;
            if ( src_tran != null )
            {
                dir = dst_tran.position - src_tran.position;
                target.GetEffectCtrl().PlayOnceEffect2( pEvent.start, src_tran, dir, dtime );
            }

			target.GetEffectCtrl().PlayLineEffect( pEvent.line, pEvent.srcbone, dst_tran, dtime);
            target.GetEffectCtrl().PlayOnceEffect( pEvent.end, dst_tran, dtime );
        }

        /// <summary>
        /// Passes the object name, function name and arguments to SceneController unchanged; no
        /// lookup or check happens here.
        /// </summary>
        void OnEvent_SceneObjSendMessage(ITEvent eve, object arg)
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSceneObjSendMessage pEvent = eve as TEventSceneObjSendMessage;
            if (pSuperAnim == null || pEvent == null)
            {
                return;
            }

            Singleton<SceneController>.It.SceneObjSendMessage(pEvent.objectName, pEvent.funcName, pEvent.args);
        }

        /// <summary>
        /// Spins the named camera around the character's current position about world up at
        /// fAngleSpeed, through the camera's "Rotate" mode.
        /// </summary>
        void OnEvent_CharCameraRotateY(ITEvent eve, object arg)
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSCharCameraRotateY pEvent = eve as TEventSCharCameraRotateY;

            if (pSuperAnim == null || pEvent == null)
            {
                return;
            }

            GameChar target = Singleton<SceneController>.It.GetParam(pEvent.target) as GameChar;
            if (target == null)
            {
                Debug.LogError("can not find char:" + pEvent.target);
                return;
            }

            CameraItem Camera = Singleton<CameraMgr>.It.GetCamera(pEvent.camera);

            if (Camera == null)
            {
                return;
            }

            CameraModeRotate cRotate = Camera.GetMode("Rotate") as CameraModeRotate;

            if (cRotate == null)
            {
                return;
            }

            // The centre is passed as a Vector3 value taken at this moment, not the transform. As
            // with the move mode, Init runs before ChangeCamera switches to the mode.
            cRotate.Init(target.transform.position, Vector3.up, pEvent.fAngleSpeed);

            Camera.ChangeCamera("Rotate");
        }

        /// <summary>
        /// Plays a sound named directly in the event at the event's volume.
        /// </summary>
        void OnEvent_PlaySound(ITEvent eve, object arg)
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSPlaySound pEvent = eve as TEventSPlaySound;

            if (pSuperAnim == null || pEvent == null)
            {
                return;
            }

            AudioManager.It.PlayOnce(pEvent.sound, pEvent.volume);
        }

        /// <summary>
        /// Unlike OnEvent_PlaySound, the event holds a key, and the sound name is the string stored
        /// under it; a missing or non-string value skips playback silently.
        /// </summary>
        void OnEvent_PlayDSound(ITEvent eve, object arg)
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventSPlayDSound pEvent = eve as TEventSPlayDSound;

            if (pSuperAnim == null || pEvent == null)
            {
                return;
            }

            string sound = Singleton<SceneController>.It.GetParam(pEvent.sound) as string;
            if (sound == null)
            {
                return;
            }
            AudioManager.It.PlayOnce(sound, pEvent.volume);
        }
		
		/// <summary>
		/// This handler and the cool-pose ones after it only forward event fields to the matching
		/// SceneController calls; the order of start, add, enlarge, border, remove and close comes
		/// from the event sequence.
		/// </summary>
		void OnEvent_StartCoolPose(ITEvent eve, object arg)
		{
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventStartCoolPose pEvent = eve as TEventStartCoolPose;

            if (pSuperAnim == null || pEvent == null)
            {
                return;
            }
			
			Singleton<SceneController>.It.StartCoolPose(pEvent.mode);
		}
		
		void OnEvent_CloseCoolPose(ITEvent eve, object arg)
		{
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventCloseCoolPose pEvent = eve as TEventCloseCoolPose;

            if (pSuperAnim == null || pEvent == null)
            {
                return;
            }
			
			Singleton<SceneController>.It.CloseCoolPose();
		}
		
		void OnEvent_CoolPoseEnlarge(ITEvent eve, object arg)
		{
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventCoolPoseEnlarge pEvent = eve as TEventCoolPoseEnlarge;

            if (pSuperAnim == null || pEvent == null)
            {
                return;
            }
			
			Singleton<SceneController>.It.CoolPoseEnlarge(pEvent.fTime);
		}		

        void OnEvent_CoolPoseBorder(ITEvent eve, object arg)
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventCoolPoseBorder pEvent = eve as TEventCoolPoseBorder;

            if (pSuperAnim == null || pEvent == null)
            {
                return;
            }

            Singleton<SceneController>.It.CoolPoseBorder(pEvent.message);
        }
		
		void OnEvent_CPAddChar(ITEvent eve, object arg)
		{
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventCPAddChar pEvent = eve as TEventCPAddChar;

            if (pSuperAnim == null || pEvent == null)
            {
                return;
            }
			
			Singleton<SceneController>.It.CPAddChar(pEvent.name);
		}
		
		void OnEvent_CPRemoveChar(ITEvent eve, object arg)
		{
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventCPRemoveChar pEvent = eve as TEventCPRemoveChar;

            if (pSuperAnim == null || pEvent == null)
            {
                return;
            }
			
			Singleton<SceneController>.It.CPRemoveChar(pEvent.name);
		}

        /// <summary>
        /// Passes the character key, bone name, distance, offset and euler angles unchanged to
        /// SceneController.CoolposeCameraLookAt.
        /// </summary>
        void OnEvent_CPCameraLookAt( ITEvent eve, object arg )
        {
            SuperAnim pSuperAnim = arg as SuperAnim;
            TEventCPCameraLookAt pEvent = eve as TEventCPCameraLookAt;

            if ( pSuperAnim == null || pEvent == null )
            {
                return;
            }

            Singleton<SceneController>.It.CoolposeCameraLookAt( pEvent.name, pEvent.boneLookedAt, pEvent.fDist, pEvent.vOffset, pEvent.vEuler );
        }
    }
}
