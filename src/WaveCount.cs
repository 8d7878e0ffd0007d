using TMPro;
using UnityEngine;

public class WaveCount : MonoBehaviour
{

    /// <summary>
    /// Static, so the count survives into the results scene.
    /// </summary>
    public static int waveCount;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        GetComponent<TMP_Text>().text = "you beat " + waveCount +" waves.";

        // Zero waves shows no text; one wave uses the singular.
        if(waveCount == 0)
        {
            GetComponent<TMP_Text>().text = "";
        }
        if (waveCount == 1)
        {
            GetComponent<TMP_Text>().text = "you beat " + waveCount + " wave.";
        }
    }
}
