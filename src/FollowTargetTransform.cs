/*
 * Copies the target's world position, but not its rotation, onto this object every frame.
 */
using UnityEngine;

public class FollowTargetTransform : MonoBehaviour
{
    public Transform _target = null;
    /// <summary>
    /// LateUpdate runs after Update, so the target's movement in the current frame is already
    /// applied.
    /// </summary>
    private void LateUpdate()
    {
        if (_target == null)
            return;

        try
        {
            transform.position = _target.position;
        }
        catch (System.Exception)
        {
            // If reading or writing the position throws, only this component is removed; the
            // GameObject stays.
            GameObject.Destroy(this);
        }
    }
}
