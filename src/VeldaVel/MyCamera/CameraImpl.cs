/*
 * Sets a camera's world position, either through its Transform or through the Camera, which
 * forwards to its transform.
 */
using UnityEngine;

namespace VeldaVel.MyCamera
{
    public class CameraImpl
    {
        public static void SetCameraPosition(Transform camera, Vector3 vPos)
        {
            camera.position = vPos;
        }

        public static void SetCameraPosition(Camera camera, Vector3 vPos)
        {
            SetCameraPosition(camera.transform, vPos);
        }
    }
}
