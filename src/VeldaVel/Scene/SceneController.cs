/*
 * A scene-wide singleton keeps a string-keyed parameter store, filled through SetParam, and drives
 * the scene's cameras and "cool pose" shots from it. The camera and cool pose methods read from
 * that store: attacker side, characters, cameras and the border object are looked up by key before
 * anything is changed. The camera helpers set up a mode on a named CameraMgr camera and then
 * switch to it. StartCoolPose attaches a stored camera to the "coolpose" item, enables it and sets
 * a draw rect by mode, while CloseCoolPose uses the remembered mode to undo the engine plugin
 * notification. Update only forwards to sceneAnim, so scene animation advances only when something
 * calls it.
 */
using UnityEngine;
using VeldaVel.Struct;
using VeldaVel.Engine;
using System.Collections.Generic;
using VeldaVel.MyCamera;
using VeldaVel.Skill;
using VeldaVel.Anim;

namespace VeldaVel.Scene
{
    /// <summary>
    /// 一些在场景中不用绑定的功能，最好放在这里
    /// 这样不用绑定到物件上
    /// 并且一个场景只能存在唯一的控制器
    /// </summary>
    public class SceneController : Singleton<SceneController>
    {
        /// <summary>
        /// Assigned only by InitImplement; a null argument there leaves any earlier implementation
        /// in place.
        /// </summary>
        ISceneImplement     _impl;
        /// <summary>
        /// Written by StartCoolPose before its camera null check, so it changes even when the start
        /// exits early; the default 0 makes CloseCoolPose treat an unstarted pose as a full one.
        /// </summary>
        int _lastCoolPoseMode;

        /// 场景动画控制
        public BaseSAnimController sceneAnim = new BaseSAnimController();

        public SceneController()
        {
            // Uses the same event handler that InitImplement later registers with the
            // implementation, so both share one handler.
            sceneAnim.Init(Singleton<SceneEventHandler>.It.GetHandler());
        }	

        public void InitImplement( ISceneImplement impl )
        {
            if( impl == null )
                return;
            _impl = impl;
            _impl.RegisterTEventProcessor( Singleton<SceneEventHandler>.It.GetHandler() );
        }

        #region camera
        /// <summary>
        ///  酷炫镜头
        /// </summary>
        /// <param name="target">锁定的物体</param>
        /// <param name="vForward">观察方向</param>
        /// <param name="fDist">距离</param>
        /// <param name="euler">旋转角度</param>
        public void Coolpose_Camera_LookAt(Transform target, Vector3 vForward, float fDist, Vector3 vOffset, Vector3 euler)
        {
            // The as cast yields null when the "lookat" mode is missing or of another type, and
            // then nothing changes.
            CameraModeLookAt mode = Singleton<CameraMgr>.It.GetCamera("coolpose").GetMode("lookat") as CameraModeLookAt;
            if (mode == null)
            {
                return;
            }

            int iAttackerSide = GetParam_AttackerSide();
            // For attacker side 1 the shot is mirrored by negating x and z: euler (10, 30, 5)
            // becomes (-10, 30, -5), while y is kept.
            if (iAttackerSide == 1)
            {
                euler.x = -euler.x;
                euler.z = -euler.z;
            }

            mode.Init(target, vForward, fDist, euler, true);
            Singleton<CameraMgr>.It.ChangeCamera("coolpose", "lookat");
        }

        public void Camera_LookAtInSpace(string camera, Transform space, Vector3 vSrc, Vector3 vDst)
        {
            UnityEngine.Camera cameraImp = Singleton<CameraMgr>.It.GetCamera(camera).camera;
            if (cameraImp == null)
                return;
            // vSrc and vDst are local to space; the camera is moved to the first world point and
            // turned to face the second.
            Matrix4x4 spaceMat = space.localToWorldMatrix;
            Vector3 p1 = spaceMat.MultiplyPoint(vSrc);
            Vector3 p2 = spaceMat.MultiplyPoint(vDst);
            cameraImp.transform.position = p1;
            cameraImp.transform.LookAt(p2);	

        }

