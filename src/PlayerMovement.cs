using UnityEngine;

/// <summary>
/// Moves the player with WASD and dashes on Space: a short burst at dashSpeed times the speed along
/// the way the player moves, then a cooldown.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    public float moveSpeed = 5f;
    public float maxMoveSpeed = 8f;
    public float startMoveSpeed;

    [SerializeField] private float dashSpeed = 3f;
    [SerializeField] private float dashLength = 0.2f;
    [SerializeField] private float dashCooldown = 1f;

    private float dashTimer;
    private float dashCooldownTimer;

    private Rigidbody2D rb;
    private AllAudioSources _allAudioSources;
    private AudioSource _audioSource;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        _allAudioSources = FindObjectOfType<AllAudioSources>();
        _audioSource = GetComponent<AudioSource>();

        // The speed the scene set is the base that the slot machine's speed rolls scale.
        startMoveSpeed = moveSpeed;
    }

    void Update()
    {
        Vector2 moveDirection = Vector2.zero;
        if (Input.GetKey(KeyCode.W)) moveDirection.y += 1;
        if (Input.GetKey(KeyCode.S)) moveDirection.y -= 1;
        if (Input.GetKey(KeyCode.D)) moveDirection.x += 1;
        if (Input.GetKey(KeyCode.A)) moveDirection.x -= 1;

        if (Input.GetKeyDown(KeyCode.Space) && dashCooldownTimer <= 0)
        {
            dashTimer = dashLength;
            dashCooldownTimer = dashCooldown;
            _allAudioSources.GetAudioDash(_audioSource);
        }

        dashTimer -= Time.deltaTime;
        dashCooldownTimer -= Time.deltaTime;

        // Normalized so a diagonal is no faster than a straight line; no key held stops the player.
        rb.velocity = moveDirection.normalized * moveSpeed * (dashTimer > 0 ? dashSpeed : 1f);
    }

    public void ChangeSpeed(float amount)
    {
        moveSpeed = Mathf.Min(moveSpeed + amount, maxMoveSpeed);
    }
}
