/*
 * Moves the attached object smoothly after a target at a fixed height above it, and switches that
 * height between two values when the game broadcasts camera up or down events through the shared
 * message manager.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// !摄像机跟随
/// </summary>
public class CameraFollow : MonoBehaviour {
    public Transform target;
    private Vector3 offset;
    private Vector3 shakeStrength;

    private void Start() {
        // The default height of 8 units directly above the target; CameraDown restores this same
        // value.
        offset = new Vector3(0f, 8f, 0f);
        shakeStrength = new Vector3(0.2f, 0.2f, 0.2f);
        // These listeners are removed again in OnDestroy, so the message manager never calls into
        // a camera object that has been destroyed.
        MessageManager.Instance().AddEventListener(GameEvent.Camera_Up, CameraUp);
        MessageManager.Instance().AddEventListener(GameEvent.Camera_Down, CameraDown);
        MessageManager.Instance().AddEventListener(GameEvent.Camera_Shake, Shake);
    }

    private void OnDestroy()
    {
        MessageManager.Instance().RemoveEventListener(GameEvent.Camera_Up, CameraUp);
        MessageManager.Instance().RemoveEventListener(GameEvent.Camera_Down, CameraDown);
        MessageManager.Instance().RemoveEventListener(GameEvent.Camera_Shake, Shake);
    }

    private void Update() {
    }

    private void FixedUpdate() {
        // Each physics tick covers 10% of the remaining distance: a 10-unit gap shrinks to 9, then
        // 8.1, so the camera eases in and never snaps.
        transform.position = Vector3.Lerp(transform.position, target.position + offset, 0.1f);
    }

    private void Shake(EventData eventData)
    {
        transform.DOShakePosition(0.3f,shakeStrength,2,270).SetLoops(1, LoopType.Incremental);
    }

    private void CameraUp(EventData eventData)
    {
        // Raising the offset to 10 makes the lerp in FixedUpdate glide the camera up over the
        // following ticks instead of jumping.
        offset = new Vector3(0f, 10f, 0f);
    }

    private void CameraDown(EventData eventData)
    {
        offset = new Vector3(0f, 8f, 0f);
    }
}
