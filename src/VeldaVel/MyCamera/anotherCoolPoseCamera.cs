/*
 * MonoBehaviour on a camera that tracks a rectangle opening sideways to full width over a set
 * time, and hooks the camera's render callbacks. SetDrawRect only stores the rectangle here; it
 * does not change the camera's viewport. After rendering, the image is drawn to the screen through
 * matDraw, and the other callbacks print log lines.
 */
using UnityEngine;
using VeldaVel.Log;

namespace VeldaVel.MyCamera
{
    /// <summary>
    /// 炫酷出招时挂在摄像机上的脚本
    /// </summary>
    public class anotherCoolPoseCamera : MonoBehaviour
    {
        private float _fShowTime = 0;
        private bool _bEnableEnlarge = false;

        public anotherCoolPoseCamera() : base()
        {
        }

        void Start()
        {
        }

        void LateUpdate()
        {
            if (_bEnableEnlarge)
            {
                UpdateShow();
            }
        }

        /// <summary>
        /// 设置显示的矩形区域
        /// </summary>
        /// <param name="rc"></param>
        public void SetDrawRect(Rect rc)
        {
            _rcDraw = rc;
            if (camera == null)
            {
                return;
            }
        }

        /// <summary>
        /// 取得显示矩形区域
        /// </summary>
        /// <returns></returns>
        public Rect GetDrawRect()
        {
            return _rcDraw;
        }

        /// <summary>
        /// 开始展示
        /// </summary>
        public void StartShow(float fTime)
        {
            if (camera == null)
            {
                return;
            }
            if (fTime < 0.0f)
            {
                fTime = 1.0f;
            }

            // Always opens along x, with y and height reset to full: x 0.2, width 0.6 and time 1
            // give speeds of 0.2 and 0.4 per second. A negative time falls back to 1 s.
            float x = _rcDraw.x;
            float w = _rcDraw.width;
            _leftSpeed = x / fTime;
            _widthSpeed = (1.0f - w) / fTime;
            _fShowTime = fTime;
            _fTimePast = 0.0f;
            SetDrawRect(new Rect(x, 0, w, 1));

            _bEnableEnlarge = true;
        }

        /// <summary>
        /// 更新展示
        /// </summary>
        private void UpdateShow()
        {
            if (camera == null)
            {
                return;
            }
            float x = _rcDraw.x - _leftSpeed * Time.deltaTime;
            float w = _rcDraw.width + _widthSpeed * Time.deltaTime;
            _fTimePast += Time.deltaTime;
            // On the last frame the step is dropped and the rectangle snaps to (0,0,1,1).
            if (_fTimePast >= _fShowTime)
            {
                SetDrawRect(new Rect(0, 0, 1, 1));
                _bEnableEnlarge = false;
                return;
            }

            SetDrawRect(new Rect(x, 0, w, 1));
        }

        private void OnPreCull()
        {
            Log.Log.Dfk.Print("OnPreCull");
        }

        private void OnPreRender()
        {
            Log.Log.Dfk.Print("OnPreRender");
        }

        private void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            Graphics.Blit(src, dest);
            // The frame is copied to dest, then dest is drawn to the screen with matDraw, since a
            // null destination in Blit means the screen.
            Graphics.Blit(dest, null, matDraw);
        }

        private void OnPostRender()
        {
            // Prints only while a temporary target texture is held.
            if (_target == null)
            {
                return;
            }
            Log.Log.Dfk.Print("OnPostRender");
        }

        private void ReleaseSrc()
        {
            if (_src == null)
            {
                return;
            }
            // Once the field is cleared, a second call does nothing.
            RenderTexture.ReleaseTemporary(_src);
            _src = null;
        }

        private void ReleaseTarget()
        {
            if (_target == null)
            {
                return;
            }
            // Returns the texture to the temporary pool and detaches it from the camera before
            // clearing the field.
            RenderTexture.ReleaseTemporary(_target);
            camera.targetTexture = null;
            _target = null;
        }

        private void DrawTexture()
        {
            // Draws two flat triangles, red then yellow, in orthographic 0..1 screen coordinates
            // with matDraw's first pass, restoring the matrix afterwards.
            GL.PushMatrix();
            matDraw.SetPass(0);
            GL.LoadOrtho();
            GL.Color(Color.red);


            GL.Begin(GL.TRIANGLES);
            GL.Vertex3(0.25f, 0.1351f, 0.0f);
            GL.Vertex3(0.25f, 0.3f, 0.0f);
            GL.Vertex3(0.5f, 0.3f, 0.0f);
            GL.End();


            GL.Color(Color.yellow);
            GL.Begin(GL.TRIANGLES);
            GL.Vertex3(0.5f, 0.25f, -1);
            GL.Vertex3(0.5f, 0.1351f, -1);
            GL.Vertex3(0.1f, 0.25f, -1);
            GL.End();

            GL.PopMatrix();
        }

        public Material matClip;
        public Material matDraw;

        private RenderTexture _target = null;
        private RenderTexture _src = null;

        private float _leftSpeed;
        private float _widthSpeed;
        private float _fTimePast;
        private Rect _rcDraw;
    }
}
