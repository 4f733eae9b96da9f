using UnityEngine;

/// <summary>
/// Plays clips from Resources by name on an AudioSource of its own; kept across scene loads.
/// </summary>
public class SoundFactory : MonoBehaviour
{
    public static SoundFactory instance;

    private AudioSource source;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
        source = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySound(string name)
    {
        source.PlayOneShot(Resources.Load(name) as AudioClip);
    }

    public void StopAllSounds()
    {
        source.Stop();
    }
}
