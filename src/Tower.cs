/*
 * Runs the slot machine at the tower. It holds tower health and the player's tickets and lets a
 * nearby player pull with E. Each pull becomes one pending buff, which is handed to the player
 * components when the player walks away. WaitForSlotRoll spends a ticket, animates, then calls
 * SlotRoll or SlotRollTutorial, which fill the rolled fields and set rolled. ApplyRolls pushes
 * those fields into PlayerHealth, PlayerMovement and PlayerShoot, shows confirmations, clears them
 * and, outside the tutorial, starts the next wave. ChangeHealth is how other objects damage the
 * tower.
 */
using TMPro;
using UnityEngine;
using MoreMountains.Feedbacks;
using DamageNumbersPro;
using System.Collections;
using UnityEngine.UI;

public class Tower : MonoBehaviour
{
    private WaveSystem waveSystem;
    private PlayerHealth playerHealth;
    private PlayerMovement playerMovement;
    private PlayerShoot playerShoot;

    /// <summary>
    /// Where offer numbers spawn; textPrefab must carry a DamageNumber component, since every
    /// message reads it with GetComponent.
    /// </summary>
    [SerializeField] private GameObject textSpawnPos;
    [SerializeField] private GameObject textPrefab;
    /// <summary>
    /// Selects the tutorial path: no ticket or wave checks, a 4-unit walk-away distance, and no
    /// wave started after applying.
    /// </summary>
    [SerializeField] private bool tutorial;

    [SerializeField] private MMFeedbacks damageFeedback;

    /// <summary>
    /// Set by a roll and cleared by ApplyRolls; while it is true, walking away from the machine
    /// applies the pending buff.
    /// </summary>
    public bool rolled;
    [SerializeField] private TextMeshProUGUI ticketText;
    /// <summary>
    /// One ticket is spent per pull in WaitForSlotRoll, and outside the tutorial a pull needs at
    /// least one.
    /// </summary>
    public int playerTickets = 0;

    /// <summary>
    /// Pending buff amounts; after a roll at most one is non-zero, because every roll first zeroes
    /// all four.
    /// </summary>
    private int rolledHeal;
    private int rolledMaxHealth;
    private float rolledSpeed;
    private float rolledCD;
    public Image moneyBarFill;

    private float towerHealth = 100;
    /// <summary>
    /// Last roll magnitude, kept after the roll because ApplyRolls builds its percentage messages
    /// from it.
    /// </summary>
    private int rollRng;
    private AllAudioSources _allAudioSources;
    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private GameObject deathTransition;

    private void Awake()
    {
        waveSystem = FindObjectOfType<WaveSystem>();
        playerHealth = FindObjectOfType<PlayerHealth>();
        playerMovement = FindObjectOfType<PlayerMovement>();
        playerShoot = FindObjectOfType<PlayerShoot>();
        _allAudioSources = FindObjectOfType<AllAudioSources>();
        
        deathTransition.SetActive(false);
    }

    void Update()
    {
        if(tutorial)
        {
            // The clip-name check blocks a new pull while the slot animation plays; the tutorial
            // requires no ticket.
            if(Input.GetKeyDown(KeyCode.E) && GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name != "SlotMachine")
            {
                if((FindObjectOfType<PlayerMovement>().transform.position - transform.position).magnitude <= 3)
                {
                    _allAudioSources.GetAudioSlotArmPull(_audioSource);
                    StartCoroutine(WaitForSlotRoll());
                }
            }

            if((FindObjectOfType<PlayerMovement>().transform.position - transform.position).magnitude >= 4 && rolled)
                ApplyRolls();
        }
        else
        {
            Vector2 distanceToPlayer = playerHealth.transform.position - transform.position;

            // Pulls are only possible between waves and within 3 units.
            if(distanceToPlayer.magnitude <= 3 && !waveSystem.activeWave)
            {
                if(playerTickets > 0 && Input.GetKeyDown(KeyCode.E) && GetComponentInChildren<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name != "SlotMachine")
                {
                    _allAudioSources.GetAudioSlotArmPull(_audioSource);
                    StartCoroutine(WaitForSlotRoll());
                }
            }

            // Between 3 and 5 units nothing happens, so the player can step back a little without
            // accepting. Beyond 5, the pending roll is applied and the next wave starts.
            if(distanceToPlayer.magnitude >= 5 && rolled)
                ApplyRolls();

            ticketText.text = "x" + playerTickets.ToString(); 
        }
    }

