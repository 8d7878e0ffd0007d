/*
 * Holds the game's sound clips, assigned in the Inspector, and plays them on whatever AudioSource
 * the caller passes in. Each GetAudio method sets the source's clip and then fires it with
 * PlayOneShot, so several calls on one source overlap instead of cutting each other off.
 * List-backed sounds pick a random entry, and some methods also randomise pitch. The pitch stays
 * on the source afterwards, so a method that sets none plays at whatever pitch an earlier call
 * left. Enemy and DecoMachines find the component with FindObjectOfType and call these methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllAudioSources : MonoBehaviour
{
    /// <summary>
    /// Each list below is indexed at random whenever its sound plays, so each one needs at least
    /// one clip assigned in the Inspector.
    /// </summary>
    [Header("Blood Audio")]
    public List<AudioClip> bloodAudioClipsList = new List<AudioClip>();
    [Header("Enemy Death Audio")]
    public List<AudioClip> enemyDeathAudioClipsList = new List<AudioClip>();
    [Header("Coin Gun Audio")]
    public List<AudioClip> coinGunAudioClipsList = new List<AudioClip>();
    [Header("Empty Revolver Audio")]
    public List<AudioClip> emptyRevolverClipsList = new List<AudioClip>();
    [Header("Enemy Bullet Audio")]
    public List<AudioClip> enemyGunAudioClipsList = new List<AudioClip>();
    [Header("Revolver Gun Audio")]
    public AudioClip revolverGunAudioClip;
    [Header("Revolver Reload Audio")]
    public AudioClip revolverReloadAudioClip;
    [Header("Eject Revolver Audio")]
    public AudioClip ejectRevolverAudioClip;
    [Header("Spin Revolver Audio")]
    public AudioClip spinRevolverAudioClip;
    [Header("Slot Machine Audio")]
    public AudioClip slotMachineAudioClip;
    [Header("Slot Arm Pull Audio")]
    public AudioClip slotArmPullAudioClip;
    [Header("Slot Pulled Indicator Audio")]
    public AudioClip slotPulledIndicatorAudioClip;
    [Header("Shockwave Audio")]
    public AudioClip shockwaveAudioClip;
    [Header("Deco Slot Machine Ground Audio")] 
    public AudioClip decoSlotMachineGroundSound;
    [Header("Deco Slot Machine Coins Audio")]
    public AudioClip decoSlotMachineCoinsSound;
    [Header("Mage Shoot Audio")] 
    public AudioClip mageShootAudioClip;
    [Header("Dash Audio")]
    public AudioClip dashAudioClip;
    [Header("Click Audio")]
    public AudioClip clickAudioClip;
    [Header("Wave Announce Audio")]
    public AudioClip waveAnnounceAudioClip;
    [Header("Wave Complete Audio")]
    public AudioClip waveCompleteAudioClip;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Picks one of the blood clips at random and plays it at the source's current pitch.
    /// </summary>
    public void GetAudioBlood(AudioSource _audioSource)
    {
        // The int overload of Random.Range excludes its maximum, so with 3 clips the index is 0, 1
        // or 2. An empty list gives index 0, and the lookup throws.
        _audioSource.clip = bloodAudioClipsList[Random.Range(0, bloodAudioClipsList.Count)];
        // PlayOneShot layers this clip over anything already playing on the source. Setting clip
        // first also leaves it as the clip a plain Play call on this source would use.
        _audioSource.PlayOneShot(_audioSource.clip);
    }

    public void GetAudioEnemyDeath(AudioSource _audioSource)
    {
        _audioSource.clip = enemyDeathAudioClipsList[Random.Range(0, enemyDeathAudioClipsList.Count)];
        _audioSource.PlayOneShot(_audioSource.clip);
    }

    public void GetAudioCoinGun(AudioSource _audioSource)
    {
        // The float overload of Random.Range includes both ends, so the pitch lands anywhere from
        // 0.9 to 1.1, up to 10 percent either way. It is not reset after the shot.
        _audioSource.pitch = Random.Range(0.9f, 1.1f);
        _audioSource.clip = coinGunAudioClipsList[Random.Range(0, coinGunAudioClipsList.Count)];
        _audioSource.PlayOneShot(_audioSource.clip);
    }

    public void GetAudioRevolverGun(AudioSource _audioSource)
    {
        _audioSource.pitch = Random.Range(0.9f, 1.1f);
        _audioSource.clip = revolverGunAudioClip;
        _audioSource.PlayOneShot(_audioSource.clip);
    }

    public void GetAudioRevolverReload(AudioSource _audioSource)
    {
        _audioSource.pitch = Random.Range(0.9f, 1.1f);
        _audioSource.clip = revolverReloadAudioClip;
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    public void GetAudioEjectRevolver(AudioSource _audioSource)
    {
        _audioSource.pitch = Random.Range(0.9f, 1.1f);
        _audioSource.clip = ejectRevolverAudioClip;
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    /// <summary>
    /// Sets no pitch, so after a revolver shot on the same source left it at, say, 1.07, the spin
    /// also plays at 1.07.
    /// </summary>
    public void GetAudioSpinRevolver(AudioSource _audioSource)
    {
        _audioSource.clip = spinRevolverAudioClip;
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    public void GetAudioEnemyGun(AudioSource _audioSource)
    {
        // Enemy.Shoot calls this once per bullet, so each shot in a burst gets its own pitch from
        // the wider 0.8 to 1.2 range.
        _audioSource.pitch = Random.Range(0.8f, 1.2f);
        _audioSource.clip = enemyGunAudioClipsList[Random.Range(0, enemyGunAudioClipsList.Count)];
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    public void GetAudioSlotMachine(AudioSource _audioSource)
    {
        _audioSource.clip = slotMachineAudioClip;
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    public void GetAudioShockwave(AudioSource _audioSource)
    {
        _audioSource.clip = shockwaveAudioClip;
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    /// <summary>
    /// Same random pick as the other lists: emptyRevolverClipsList must not be empty.
    /// </summary>
    public void GetAudioEmptyRevolver(AudioSource _audioSource)
    {
        _audioSource.clip = emptyRevolverClipsList[Random.Range(0, emptyRevolverClipsList.Count)];
        _audioSource.PlayOneShot(_audioSource.clip);
    }

    /// <summary>
    /// DecoMachines plays this when a knocked-up machine falls back to its starting height.
    /// </summary>
    public void GetAudioDecoSlotMachineGroundSound(AudioSource _audioSource)
    {
        _audioSource.clip = decoSlotMachineGroundSound;
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    public void GetAudioDecoSlotMachineCoinsSound(AudioSource _audioSource)
    {
        _audioSource.clip = decoSlotMachineCoinsSound;
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    public void GetAudioMageShoot(AudioSource _audioSource)
    {
        // Enemy.ShootWithDir calls this for each ring bullet, so successive mage shots vary
        // between 0.8 and 1.2 pitch.
        _audioSource.pitch = Random.Range(0.8f, 1.2f);
        _audioSource.clip = mageShootAudioClip;
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    public void GetAudioDash(AudioSource _audioSource)
    {
        _audioSource.clip = dashAudioClip;
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    public void GetAudioClick(AudioSource _audioSource)
    {
        _audioSource.clip = clickAudioClip;
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    public void GetAudioWaveAnnounce(AudioSource _audioSource)
    {
        _audioSource.clip = waveAnnounceAudioClip;
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    public void GetAudioWaveComplete(AudioSource _audioSource)
    {
        _audioSource.clip = waveCompleteAudioClip;
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    public void GetAudioSlotArmPull(AudioSource _audioSource)
    {
        _audioSource.clip = slotArmPullAudioClip;
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    /// <summary>
    /// Like the other single-clip methods without a pitch line, this plays at whatever pitch the
    /// source already has.
    /// </summary>
    public void GetAudioSlotPulledIndicator(AudioSource _audioSource)
    {
        _audioSource.clip = slotPulledIndicatorAudioClip;
        _audioSource.PlayOneShot(_audioSource.clip);
    }
    
    
}