        public void Camera_LookAtInSpace(string camera, Matrix4x4 space, Vector3 vSrc, Vector3 vDst)
        {
            UnityEngine.Camera cameraImp = Singleton<CameraMgr>.It.GetCamera(camera).camera;
            if (cameraImp == null)
                return;
            // Same as the Transform overload, but the caller supplies the local-to-world matrix
            // directly.
            Matrix4x4 spaceMat = space;
            Vector3 p1 = spaceMat.MultiplyPoint(vSrc);
            Vector3 p2 = spaceMat.MultiplyPoint(vDst);
            cameraImp.transform.position = p1;
            cameraImp.transform.LookAt(p2);	
        }
        public void Camera_LookAt(string camera, Transform target, Vector3 vForward, float fDist, Vector3 vOffset, Vector3 euler)
        {
            // Like Coolpose_Camera_LookAt but for any named camera and without the attacker-side
            // mirroring.
            CameraModeLookAt mode = Singleton<CameraMgr>.It.GetCamera(camera).GetMode("lookat") as CameraModeLookAt;
            if (mode == null)
            {
                return;
            }
            mode.Init(target, vForward, fDist, euler, true);
            Singleton<CameraMgr>.It.ChangeCamera(camera, "lookat");
        }

        /// <summary>
        ///  摄像机对齐
        /// </summary>
        /// <param name="camera">摄像机名称</param>
        /// <param name="tran">参考Transform</param>
        public void Camera_Align(string camera, Transform tran)
        {
            CameraItem item = Singleton<CameraMgr>.It.GetCamera(camera);
            if (item == null)
                return;
            CameraModeAlign mode = item.GetMode("align") as CameraModeAlign;
            if (mode == null)
                return;
            mode.Init(tran);
            // Switches through the CameraItem itself rather than through CameraMgr.ChangeCamera.
            item.ChangeCamera("align");
        }
		#endregion

		public void SceneObjSendMessage(string name,string func,string args)
		{
			// The name is a key in the parameter store; only GameObject values are used, and
			// DontRequireReceiver keeps a missing method from raising an error.
			GameObject obj = GetParam(name) as GameObject;
			if (obj == null) {
				return;
			}
			obj.SendMessage(func, args, SendMessageOptions.DontRequireReceiver);
		}

        /// <summary>
        /// 记录参数
        /// </summary>
        private Dictionary<string, object> _params = new Dictionary<string, object>();

        /// <summary>
        /// 获得攻击者阵营
        /// </summary>
        /// <returns></returns>
        public int GetParam_AttackerSide()
        {
            object obj = GetParam(SceneParamDefine.sceneparam_attackerside);
            if (obj == null)
            {
                // A stored value that is not a boxed int makes the cast below throw.
                return 0;   // 默认是0阵营的
            }
            return (int)obj;
        }

        public GameChar GetParam_Attacker()
        {
            // Returns null both for a missing key and for a value of another type.
            return GetParam(SceneParamDefine.sceneparam_attacker) as GameChar;
        }

        public GameChar GetParam_Target()
        {
            return GetParam(SceneParamDefine.sceneparam_target) as GameChar;
        }

        public void SetParam(string key, object v)
        {
            // Adds or replaces; storing null makes GetParam behave as if the key were missing.
            _params[key] = v;
        }

        public object GetParam(string key)
        {
            object v;
            if (_params.TryGetValue(key, out v))
            {
                return v;
            }
            return null;
        }

        public void Update()
        {
            sceneAnim.Update();
        }

        private bool IsMiniCoolpose(int mode)
        {
            // Mode 1 is the mini cool pose; it uses the skill camera and does not notify the
            // engine plugin.
            return mode == 1;
        }

        public void StartCoolPose( int mode )
        {
            if (!IsMiniCoolpose(mode))
            {
                // A missing camera parameter sets the item's camera to null, and the method then
                // returns after recording the mode.
                Singleton<CameraMgr>.It.GetCamera("coolpose").camera = Singleton<SceneController>.It.GetParam(SceneParamDefine.sceneparam_coolpose_camera) as UnityEngine.Camera;
            }
            else
            {
                Singleton<CameraMgr>.It.GetCamera("coolpose").camera = Singleton<SceneController>.It.GetParam(SceneParamDefine.sceneparam_skillcoolpose_camera) as UnityEngine.Camera;
            }
            _lastCoolPoseMode = mode;

            UnityEngine.Camera camera = Singleton<CameraMgr>.It.GetCamera("coolpose").camera;
            if (camera == null)
                return;

            // 这里强制覆盖
            camera.enabled = true;

            // 酷炫镜头模式隐藏简略界面，且不采用普通特效模式
            if (!IsMiniCoolpose(mode))
            {
                Singleton<Engine.Engine>.It.Plugin.OnCoolposeEnabled(true);
            }

            CoolPoseCamera cpc = camera.GetComponent<CoolPoseCamera>();
            if (cpc == null)
            {
                return;
            }

            // Mode 0 draws from x 0.15 to 0.6 with full height; for attacker side 1, x becomes
            // 0.4, so the rect spans 0.4 to 0.85.
            if (mode == 0)
            {
                float x = 0.15f;
                float w = 0.45f;
                int iAttackerSide = Singleton<SceneController>.It.GetParam_AttackerSide();
                if (iAttackerSide == 1)
                {
                    x = 0.4f;
                }
                cpc.enabled = true;
                cpc.SetDrawRect(new Rect(x, 0.0f, w, 1.0f ));
            }
            else if (mode == 2)
            {
                // Mode 2 is a full-width band from y 0.15 to 0.6.
                float y = 0.15f;
                float h = 0.45f;
                cpc.enabled = true;
                cpc.SetDrawRect(new Rect(0 , y , 1, h));
            }
            else
            {
                // Every other mode, mini mode 1 included, draws over the full rect.
                float x = 0.0f;
                float w = 1.0f;
                cpc.enabled = true;
                cpc.SetDrawRect(new Rect(x, 0.0f, w, 1.0f));
            }
        }

