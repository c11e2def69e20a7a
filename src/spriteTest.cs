/*
 * Plays the assigned Animation component whenever Play is called.
 */
using UnityEngine;

public class spriteTest : MonoBehaviour
{

    public Animation animation;

    public void Play()
    {

        animation.Play();

    }
}
