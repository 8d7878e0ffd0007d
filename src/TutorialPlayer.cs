/*
 * A MonoBehaviour with empty Start and Update hooks and no state.
 */
using UnityEngine;

public class TutorialPlayer : MonoBehaviour
{

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
