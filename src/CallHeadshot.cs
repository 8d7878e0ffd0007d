/*
 * Lets another object trigger the serialized PlayerHeadshotGun's Headshot through RunHeadshot.
 */
using UnityEngine;

public class CallHeadshot : MonoBehaviour
{
    [SerializeField] PlayerHeadshotGun playerHeadshotGun;

    public void RunHeadshot()
    {
        playerHeadshotGun.Headshot();
    }
}
