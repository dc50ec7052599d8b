/*
 * Lets super-anim frame events act on one game character and on the shared cool-pose camera.
 * SAnimEventHandler reaches these methods by casting the anim's controller to this type.
 * SetGameChar must be called first, because the methods that touch the character dereference it
 * directly. Camera, scene-parameter and layer calls go through the SceneController and CameraMgr
 * singletons, so their effects are global rather than tied to this character.
 */
using UnityEngine;
using VeldaVel.Scene;
using VeldaVel.MyCamera;

namespace VeldaVel.Anim
{
    //superanim controller of game char
    public class SACGameChar : BaseSAnimController
    {
        //game char
        private GameChar _char;
        private bool _bIsSAnim = false;

        //construction function
        public SACGameChar()
        {
        }

        public void SetGameChar(GameChar c)
        {
            _char = c;
        }

        public void PlayAnim(string name, float fSpeed)
        {
        }

        public void SetLoopStateAnim(string state)
        {
        }

        public void Char_PlayAnim(string anim, float fTime = -1f)
        {
            _char.GetAnimCtrl().SAnimCall_PlayAnim(anim, fTime);
        }

        public void Char_PlayEffect(string effect, string bone)
        {
            _char.GetEffectCtrl().PlayOnceEffect(effect, bone, 0f, 1f);
        }

        /// <summary>
        /// Aims the cool-pose camera at a named bone, along the direction the character faces. Does
        /// nothing while the model is missing or when the bone is not found.
        /// </summary>
        public void Char_CoolposeCameraLookAt(string bone, float fDist, Vector3 vOffset, Vector3 euler)
        {
            Transform model = _char.GetModel();
            if (model == null)
            {
                return;
            }
            Transform boneNode = _char.Nodes().FindNode(bone);
            if (boneNode == null)
            {
                return;
            }
            Struct.Singleton<SceneController>.It.Coolpose_Camera_LookAt(boneNode, _char.transform.forward, fDist, vOffset, euler);
        }

        /// <summary>
        /// Aligns the named camera to the character's model root. It is skipped while no model is
        /// loaded.
        /// </summary>
        public void Char_CameraAlign(string camera, string bone)
        {
            Transform model = _char.GetModel();
            if (model == null)
            {
                return;
            }
            Struct.Singleton<SceneController>.It.Camera_Align(camera, model);
        }

        /// <summary>
        /// The mode picks both the source camera and the draw rect. Modes 0 and 2 use the cool-pose
        /// camera scene parameter, and any other value uses the skill cool-pose one. The chosen
        /// camera is stored as the "coolpose" entry of CameraMgr, which the close and enlarge
        /// methods read back.
        /// </summary>
        public void Char_StartCoolPose(int mode)
        {
            if (mode == 0 || mode == 2)
            {
                Struct.Singleton<CameraMgr>.It.GetCamera("coolpose").camera = Struct.Singleton<SceneController>.It.GetParam(SceneParamDefine.sceneparam_coolpose_camera) as UnityEngine.Camera;
            }
            else
            {
                Struct.Singleton<CameraMgr>.It.GetCamera("coolpose").camera = Struct.Singleton<SceneController>.It.GetParam(SceneParamDefine.sceneparam_skillcoolpose_camera) as UnityEngine.Camera;
            }
            UnityEngine.Camera cam = Struct.Singleton<CameraMgr>.It.GetCamera("coolpose").camera;
            if (cam == null)
            {
                return;
            }
            // The camera is switched on before the CoolPoseCamera check, so it stays on even when
            // that component is missing.
            cam.enabled = true;
            CoolPoseCamera cpCamera = cam.GetComponent<CoolPoseCamera>();
            if (cpCamera == null)
            {
                return;
            }
            if (mode == 0)
            {
                // Mode 0 draws a vertical strip 0.45 wide starting at x 0.15. When the attacker
                // side is 1 it starts at x 0.4 instead, so the strip spans 0.4 to 0.85.
                float fLeft = 0.15f;
                float fWidth = 0.45f;
                if (Struct.Singleton<SceneController>.It.GetParam_AttackerSide() == 1)
                {
                    fLeft = 0.4f;
                }
                cpCamera.enabled = true;
                cpCamera.SetDrawRect(new Rect(fLeft, 0f, fWidth, 1f));
            }
            else if (mode == 2)
            {
                // Mode 2 draws a horizontal band 0.45 high, starting at y 0.15.
                float fTop = 0.15f;
                float fHeight = 0.45f;
                cpCamera.enabled = true;
                cpCamera.SetDrawRect(new Rect(0f, fTop, 1f, fHeight));
            }
            else
            {
                // Any other mode draws over the whole view.
                float fTop = 0f;
                float fHeight = 1f;
                cpCamera.enabled = true;
                cpCamera.SetDrawRect(new Rect(0f, fTop, 1f, fHeight));
            }
        }

