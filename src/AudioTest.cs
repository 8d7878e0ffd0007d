using UnityEngine;

/// <summary>
/// Plays a coin gun sound on Space to try the audio setup; needs an AudioSource on the same object.
/// </summary>
public class AudioTest : MonoBehaviour
{
    [SerializeField] private AllAudioSources _audioSources;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            _audioSources.GetAudioCoinGun(gameObject.GetComponent<AudioSource>());
        }
    }
}
