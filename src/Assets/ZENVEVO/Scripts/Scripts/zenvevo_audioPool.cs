/*
 * Stops every AudioSource on this object or its children on request.
 */
using UnityEngine;

public class zenvevo_audioPool : MonoBehaviour
{
    public void StopAudio()
    {
        foreach (AudioSource source in GetComponentsInChildren<AudioSource>())
        {
            source.Stop();
        }
    }
}