    public void ChangeHealth(int amount)
    {
        // Clamped to 0..100: 100 - 5 gives 95 and a 0.95 fill, and +5 at 98 stops at 100.
        towerHealth = Mathf.Clamp(towerHealth + amount, 0, 100);
        moneyBarFill.fillAmount = towerHealth / 100;

        if(amount < 0)
            damageFeedback.PlayFeedbacks();

        if(towerHealth <= 0)
            deathTransition.SetActive(true);
    }

    private IEnumerator WaitForSlotRoll()
    {
        // Resetting first clears any leftover trigger, so one Start is queued per pull.
        GetComponentInChildren<Animator>().ResetTrigger("Start");
        GetComponentInChildren<Animator>().SetTrigger("Start");

        // The ticket is spent before the one-second wait, so the label drops as soon as the arm is
        // pulled.
        playerTickets -= 1;

        yield return new WaitForSeconds(1);

        _allAudioSources.GetAudioSlotPulledIndicator(_audioSource);
        if(tutorial)
            SlotRollTutorial();
        else
            SlotRoll();
    }
    
    public void SlotRoll()
    {
        ResetSlotRolls();

        // During an active wave nothing is drawn, yet rolled is still set below.
        if(!waveSystem.activeWave)
        {
            // Integer Random.Range excludes the upper bound, so bigRoll is 0..99: 0..90 (91%)
            // gives a small buff, 95..99 (5%) full health, and 91..94 (4%) nothing, though rolled
            // is still set.
            int bigRoll = Random.Range(0, 100);

            if(bigRoll <= 90)
            {
                // Magnitude 5..20 and buff type 1..4: heal, speed, shooting speed, max health.
                rollRng = Random.Range(5, 21);
                int smallRoll = Random.Range(1, 5);

                // Type 3 is redrawn while shootSpeed is at or below maxShootSpeed, and type 2
                // while moveSpeed is at or above maxMoveSpeed.
                while(smallRoll == 3 && playerShoot.shootSpeed <= playerShoot.maxShootSpeed)
                    smallRoll = Random.Range(1, 5);
                while(smallRoll == 2 && playerMovement.moveSpeed >= playerMovement.maxMoveSpeed)
                    smallRoll = Random.Range(1, 5);

                switch(smallRoll)
                {
                    case 1:
                        // Integer halving: rollRng 15 gives +7 health.
                        rolledHeal = rollRng / 2;
                        DamageNumber damageNumber = Instantiate(textPrefab, textSpawnPos.transform.position, Quaternion.identity).GetComponent<DamageNumber>();
                        damageNumber.leftText = "+" + rolledHeal.ToString() + " Health?";
                        damageNumber.gameObject.transform.localScale = Vector3.one;
                        break;
                    case 2:
                        // Half of rollRng as a percentage of the starting speed: rollRng 16 gives
                        // 16/200 = 0.08 of startMoveSpeed, shown as +8%.
                        rolledSpeed = playerMovement.startMoveSpeed * rollRng / 200f;
                        DamageNumber damageNumber1 = Instantiate(textPrefab, textSpawnPos.transform.position, Quaternion.identity).GetComponent<DamageNumber>();
                        damageNumber1.leftText = "+" + (rollRng / 2).ToString() + "% Speed?";
                        damageNumber1.gameObject.transform.localScale = Vector3.one;
                        break;
                    case 3:
                        // The full rollRng as a percentage: rollRng 10 gives a tenth of
                        // startShootSpeed, which ApplyRolls passes negated to ChangeShootSpeed.
                        rolledCD = playerShoot.startShootSpeed * rollRng / 100f;
                        DamageNumber damageNumber2 = Instantiate(textPrefab, textSpawnPos.transform.position, Quaternion.identity).GetComponent<DamageNumber>();
                        damageNumber2.leftText = "+" + rollRng.ToString() + "% Shooting Speed?";
                        damageNumber2.gameObject.transform.localScale = Vector3.one;
                        break;
                    case 4:
                        // Integer halving, as with heal: rollRng 9 gives +4 max health.
                        rolledMaxHealth = rollRng / 2;
                        DamageNumber damageNumber3 = Instantiate(textPrefab, textSpawnPos.transform.position, Quaternion.identity).GetComponent<DamageNumber>();
                        damageNumber3.leftText = "+" + rolledMaxHealth.ToString() + " Max Health?";
                        damageNumber3.gameObject.transform.localScale = Vector3.one;
                        break;
                }
            }
            else if(bigRoll >= 95 && bigRoll <= 99)
            {
                // Stores the current max health so that ApplyRolls can recognise this outcome by
                // equality.
                rolledHeal = playerHealth.maxHealth;
                DamageNumber damageNumber = Instantiate(textPrefab, textSpawnPos.transform.position, Quaternion.identity).GetComponent<DamageNumber>();
                damageNumber.leftText = "Full Health?";
                damageNumber.gameObject.transform.localScale = Vector3.one;
            }
        }

        rolled = true;
    }

