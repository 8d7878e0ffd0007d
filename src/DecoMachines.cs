/*
 * A decorative machine that reacts when an enemy bumps it. It spawns a coin effect, turns off its
 * collider and jumps 200 units up, then falls back by 0.7 units per frame toward its starting
 * height. The first frame it is back within 3 units of that height after a hit, it plays a ground
 * effect and sound and turns the collider on again. As a result, each hit is handled once per
 * fall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecoMachines : MonoBehaviour
{
    public CineMachineShake cineMachineshake;
    private Vector3 _initialPosition;
    
    [SerializeField] private GameObject _hitGroundEffect;
    [SerializeField] private GameObject _coinEffect;
    
    [SerializeField] private GameObject spawnPointHit;
    [SerializeField] private GameObject spawnPointCoin;
    
    private AllAudioSources _audioManager;
    private AudioSource _audioSource;
    
    private bool beenHit = false;

    // Start is called before the first frame update
    void Start()
    {
        beenHit = false;
        _initialPosition = gameObject.transform.position;
        _audioManager = FindObjectOfType<AllAudioSources>();
        _audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    
    void Update()
    {
        if (gameObject.transform.position.y > _initialPosition.y)
        {
            // The fall is counted per frame, not per second: 200 units take 286 steps, and the
            // last step ends 0.2 below the start, where this check stops further movement.
            gameObject.transform.position -= new Vector3(0f, 0.7f, 0f);

        }

        // beenHit is cleared as soon as the coroutine starts, so the landing effect fires only
        // once even though the machine stays inside the ±3 band.
        if (gameObject.transform.position.y < _initialPosition.y + 3f && gameObject.transform.position.y > _initialPosition.y - 3f && beenHit)
        {
            StartCoroutine(Effect());
            beenHit = false;
        }
    }

    private IEnumerator Effect()
    {
        yield return new WaitForSeconds(0.05f);
        GameObject effect = Instantiate(_hitGroundEffect, spawnPointHit.transform.position, Quaternion.identity);
        _audioManager.GetAudioDecoSlotMachineGroundSound(_audioSource);
        // The collider stays off while the machine is in the air, so it can't be hit again until
        // it has landed.
        gameObject.GetComponent<PolygonCollider2D>().enabled = true;
        yield return new WaitForSeconds(1f);
        Destroy(effect);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.CompareTag("Enemy"))
        {
            Instantiate(_coinEffect, spawnPointCoin.transform.position, Quaternion.identity);
            beenHit = true;
            gameObject.GetComponent<PolygonCollider2D>().enabled = false;
            gameObject.transform.position += new Vector3(0, 200f, 0);
        }
    }
}
