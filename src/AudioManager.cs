/*
 * Plays the game's sounds. Effects come from a name-to-clip map built from the inspector array,
 * and each one plays on a fresh instance of audioPrefab parented under this object. Music loops on
 * this object's own AudioSource and is loaded by name from Resources. The manager listens for
 * scene loads and starts the same music track whenever the scene at build index 0 loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoSingleton<AudioManager>
{
    public GameObject audioPrefab;
    public AudioClip[] audioSources = new AudioClip[0];

     Dictionary<string, AudioClip> audioClips;
     AudioSource musicPlayer;
     PlayAudio audioPlayer;

    protected override void Awake()
    {
        base.Awake();
        audioClips = new Dictionary<string, AudioClip>();
        // The map is keyed by clip name, so two clips with the same name make Add throw.
        foreach (var clip in audioSources)
        {
            audioClips.Add(clip.name, clip);
        }
        audioPlayer = GetComponent<PlayAudio>();
        musicPlayer = GetComponent<AudioSource>();
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
    }

    void Start() 
    {

    }
    private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if(scene.buildIndex == 0)
        {
            PlayMusic("FluffyCloud");
        }
        
    }

    private void OnDestroy()
    {
        // Removing the handler from the static sceneLoaded event stops it from calling into this
        // destroyed instance.
        SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
    }

    public void playOnce(string name, float pitch = 1f)
    {
        var audioObject = GameObject.Instantiate(audioPrefab);
        audioObject.transform.parent = transform;
        var playAudio = audioObject.GetComponent<PlayAudio>();
        playAudio.SetPitch(pitch);
        // An unknown name throws KeyNotFoundException.
        playAudio.PlaySoundOnce(audioClips[name]);

    }

    public void PlayMusic(string name)
    {
        // A different or missing clip is reloaded from Resources/Audio/Music, while the current
        // clip is only set to loop and played again, without loading.
        if (musicPlayer.clip == null || musicPlayer.clip.name != name)
        {
            var audioClip = Resources.Load("Audio/Music/" + name, typeof(AudioClip)) as AudioClip;
            musicPlayer.clip = audioClip;
            musicPlayer.Stop();
            musicPlayer.loop = true;
            musicPlayer.Play();
        }
        else
        {
            musicPlayer.loop = true;
            musicPlayer.Play();
        }


    }
}