    public void SlotRollTutorial()
    {
        ResetSlotRolls();

        // Same odds as SlotRoll, but the draw happens even during a wave.
        int bigRoll = Random.Range(0, 100);

        if(bigRoll <= 90)
        {
            // Tutorial rolls are smaller (3..10) and, as in SlotRoll, percentages of the starting
            // speed and cooldown, e.g. 10 cuts the cooldown by a tenth.
            int roll = Random.Range(3, 11);
            int smallRoll = Random.Range(1, 5);
            
            while(smallRoll == 3 && playerShoot.shootSpeed <= playerShoot.maxShootSpeed)
                smallRoll = Random.Range(1, 5);
            while(smallRoll == 2 && playerMovement.moveSpeed >= playerMovement.maxMoveSpeed)
                smallRoll = Random.Range(1, 5);

            switch(smallRoll)
            {
                case 1:
                    rolledHeal = roll / 2;
                    DamageNumber damageNumber = Instantiate(textPrefab, textSpawnPos.transform.position, Quaternion.identity).GetComponent<DamageNumber>();
                    damageNumber.leftText = "+" + (roll / 2).ToString() + " Health?";
                    damageNumber.gameObject.transform.localScale = Vector3.one;
                    break;
                case 2:
                    // roll is used directly as the percent, and rollRng = roll * 2 makes
                    // ApplyRolls' rollRng / 2 show the same number: roll 6 gives 0.06 of
                    // startMoveSpeed and +6%.
                    rolledSpeed = playerMovement.startMoveSpeed * roll / 100f;
                    rollRng = roll * 2;
                    DamageNumber damageNumber1 = Instantiate(textPrefab, textSpawnPos.transform.position, Quaternion.identity).GetComponent<DamageNumber>();
                    damageNumber1.leftText = "+" + roll.ToString() + "% Speed?";
                    damageNumber1.gameObject.transform.localScale = Vector3.one;
                    break;
                case 3:
                    rolledCD = playerShoot.startShootSpeed * roll / 100f;
                    rollRng = roll;
                    DamageNumber damageNumber2 = Instantiate(textPrefab, textSpawnPos.transform.position, Quaternion.identity).GetComponent<DamageNumber>();
                    damageNumber2.leftText = "+" + roll.ToString() + "% Shooting Speed?";
                    damageNumber2.gameObject.transform.localScale = Vector3.one;
                    break;
                case 4:
                    rolledMaxHealth = roll / 2;
                    DamageNumber damageNumber3 = Instantiate(textPrefab, textSpawnPos.transform.position, Quaternion.identity).GetComponent<DamageNumber>();
                    damageNumber3.leftText = "+" + (roll / 2).ToString() + " Max Health?";
                    damageNumber3.gameObject.transform.localScale = Vector3.one;
                    break;
            }
        }
        else if(bigRoll >= 95 && bigRoll <= 99)
        {
            rolledHeal = playerHealth.maxHealth;
            DamageNumber damageNumber = Instantiate(textPrefab, textSpawnPos.transform.position, Quaternion.identity).GetComponent<DamageNumber>();
            damageNumber.leftText = "Full Health?";
            damageNumber.gameObject.transform.localScale = Vector3.one;
        }

        playerTickets -= 1;
        rolled = true;
    }

