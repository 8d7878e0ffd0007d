using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

/// <summary>
/// Shakes a Cinemachine virtual camera by raising the Perlin noise gain for a short time. Needs a
/// Basic Multi Channel Perlin noise component on the camera, or the gain lines throw.
/// </summary>
public class CineMachineShake : MonoBehaviour
{
    private CinemachineVirtualCamera vcam;
    private CinemachineBasicMultiChannelPerlin _perlin;
    [SerializeField] private float shakeAmplitude = 1.2f;
    [SerializeField] private float shakeLength = 0.2f;
    private Coroutine shakeStop;
    
    // Start is called before the first frame update
    void Start()
    {
        vcam = GetComponent<CinemachineVirtualCamera>();

        // Starts with the gain at zero so the camera is still until a shake is asked for.
        vcam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CamShake()
    {
        vcam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = shakeAmplitude;
        
        // Each call restarts the timer, so an earlier timer cannot end a later shake early.
        if (shakeStop != null) StopCoroutine(shakeStop);
        shakeStop = StartCoroutine(ShakeStop());
    }

    private IEnumerator ShakeStop()
    {
        yield return new WaitForSeconds(shakeLength);
        vcam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = 0f;
    }
}
