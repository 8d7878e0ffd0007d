/*
 * Scripts the tutorial as one coroutine that walks through four stages. It types lines into a
 * voice text box and a gun text box and waits on player input or game events before going on. Each
 * of the first three stages runs to its end, sets state to the next stage and yields a frame.
 * Final shows the end transition and stops the coroutine. Along the way it activates the dummy
 * thieves, sets the headshot gun's magazine and the shooting speed, and enables the Tower, while
 * Update keeps both text boxes drifting after their anchors.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    [SerializeField] private AudioSource voice;
    [SerializeField] private AudioSource gunVoice;

    [SerializeField] private TMP_Text voiceText;
    [SerializeField] private TMP_Text gunVoiceText;

    /// <summary>
    /// Activated at fixed points in the script; the first must be destroyed before the tutorial
    /// goes on.
    /// </summary>
    [SerializeField] private GameObject dummyThief;
    [SerializeField] private GameObject dummyThief2;

    private Transform player;

    /// <summary>
    /// The stage the coroutine runs next; since it is public and serialized, a value set in the
    /// inspector starts the script at that stage.
    /// </summary>
    public enum TutorialState { Welcome, Adrenaline, Success, Final }
    public TutorialState state;

    [SerializeField] private GameObject endTutorialTransition;

    void Start()
    {
        // Hidden at start and shown when the Final stage finishes.
        endTutorialTransition.SetActive(false);
        player = GameObject.FindGameObjectWithTag("Player").transform;
        StartCoroutine(TutorialStateHandler());
    }

    void Update()
    {
        // A Lerp with t = 0.75 * deltaTime closes a small share of the gap each frame, about 1.25%
        // at 60 fps, so the text trails a point 1.25 units above the player.
        voiceText.transform.position = Vector3.Lerp(voiceText.transform.position, player.position + new Vector3(0, 1.25f, 0), 0.75f * Time.deltaTime);
        // Follows the object named BulletSpawnPoint, looked up by name every frame.
        gunVoiceText.transform.position = Vector3.Lerp(gunVoiceText.transform.position, GameObject.Find("BulletSpawnPoint").transform.position + new Vector3(0, -0.2f, 0), 0.75f * Time.deltaTime);
    }

    private IEnumerator TutorialStateHandler()
    {
        while (true)
        {
            // Each case plays its whole sequence before the switch is re-entered, so a stage
            // change takes effect only after a case breaks.
            switch (state)
            {
                case TutorialState.Welcome:
                    yield return new WaitForSeconds(1.5f);

                    yield return SpeakText("it is me.", .3f);
                    yield return new WaitForSeconds(1f);
                    yield return SpeakText("the voice inside your\nhead.", .1f);
                    yield return new WaitForSeconds(1f);
                    yield return SpeakText("don't you remember?", .1f);
                    yield return new WaitForSeconds(.5f);
                    yield return SpeakText("you just won the jackpot.", .1f);
                    yield return new WaitForSeconds(.5f);
                    yield return SpeakText("hold LMB to fire.", .1f);

                    // Waits for a fresh left-button press, checking the current frame before
                    // yielding.
                    while (true)
                    {
                        if (Input.GetMouseButtonDown(0)) break;
                        yield return null;
                    }

                    yield return SpeakText("good.", .1f);
                    yield return new WaitForSeconds(.3f);
                    yield return SpeakText("now move with WASD.", .1f);

                    while (true)
                    {
                        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.A) ||
                            Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D)) break;
                        yield return null;
                    }

                    yield return new WaitForSeconds(.4f);
                    yield return SpeakText("perfect.", .1f);
                    yield return new WaitForSeconds(.3f);
                    dummyThief.SetActive(true);
                    yield return SpeakText("like all green guys,", .1f);
                    yield return new WaitForSeconds(.2f);
                    yield return SpeakText("that green guy next to the slot machine wants to steal your hard-earned money.", .1f);
                    yield return new WaitForSeconds(.5f);
                    yield return SpeakText("kill him.", .2f, -.4f);

                    while (true)
                    {
                        // Unity's overloaded == is true for a destroyed object, so this waits
                        // until the dummy is destroyed; deactivating it would not end the wait.
                        if (dummyThief == null) break;
                        yield return null;
                    }

                    yield return SpeakText("good job.", .1f);
                    yield return new WaitForSeconds(.3f);
                    yield return SpeakText("press RMB to give yourself an adrenaline boost.", .1f);
                    state = TutorialState.Adrenaline;
                    break;

                case TutorialState.Adrenaline:
                    while (true)
                    {
                        if (Input.GetMouseButton(1)) break;
                        yield return null;
                    }

                    // This pause follows the press, whatever the press did in the game.
                    yield return new WaitForSeconds(2.4f);

                    yield return SpeakText("how unfortunate.", .1f, .5f);
                    yield return new WaitForSeconds(.3f);
                    yield return SpeakText("try again.", .1f);
                    state = TutorialState.Success;
                    break;

                case TutorialState.Success:
                    // Sets the gun's magazine to 3 before the next right-button wait; the print
                    // only logs the value.
                    FindObjectOfType<PlayerHeadshotGun>().bulletsInMag = 3;
                    print(FindObjectOfType<PlayerHeadshotGun>().bulletsInMag);
                    while (true)
                    {
                        if (Input.GetMouseButton(1)) break;
                        yield return null;
                    }

                    yield return new WaitForSeconds(2.4f);

                    yield return SpeakText("there you go.", .1f);
                    yield return new WaitForSeconds(.3f);
                    yield return SpeakText("when shooting an empty revolver slot at yourself, you recieve a random buff.", .1f);
                    yield return new WaitForSeconds(.8f);
                    yield return SpeakText("the more bullets in the chamber,", .1f);
                    yield return new WaitForSeconds(.3f);
                    yield return SpeakText("the better the buff.", .1f);
                    yield return new WaitForSeconds(.7f);
                    yield return SpeakText("you may also shoot the remaining bullets as homing projectiles.", .1f);
                    yield return new WaitForSeconds(1.2f);
                    yield return SpeakText("see for yourself.", .1f);
                    FindObjectOfType<PlayerHeadshotGun>().bulletsInMag = 3;
                    print(FindObjectOfType<PlayerHeadshotGun>().bulletsInMag);
                    dummyThief2.SetActive(true);
                    while (true)
                    {
                        if (Input.GetMouseButton(1)) break;
                        // shootSpeed is rewritten to 9999 every frame until the right button is
                        // held, then set to 0.2 once.
                        FindObjectOfType<PlayerShoot>().shootSpeed = 9999;
                        yield return null;
                    }

                    FindObjectOfType<PlayerShoot>().shootSpeed = .2f;

                    yield return new WaitForSeconds(2.2f);
                    yield return SpeakText("use your tickets at the slot machine after each wave", .1f);
                    yield return new WaitForSeconds(.3f);
                    yield return SpeakText("to get permanent buffs.", .1f);
                    yield return GunSpeakText("spin on that thing!", .1f);
                    yield return new WaitForSeconds(1f);
                    // Started rather than yielded, so this line and the gun's line type at the
                    // same time while the E wait runs.
                    Coroutine pressE = StartCoroutine(SpeakText("press E.", .1f));
                    yield return new WaitForSeconds(.3f);
                    Coroutine gunLine = StartCoroutine(GunSpeakText("i'm ur gun btw :3", .08f));
                    // The true argument lets the search find a Tower on an inactive object;
                    // enabling the component lets its Update, and so the E pull, run if its object
                    // is active.
                    FindObjectOfType<Tower>(true).enabled = true;
                    while (true)
                    {
                        // Tower.Update sees the same E press and starts a pull there if the player
                        // is within 3 units.
                        if (Input.GetKeyDown(KeyCode.E)) break;
                        yield return null;
                    }
                    // Lines still typing stop; an empty string clears the gun's text box.
                    StopCoroutine(pressE);
                    StopCoroutine(gunLine);
                    StartCoroutine(GunSpeakText("", .08f));

                    yield return SpeakText("walk away from the slot machine to accept its offer.", .1f);

                    while (true)
                    {
                        // Ends just past the 4-unit distance at which Tower's tutorial branch
                        // applies a pending roll.
                        if (Vector2.Distance(player.position, FindObjectOfType<Tower>().transform.position) > 4) break;
                        yield return null;
                    }

                    state = TutorialState.Final;
                    break;

                case TutorialState.Final:
                    yield return SpeakText("you can dash with SPACE to dodge bullets.", .1f);

                    while (true)
                    {
                        if (Input.GetKeyDown(KeyCode.Space)) break;
                        yield return null;
                    }
                    yield return new WaitForSeconds(.2f);
                    // An empty string clears the voice box at once, because the typing loop has
                    // nothing to wait on.
                    yield return SpeakText("", .1f);
                    yield return GunSpeakText("be careful, my bullets increase every few seconds", .08f);
                    yield return new WaitForSeconds(.2f);
                    yield return GunSpeakText("never let me reach 6 bullets, or i'll automatically shoot :3", .08f);
                    yield return new WaitForSeconds(1f);
                    yield return GunSpeakText("", .1f);
                    yield return SpeakText("you can see the slot machine's health at the top right.", .1f);
                    yield return new WaitForSeconds(.8f);
                    yield return SpeakText("the amount of slot machine tickets is at the bottom left.", .1f);
                    yield return new WaitForSeconds(.8f);
                    StartCoroutine(GunSpeakText("good luck.", .1f));
                    StartCoroutine(SpeakText("good luck.", .1f));
                    yield return new WaitForSeconds(2f);
                    endTutorialTransition.SetActive(true);
                    // Ends the coroutine, so Final never reaches the one-frame wait between stages
                    // below.
                    yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Types text one character per delay seconds, so "good." at 0.1 takes 0.5 s, and every yield
    /// on it lasts that long.
    /// </summary>
    private IEnumerator SpeakText(string text, float delay, float extraPitch = 0)
    {
        voiceText.text = "";

        for (int i = 0; i < text.Length; i++)
        {
            // Each character gets a fresh pitch in 0.8..1.2 plus extraPitch, so -0.4 gives
            // 0.4..0.8.
            voice.pitch = Random.Range(.8f, 1.2f) + extraPitch;
            // Below a 0.1-second delay the blip plays on even indices only, half the characters.
            if (delay < .1f)
            {
                if (i % 2 == 0) voice.Play();
            }
            else
            {
                voice.Play();
            }
            voiceText.text += text[i];
            yield return new WaitForSeconds(delay);
        }
    }
       
    /// <summary>
    /// Same typing as SpeakText on the gun's source and text box, but the blip plays on every
    /// character.
    /// </summary>
    private IEnumerator GunSpeakText(string text, float delay, float extraPitch = 0)
    {
        gunVoiceText.text = "";

        for (int i = 0; i < text.Length; i++)
        {
            gunVoice.pitch = Random.Range(.8f, 1.2f) + extraPitch;
            gunVoice.Play();
            gunVoiceText.text += text[i];
            yield return new WaitForSeconds(delay);
        }
    }
}
