using UnityEngine;

/// <summary>
/// Moves this object toward the mouse, at most threshhold units from the player, so a camera
/// following it leans toward the aim.
/// </summary>
public class CameraTarget : MonoBehaviour
{
    
    [SerializeField] Camera cam;
    [SerializeField] Transform player;
    [SerializeField] float threshhold;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 cameraTarget = cam.ScreenToWorldPoint(Input.mousePosition);
        // ScreenToWorldPoint keeps the camera's depth; zeroing z keeps the target on the 2D play
        // plane.
        cameraTarget.z = 0;

        Vector3 cameraOffset = cameraTarget - player.position;
        
        if (cameraOffset.magnitude > threshhold)
        {
            // Caps the offset length but keeps its direction; with threshhold 3 a mouse 10 units
            // away gives an offset of 3.
            cameraOffset = cameraOffset.normalized * threshhold;
        }

        transform.position = player.position + cameraOffset;
    }
}
