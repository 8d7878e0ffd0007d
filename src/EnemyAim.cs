/*
 * Each frame, rotates the child named Aim to point at the player. When the angle goes past ±90° it
 * flips the child's y scale, so a player at 135° (up and to the left) gives a y scale of -1.
 */
using UnityEngine;

public class EnemyAim : MonoBehaviour
{ 
    private Transform aimTransform;

    private void Awake() {
        aimTransform = transform.Find("Aim");
    }

    private void Update() {
        HandleAiming();
    }

    private void HandleAiming() {
        Vector3 aimDirection = (FindObjectOfType<PlayerMovement>().transform.position - transform.position);
        
        float angle = Mathf.Atan2(aimDirection.y, aimDirection.x) * Mathf.Rad2Deg;
        aimTransform.eulerAngles = new Vector3(0f, 0f, angle);

        Vector3 aimLocalScale = Vector3.one;

        if (angle > 90f || angle < -90f) {
            aimLocalScale.y = -1f;

        } else {
            aimLocalScale.y = +1f;
        }

        aimTransform.localScale = aimLocalScale;
    }
}
