using UnityEngine;

/// <summary>
/// Plays the game's clips: one looping background source, one source for the one-shot effects.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public AudioSource sourceBg;
    public AudioSource sourceEffect;
    public AudioClip[] clipsBg;
    public AudioClip[] clipsGamePlay;
    public AudioClip[] clipsRunner;

    void Awake()
    {
        Instance = this;
    }

    public void PlaySoundBg(int i)
    {
        sourceBg.clip = clipsBg[i];
        sourceBg.loop = true;
        sourceBg.Play();
    }

    public void PlaySoundGamePlay(int i)
    {
        sourceEffect.PlayOneShot(clipsGamePlay[i]);
    }

    public void PlaySoundRunner(int i)
    {
        sourceEffect.PlayOneShot(clipsRunner[i]);
    }
}
