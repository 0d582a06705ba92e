using UnityEngine;

/// <summary>
/// The component of AudioManager's audio prefab: plays one clip and removes its object when the clip
/// has ended.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class PlayAudio : MonoBehaviour
{
    public void SetPitch(float pitch)
    {
        GetComponent<AudioSource>().pitch = pitch;
    }

    public void PlaySoundOnce(AudioClip clip)
    {
        var source = GetComponent<AudioSource>();
        source.clip = clip;
        source.loop = false;
        source.Play();
        Destroy(gameObject, clip.length);
    }
}
