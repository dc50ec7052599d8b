/*
 * Shared dispatcher that maps super-anim event type names to actions on the playing character, its
 * cameras and the scene. The constructor registers one delegate per name. Handle runs the matching
 * delegate with the SuperAnim as its argument, and names not registered here go to
 * SceneEventHandler. Each character handler reads the anim's controller as a SACGameChar and
 * forwards the event's fields to the matching method, so anims dispatched here need that
 * controller type.
 */
using UnityEngine;
using VeldaVel.TEvent;
using VeldaVel.Scene;
using VeldaVel.MyCamera;

namespace VeldaVel.Anim
{
    public class SAnimEventHandler: Struct.Singleton<SAnimEventHandler>, ITEventHandler
    {
        //event handler
        TEventHandler _handle;
        //construction function
        public SAnimEventHandler()
        {
            // Each name must match what the event's GetTypeName returns, because TEventHandler
            // looks delegates up by that string.
            _handle = new TEventHandler();
            _handle.RegisterHandler("playanim", new TEventHandlerDelegate(OnEvent_PlayAnim));//播动动作
            _handle.RegisterHandler("playeffect", new TEventHandlerDelegate(OnEvent_PlayEffect));//播放特效
            _handle.RegisterHandler("chareffectlayerinherit", new TEventHandlerDelegate(OnEvent_CharEffectLayerInherit));//设置特效是否继承 layer 
            _handle.RegisterHandler("changecamera", new TEventHandlerDelegate(OnEvent_ChangeCamera));//切换相机
            _handle.RegisterHandler("ccameraalign", new TEventHandlerDelegate(OnEvent_CameraAlign));//相机对准
            _handle.RegisterHandler("playsound", new TEventHandlerDelegate(OnEvent_PlaySound));//播放音效

            _handle.RegisterHandler("sendmessage", new TEventHandlerDelegate(OnEvent_ObjectSendMessage));//發送消息
            _handle.RegisterHandler("ssendmessage", new TEventHandlerDelegate(OnEvent_SceneObjSendMessage));//調用場景物件消息

            _handle.RegisterHandler("cpcameralookat", new TEventHandlerDelegate(OnEvent_CPCameraLookAt));
            _handle.RegisterHandler("startcoolpose", new TEventHandlerDelegate(OnEvent_StartCoolPose));
            _handle.RegisterHandler("closecoolpose", new TEventHandlerDelegate(OnEvent_CloseCoolPose));
            _handle.RegisterHandler("coolposeenlarge", new TEventHandlerDelegate(OnEvent_CoolPoseEnlarge));
            _handle.RegisterHandler("coolposeborder", new TEventHandlerDelegate(OnEvent_CoolPoseBorder));
            _handle.RegisterHandler("cpaddchar", new TEventHandlerDelegate(OnEvent_CPAddChar));
            _handle.RegisterHandler("cpremovechar", new TEventHandlerDelegate(OnEvent_CPRemoveChar));
        }

        /// <summary>
        /// Adds or replaces the handler of an event name, beside those set in the constructor.
        /// </summary>
        public void RegisterHandler(string name, TEventHandlerDelegate handle)
        {
            _handle.RegisterHandler(name, handle);
        }

        /// <summary>
        /// Removes every delegate, including those registered in the constructor; afterwards Handle
        /// passes every event to SceneEventHandler.
        /// </summary>
        public void Clear()
        {
            _handle.Clear();
        }

        /// <summary>
        /// Returns the singleton itself, for use wherever an ITEventHandler is needed, such as
        /// BaseSAnimController.Init.
        /// </summary>
        public ITEventHandler GetHandler()
        {
            return this;
        }