        /// <summary>
        /// Only switches the camera off; the CoolPoseCamera component keeps its enabled state and
        /// draw rect.
        /// </summary>
        public void Char_CloseCoolPose()
        {
            UnityEngine.Camera cam = Struct.Singleton<CameraMgr>.It.GetCamera("coolpose").camera;
            if (cam == null)
            {
                return;
            }
            cam.enabled = false;
        }

        /// <summary>
        /// Reads back the camera stored by Char_StartCoolPose and starts its CoolPoseCamera show
        /// over fTime.
        /// </summary>
        public void Char_CoolPoseEnlarge(float fTime)
        {
            UnityEngine.Camera cam = Struct.Singleton<CameraMgr>.It.GetCamera("coolpose").camera;
            if (cam == null)
            {
                return;
            }
            CoolPoseCamera cpCamera = cam.GetComponent<CoolPoseCamera>();
            if (cpCamera == null)
            {
                return;
            }
            cpCamera.StartShow(fTime);
        }

        /// <summary>
        /// Sends the message to the cool-pose side object taken from the scene parameters. It does
        /// nothing when that object is absent and raises no error when nothing receives the
        /// message.
        /// </summary>
        public void Char_CoolPoseBorder(string message)
        {
            GameObject sides = Struct.Singleton<SceneController>.It.GetParam(SceneParamDefine.sceneparam_coolpose_side) as GameObject;
            if (sides != null)
            {
                sides.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// The name is a scene-parameter key for a GameChar, which this moves onto the cool-pose
        /// layer. Char_CPRemoveChar puts the character on the player layer, whatever layer it had
        /// before.
        /// </summary>
        public void Char_CPAddChar(string name)
        {
            GameChar c = Struct.Singleton<SceneController>.It.GetParam(name) as GameChar;
            if (c == null)
            {
                return;
            }
            c.SetLayer((int)Define.enumLayerDefine.Layer_CoolPose);
        }

        public void Char_CPRemoveChar(string name)
        {
            GameChar c = Struct.Singleton<SceneController>.It.GetParam(name) as GameChar;
            if (c == null)
            {
                return;
            }
            c.SetLayer((int)Define.enumLayerDefine.Layer_Player);
        }

        /// <summary>
        /// A null object name is ignored here; finding the object and sending the message are left
        /// to TransformUtil.
        /// </summary>
        public void Object_SendMessage(string objectName, string funcName)
        {
            if (objectName == null)
            {
                return;
            }
            VeldaVel.Util.TransformUtil.SendObjectMessage(objectName, funcName);
        }

        public void Char_SceneObjSendMessage(string name, string func, string args)
        {
            Struct.Singleton<SceneController>.It.SceneObjSendMessage(name, func, args);
        }

        public void Char_PlaySound(string soundName, float volume)
        {
            _char.GetSoundCtrl().PlayOnce(soundName, volume);
        }

        public void Char_SetEffectLayerInherit(bool bInherit)
        {
            _char.GetEffectCtrl().SetInheritLayer(bInherit);
        }
    }
}
