/*
 * Swaps this object's main texture through frames at FPS frames per second. A coroutine shows one
 * frame, then starts a fresh copy of itself. Past the last frame it stops, or wraps to frame 0
 * when Loop is set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LevelAnimation : MonoBehaviour
{
    public float FPS;
    private float secondsToWait;
    public bool Loop;
    public Texture[] frames;
    private float currentFrame;

    public virtual void  Start()
    {
        currentFrame = 0;
        secondsToWait = 1 / FPS;
        StartCoroutine(Animate());
    }

    public virtual IEnumerator  Animate()
    {

        if (currentFrame >= frames.Length)
        {
            if (Loop == false)
            {
                yield break;
            }
            else
            {
                currentFrame = 0;
            }
        }

        // The wait comes before the swap, so frame 0 first appears one interval after Start.
        yield return new WaitForSeconds(secondsToWait);
        GetComponent<Renderer>().material.mainTexture = frames[(int)currentFrame];
        currentFrame++;

        StartCoroutine("Animate");
    }

    public virtual void  Update()
    {
    }
}