        public void CloseCoolPose()
        {
            // Only the camera is disabled; the CoolPoseCamera component keeps whatever enabled
            // state StartCoolPose gave it.
            UnityEngine.Camera camera = Singleton<CameraMgr>.It.GetCamera("coolpose").camera;
            if (camera == null )
                return;

            // 这里强制覆盖
            camera.enabled = false;
            // Mirrors StartCoolPose, so the plugin gets false only if the last start sent true.
            if (!IsMiniCoolpose(_lastCoolPoseMode))
            {
                Singleton<Engine.Engine>.It.Plugin.OnCoolposeEnabled(false);
            }
        }

        public void CoolPoseEnlarge(float fTime)
        {
            UnityEngine.Camera camera = Singleton<CameraMgr>.It.GetCamera("coolpose").camera;
            if (camera == null)
                return ;

            CoolPoseCamera cpc = camera.GetComponent<CoolPoseCamera>();
            if (cpc == null)
            {
                return;
            }
            // Silently does nothing when the cool pose camera or its CoolPoseCamera component is
            // absent.
            cpc.StartShow(fTime);	
        }

        /// <summary>
        /// 发消息控制上下边框显示
        /// </summary>
        public void CoolPoseBorder(string message)
        {
            // The message is sent as a method name with no argument to the object stored under the
            // border key.
            GameObject o = Singleton<SceneController>.It.GetParam(SceneParamDefine.sceneparam_coolpose_side) as GameObject;
            if (o != null)
            {
                o.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// 酷炫镜头的角色
        /// </summary>
        public void CPAddChar(string name)
        {
            GameChar gc = Singleton<SceneController>.It.GetParam(name) as GameChar;
            if (gc == null)
                return ;
            // The stored character is moved to the cool pose layer; CPRemoveChar always restores
            // the Player layer, not the previous one.
            gc.SetLayer((int)Define.enumLayerDefine.Layer_CoolPose);
        }
        public void CPRemoveChar(string name)
        {
            GameChar gc = Singleton<SceneController>.It.GetParam(name) as GameChar;
            if (gc == null)
                return;
            gc.SetLayer((int)Define.enumLayerDefine.Layer_Player);

        }

        public void CoolposeCameraLookAt(string name, string bone, float fDist, Vector3 vOffset, Vector3 euler)
        {
            GameChar gc = Singleton<SceneController>.It.GetParam(name) as GameChar;
            if (gc == null)
                return;
            // The model is only checked for presence; the camera targets the bone found through
            // Nodes().FindNode.
            Transform model = gc.GetModel();
            if (model == null)
                return;
            Transform tranBone = gc.Nodes().FindNode(bone);
            if (tranBone == null)
                return;
            // The view direction is the character root's forward, not the bone's.
            Singleton<SceneController>.It.Coolpose_Camera_LookAt(tranBone, gc.transform.forward, fDist, vOffset, euler);
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class SceneParamDefine
    {
        /// <summary>
        /// These constants are the keys that SetParam callers and the getters above must agree on;
        /// this class reads neither targetside nor skillcoolpose_ui.
        /// </summary>
        public const string sceneparam_attacker = "attacker";//攻击者
        public const string sceneparam_target = "target";	//目标
        public const string sceneparam_attackerside = "attside";	// 攻击者阵营
        public const string sceneparam_targetside = "tarside";	// 目标阵营
        public const string sceneparam_coolpose_side = "coolpose_sides";	// 酷炫镜头上下边框控制
        public const string sceneparam_skillcoolpose_ui = "skillcoolpose_ui";	// 酷炫镜头UI特效
        public const string sceneparam_coolpose_camera = "coolpose_camera"; //保存酷炫镜头摄像机
        public const string sceneparam_skillcoolpose_camera = "skillcoolpose_camera"; //保存技能酷炫镜头摄像机

        public SceneParamDefine() { }
    }
}
