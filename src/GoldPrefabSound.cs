/*
 * Plays the gold-flies-to-target sound once, when the object carrying this component starts.
 */
using UnityEngine;

public class GoldPrefabSound : MonoBehaviour
{
    void Start()
    {
        CCSound.Play(GameAudioType.Contest_GoldFlyToTarget);
    }
}
