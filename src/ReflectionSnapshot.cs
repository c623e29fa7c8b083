/*
 * Pairs an audio mixer snapshot with a fade time, held together as one value.
 */
using UnityEngine;
using UnityEngine.Audio;

public struct ReflectionSnapshot
{
	public AudioMixerSnapshot mixerSnapshot;
	public float fadeTime;
}