    private void ApplyRolls()
    {
        print("APLLIED");
        // All four are passed on every apply; the ones not drawn are zero.
        playerHealth.ChangeHealth(rolledHeal);
        playerHealth.ChangeMaxHealth(rolledMaxHealth);
        playerMovement.ChangeSpeed(rolledSpeed);
        playerShoot.ChangeShootSpeed(-rolledCD);

        // Cleared here so that Update stops calling this until the next roll.
        rolled = false;

        // A full-health roll stored maxHealth in rolledHeal, so equality selects its message; any
        // other positive heal shows its amount.
        if(rolledHeal == playerHealth.maxHealth)
        {
            DamageNumber damageNumber = Instantiate(textPrefab, FindObjectOfType<PlayerMovement>().transform.position, Quaternion.identity).GetComponent<DamageNumber>();
            damageNumber.leftText = "Full Health it is!";
            damageNumber.gameObject.transform.localScale = Vector3.one * 0.75f;
        }
        else if(rolledHeal > 0)
        {
            DamageNumber damageNumber = Instantiate(textPrefab, FindObjectOfType<PlayerMovement>().transform.position, Quaternion.identity).GetComponent<DamageNumber>();
            damageNumber.leftText = "+" + rolledHeal.ToString() + " Health it is!";
            damageNumber.gameObject.transform.localScale = Vector3.one * 0.75f;
        }

        if(rolledSpeed > 0)
        {
            DamageNumber damageNumber1 = Instantiate(textPrefab, FindObjectOfType<PlayerMovement>().transform.position, Quaternion.identity).GetComponent<DamageNumber>();
            // These messages read rollRng, which SlotRollTutorial also sets for its speed and shooting
            // rolls.
            damageNumber1.leftText = "+" + (rollRng / 2).ToString() + "% Speed it is!";
            damageNumber1.gameObject.transform.localScale = Vector3.one * 0.75f;
        }

        if(rolledCD > 0)
        {
            print(rolledCD);
            DamageNumber damageNumber2 = Instantiate(textPrefab, FindObjectOfType<PlayerMovement>().transform.position, Quaternion.identity).GetComponent<DamageNumber>();
            damageNumber2.leftText = "+" + rollRng.ToString() + "% Shooting Speed it is!";
            damageNumber2.gameObject.transform.localScale = Vector3.one * 0.75f;
        }

        if(rolledMaxHealth > 0)
        {
            DamageNumber damageNumber3 = Instantiate(textPrefab, FindObjectOfType<PlayerMovement>().transform.position, Quaternion.identity).GetComponent<DamageNumber>();
            damageNumber3.leftText = "+" + rolledMaxHealth.ToString() + " Max Health it is!";
            damageNumber3.gameObject.transform.localScale = Vector3.one * 0.75f;
        }

        ResetSlotRolls();
        // Outside the tutorial, accepting an offer is what starts the next wave.
        if(!tutorial)
            FindObjectOfType<WaveSystem>().StartWave();
    }

    /// <summary>
    /// Zeroes every pending amount; SlotRoll, SlotRollTutorial and ApplyRolls all call it.
    /// </summary>
    private void ResetSlotRolls()
    {
        rolledHeal = 0;
        rolledSpeed = 0;
        rolledCD = 0;
        rolledMaxHealth = 0;
    }

}
