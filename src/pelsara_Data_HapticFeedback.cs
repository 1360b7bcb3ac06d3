/*
 * Asset holding impulse and rumble strengths and durations for haptic feedback.
 */
using UnityEngine;

public class pelsara_Data_HapticFeedback : ScriptableObject
{
    public float impulseStrength = .5f;
    public float impulseDuration = .05f;
    public float rumbleStrength = .5f;
    public float rumbleDuration = .075f;
}
