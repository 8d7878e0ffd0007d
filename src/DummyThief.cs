/*
 * An Enemy subclass whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class DummyThief : Enemy
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
