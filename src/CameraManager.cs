using UnityEngine;

/// <summary>
/// Frames the active floor: the main camera glides to the floor's position and takes the floor's
/// field of view. Initialized before the tower, whose first floor already moves the camera.
/// </summary>
public class CameraManager : Manager
{
    public Camera mainCamera;

    private Vector3 targetPosition;
    private float moveSpeed;

    public override void InitializeManager()
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }
        targetPosition = mainCamera.transform.position;
    }

    /// <summary>
    /// The camera keeps its own depth, since floor positions have z 0. A snap places it at once;
    /// otherwise LateUpdate closes the gap at moveSpeed times the remaining distance per second.
    /// </summary>
    public void MoveMainCamera(Vector3 target, bool snap, float speed, float fieldOfView)
    {
        targetPosition = new Vector3(target.x, target.y, mainCamera.transform.position.z);
        moveSpeed = speed;
        mainCamera.fieldOfView = fieldOfView;
        if (snap)
        {
            mainCamera.transform.position = targetPosition;
        }
    }

    void LateUpdate()
    {
        if (mainCamera != null)
        {
            mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, targetPosition, Mathf.Clamp01(moveSpeed * Time.deltaTime));
        }
    }
}
