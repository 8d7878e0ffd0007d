using UnityEngine;

public class AnimationSwitch : MonoBehaviour
{
    private Animator _animator;

    void Start()
    {
        _animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SwitchAnimation(string animName, bool flip = false){
        // Skip when this clip already plays on layer 0, so it isn't restarted; flip is set either
        // way.
        GetComponent<SpriteRenderer>().flipX = flip;
        if(_animator.GetCurrentAnimatorClipInfo(0)[0].clip.name == animName) return;
        _animator.Play(animName);
    }
}
