/*
 * MonoBehaviour on a camera that opens its viewport from a partial rectangle to the full screen
 * over a set time. SetDrawRect stores a rectangle and applies it to the camera on the same
 * GameObject. StartShow then picks an axis and per-second speeds from the stored rectangle, and
 * LateUpdate steps the rectangle each frame until time is up, when it snaps to (0,0,1,1).
 */
using UnityEngine;

namespace VeldaVel.MyCamera
{
    /// <summary>
    /// 炫酷出招时挂在摄像机上的脚本
    /// </summary>
    public class CoolPoseCamera : MonoBehaviour
    {
        private float _fShowTime = 0;
        private bool _bEnableEnlarge = false;

        public CoolPoseCamera()
            : base()
        {

        }

        void Start()
        {
        }

        void LateUpdate()
        {
            if (_bEnableEnlarge)
            {
                if (_bXEnarge)
                {
                    UpdateXShow();
                }
                else
                {
                    UpdateYShow();
                }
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
            camera.rect = rc;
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
            // A negative time falls back to 1 s. The rectangle to open from must already be set
            // with SetDrawRect.
            if (fTime < 0.0f)
            {
                fTime = 1.0f;
            }

            // A nonzero x opens sideways and resets y and height to full; otherwise it opens
            // vertically and resets x and width to full.
            if (_rcDraw.x != 0)
            {
                //看来是沿着X轴来拉应用的
                _bXEnarge = true;
                float x = _rcDraw.x;
                float w = _rcDraw.width;
                // x falls to 0 while width grows to 1. Example: x 0.25, width 0.5 and time 0.5
                // give speeds of 0.5 and 1 per second. After 0.25 s, x is 0.125 and width 0.75, so
                // the right edge has moved from 0.75 to 0.875.
                _leftSpeed = x / fTime;
                _widthSpeed = (1.0f - w) / fTime;
                _fShowTime = fTime;
                _fTimePast = 0.0f;
                SetDrawRect(new Rect(x, 0, w, 1));
            }
            else
            {
                //_rcDraw.x等于0
                _bXEnarge = false;
                float y = _rcDraw.y;
                float h = _rcDraw.height;
                _topSpeed = y / fTime;
                _heightSpeed = (1.0f - h) / fTime;
                _fShowTime = fTime;
                _fTimePast = 0.0f;
                SetDrawRect(new Rect(0, y, 1, h));
            }

            _bEnableEnlarge = true;
        }

        /// <summary>
        /// 更新展示
        /// </summary>
        private void UpdateXShow()
        {
            if (camera == null)
            {
                return;
            }
            float x = _rcDraw.x - _leftSpeed * Time.deltaTime;
            float w = _rcDraw.width + _widthSpeed * Time.deltaTime;
            _fTimePast += Time.deltaTime;
            // The step is computed first but dropped on the final frame, which snaps to full and
            // stops the updates.
            if (_fTimePast >= _fShowTime)
            {
                SetDrawRect(new Rect(0, 0, 1, 1));
                _bEnableEnlarge = false;
                return;
            }

            SetDrawRect(new Rect(x, 0, w, 1));
        }

        /// <summary>
        /// 更新展示
        /// </summary>
        private void UpdateYShow()
        {
            if (camera == null)
            {
                return;
            }
            float y = _rcDraw.y - _topSpeed * Time.deltaTime;
            float h = _rcDraw.height + _heightSpeed * Time.deltaTime;
            _fTimePast += Time.deltaTime;
            if (_fTimePast >= _fShowTime)
            {
                SetDrawRect(new Rect(0, 0, 1, 1));
                _bEnableEnlarge = false;
                return;
            }

            SetDrawRect(new Rect(0, y, 1, h));
        }


        private bool _bXEnarge;
        private float _leftSpeed;
        private float _widthSpeed;
        private float _topSpeed;
        private float _heightSpeed;
        private float _fTimePast;
        private Rect _rcDraw;
    }
}
