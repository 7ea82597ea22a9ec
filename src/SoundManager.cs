using UnityEngine;

/// <summary>
/// Plays the game's sound effects by clip name through the AudioSource on the same GameObject.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioClip[] clips;

    AudioSource source;

    void Awake()
    {
        instance = this;
        source = GetComponent<AudioSource>();
    }

    public void _playSound(string name)
    {
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].name == name)
            {
                source.PlayOneShot(clips[i]);
                return;
            }
        }
    }
}