        /// <summary>
        /// arg must be the SuperAnim whose frame fired, as SAnimFrame.Triggle passes it. A wrong
        /// event or argument type ends the handler quietly, yet the dispatcher still counts the
        /// event as handled.
        /// </summary>
        private void OnEvent_PlayAnim(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventPlayAnim evePlay = eve as TEventPlayAnim;
            if (sa == null || evePlay == null)
            {
                return;
            }
            SACGameChar con = sa.GetCon() as SACGameChar;
            // fTime is passed on unchanged, including its default of -1 when the XML has no time
            // attribute.
            con.Char_PlayAnim(evePlay.anim, evePlay.fTime);
        }
        /// <summary>
        /// Plays the effect once on the named bone of the anim's character.
        /// </summary>
        private void OnEvent_PlayEffect(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventPlayEffect canim = eve as TEventPlayEffect;
            if (sa == null || canim == null)
            {
                return;
            }
            SACGameChar con = sa.GetCon() as SACGameChar;
            con.Char_PlayEffect(canim.effect, canim.bone);
        }
        /// <summary>
        /// This and the cool-pose handlers below act on the anim's own character, ahead of
        /// SceneEventHandler's versions of the same names.
        /// </summary>
        private void OnEvent_CPCameraLookAt(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventCPCameraLookAt canim = eve as TEventCPCameraLookAt;
            if (sa == null || canim == null)
            {
                return;
            }
            SACGameChar con = sa.GetCon() as SACGameChar;
            con.Char_CoolposeCameraLookAt(canim.boneLookedAt, canim.fDist, canim.vOffset, canim.vEuler);
        }
        /// <summary>
        /// Unlike the other handlers, this one never reads the controller. The SuperAnim check only
        /// guards the argument type, and the camera change is made on the global CameraMgr.
        /// </summary>
        private void OnEvent_ChangeCamera(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventChangeCamera evet = eve as TEventChangeCamera;
            if (sa == null || evet == null)
            {
                return;
            }
            CameraMgr.It.ChangeCamera(evet.camera, evet.mode);
        }
        private void OnEvent_CameraAlign(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventCCameraAlign evet = eve as TEventCCameraAlign;
            if (sa == null || evet == null)
            {
                return;
            }
            SACGameChar con = sa.GetCon() as SACGameChar;
            // The event's align value is passed as the bone argument of Char_CameraAlign.
            con.Char_CameraAlign(evet.camera, evet.align);
        }
        private void OnEvent_StartCoolPose(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventStartCoolPose canim = eve as TEventStartCoolPose;
            if (sa == null || canim == null)
            {
                return;
            }
            SACGameChar con = sa.GetCon() as SACGameChar;
            // The mode is forwarded unchanged: 0, 2 and any other value lead to three different
            // draw rects.
            con.Char_StartCoolPose(canim.mode);
        }
        private void OnEvent_CloseCoolPose(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventCloseCoolPose canim = eve as TEventCloseCoolPose;
            if (sa == null || canim == null)
            {
                return;
            }
            SACGameChar con = sa.GetCon() as SACGameChar;
            // Switches off the camera chosen by the last Char_StartCoolPose.
            con.Char_CloseCoolPose();
        }
        private void OnEvent_CoolPoseEnlarge(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventCoolPoseEnlarge canim = eve as TEventCoolPoseEnlarge;
            if (sa == null || canim == null)
            {
                return;
            }
            SACGameChar con = sa.GetCon() as SACGameChar;
            con.Char_CoolPoseEnlarge(canim.fTime);
        }
        private void OnEvent_CoolPoseBorder(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventCoolPoseBorder canim = eve as TEventCoolPoseBorder;
            if (sa == null || canim == null)
            {
                return;
            }
            SACGameChar con = sa.GetCon() as SACGameChar;
            // The message is a method name sent to the cool-pose side object.
            con.Char_CoolPoseBorder(canim.message);
        }
        private void OnEvent_CPAddChar(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventCPAddChar canim = eve as TEventCPAddChar;
            if (sa == null || canim == null)
            {
                return;
            }
            SACGameChar con = sa.GetCon() as SACGameChar;
            // The name is looked up as a scene parameter, so it can refer to a character other
            // than the anim's own.
            con.Char_CPAddChar(canim.name);
        }
        private void OnEvent_CPRemoveChar(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventCPRemoveChar canim = eve as TEventCPRemoveChar;
            if (sa == null || canim == null)
            {
                return;
            }
            SACGameChar con = sa.GetCon() as SACGameChar;
            con.Char_CPRemoveChar(canim.name);
        }
        private void OnEvent_PlaySound(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventPlaySound canim = eve as TEventPlaySound;
            if (sa == null || canim == null)
            {
                return;
            }
            SACGameChar con = sa.GetCon() as SACGameChar;
            // Plays the sound through the character's sound controller at the event's volume.
            con.Char_PlaySound(canim.soundName, canim.volume);
        }

        private void OnEvent_ObjectSendMessage(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventObjectSendMessage sendMessageEvent = eve as TEventObjectSendMessage;
            if (sa == null || sendMessageEvent == null)
            {
                return;
            }
            SACGameChar con = sa.GetCon() as SACGameChar;
            // A null object name stops at Object_SendMessage, and the event is still counted as
            // handled.
            con.Object_SendMessage(sendMessageEvent.objectName, sendMessageEvent.funcName);    
        }
        private void OnEvent_SceneObjSendMessage(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventSceneObjSendMessage sendMessageEvent = eve as TEventSceneObjSendMessage;
            if (sa == null || sendMessageEvent == null)
            {
                return;
            }
            SACGameChar con = sa.GetCon() as SACGameChar;
            // Passes the object name, the function name and the argument string to the scene
            // controller.
            con.Char_SceneObjSendMessage(sendMessageEvent.objectName, sendMessageEvent.funcName, sendMessageEvent.args);
        }

        private void OnEvent_CharEffectLayerInherit(ITEvent eve, object arg)
        {
            SuperAnim sa = arg as SuperAnim;
            TEventCharEffectLayerInherit layerInheritEvent = eve as TEventCharEffectLayerInherit;
            if (sa == null || layerInheritEvent == null)
            {
                return;
            }
            SACGameChar con = sa.GetCon() as SACGameChar;
            // Forwards the event's flag to the character's effect controller.
            con.Char_SetEffectLayerInherit(layerInheritEvent.bInherit);
        }

        /// <summary>
        /// The order of the two calls matters. TEventHandler.Handle returns true for any registered
        /// name, even when the delegate returns early or throws, so SceneEventHandler only sees
        /// names with no delegate here. Example: a "playanim" event is never passed on, while an
        /// unregistered name always is.
        /// </summary>
        public bool Handle(ITEvent eve, object arg)
        {
            return _handle.Handle(eve, arg) || SceneEventHandler.It.Handle(eve, arg);
        }
    }
}
