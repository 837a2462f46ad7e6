/*
 * Singleton audio hub: Awake loads every clip under Resources/Sounds into a dictionary keyed by
 * name, and play requests are matched by clip name against it. One-shots go through
 * oneShotSoundsSource. Loops without a postfix share loopSoundSource, while each loop with a
 * postfix gets its own child AudioSource object stored under that postfix. A nonzero delay defers
 * a shared loop to Update. Mute and volume are pushed to both the fixed sources and the runtime
 * loop objects.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class LuxAudioScript : MonoBehaviour
{
    public static LuxAudioScript Instance;

    public AudioSource oneShotSoundsSource;
    public AudioSource loopSoundSource;

    public AudioSource[] sources;

    private Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Child loop objects keyed by postfix. SortedList.Add throws on a duplicate key, so a postfix
    /// must be stopped before it is used again.
    /// </summary>
    private SortedList<string, GameObject> loopObjectsList = new SortedList<string, GameObject>();

    private bool isSoundMuted;

    /// <summary>
    /// Seconds left before delayedLoopClip starts, counted down in Update only while canStop is
    /// set.
    /// </summary>
    private float delayedLoopPlay;
    private float delayedPlay;
    private AudioClip delayedLoopClip;
    private AudioClip delayedClip;

    private bool canStop;

    private void Awake()
    {
        Instance = this;
        GetAllSounds();
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Example: with a delay of 2, frames subtract about 2 seconds. At zero the clip goes back
        // through PlayLoopSound with its default delay of 0, so it plays on the shared loop
        // source.
        if (delayedLoopPlay > 0f && canStop)
        {
            delayedLoopPlay -= Time.deltaTime;
            if (delayedLoopPlay <= 0f)
            {
                delayedLoopPlay = 0f;
                PlayLoopSound(delayedLoopClip);
            }
        }
    }

    private void GetAllSounds()
    {
        // The cast assumes every asset in the folder is an AudioClip, and Add throws if two clips
        // share a name.
        Object[] soundObjects = Resources.LoadAll("Sounds");
        if (soundObjects.Length > 0)
        {
            foreach (var sound in soundObjects)
            {
                AudioClip clip = (AudioClip)sound;
                sounds.Add(clip.name, clip);
            }
        }
        else
        {
            Debug.LogWarning("Can't find sounds in dir _assets/Resources/Sounds_!");
        }
    }

    public void PlaySound(AudioClip clip)
    {
        if (clip)
        {
            // Lookup is by name, so an assigned clip plays only if a clip with the same name is in
            // Resources/Sounds, and the loaded copy is what plays.
            if (sounds.ContainsKey(clip.name))
            {
                oneShotSoundsSource.PlayOneShot(sounds[clip.name]);
            }
            else
            {
                Debug.LogWarning("Can't find audioclip with name : " + clip.name);
            }
        }
        else
        {
            Debug.LogWarning("Audioclip not attached to script");
        }
    }

    public void PlaySoundRaw(AudioClip clip)
    {
        if (clip)
        {
            oneShotSoundsSource.PlayOneShot(clip);
        }
        else
        {
            Debug.LogWarning("Audioclip not attached to script");
        }
    }

    public void PlayLoopSound(AudioClip clip, float delay = 0f, string postfix = "")
    {
        if (clip)
        {
            if (sounds.ContainsKey(clip.name))
            {
                if (delay == 0f)
                {
                    if (postfix == string.Empty)
                    {
                        // If the shared loop is already playing, the request is ignored rather
                        // than switching clips.
                        if (!loopSoundSource.isPlaying)
                        {
                            loopSoundSource.clip = sounds[clip.name];
                            loopSoundSource.loop = true;
                            loopSoundSource.Play();
                        }
                    }
                    else
                    {
                        CreateLoopObject(clip, postfix);
                    }
                }
                else
                {
                    // Only one delayed loop is kept, so a new delayed request overwrites the
                    // previous clip and delay.
                    delayedLoopPlay = delay;
                    delayedLoopClip = clip;
                    canStop = true;
                }
            }
            else
            {
                Debug.LogWarning("Can't find audioclip with name : " + clip.name);
            }
        }
        else
        {
            Debug.LogWarning("Audioclip not attached to script");
        }
    }

    private void CreateLoopObject(AudioClip clip, string postfix)
    {
        GameObject loopSoundObject = new GameObject();
        loopSoundObject.transform.parent = this.gameObject.transform;
        loopSoundObject.AddComponent<AudioSource>();
        loopSoundObject.name = "LoopSoundObject_" + postfix;
        loopSoundObject.GetComponent<AudioSource>().clip = sounds[clip.name];
        loopSoundObject.GetComponent<AudioSource>().loop = true;
        loopSoundObject.GetComponent<AudioSource>().mute = isSoundMuted;
        loopSoundObject.GetComponent<AudioSource>().Play();

        loopObjectsList.Add(postfix, loopSoundObject);
    }

    public void StopLoopSound(string postfix = "")
    {
        // An empty postfix stops the shared loop and also cancels any pending delayed loop.
        if (postfix == string.Empty)
        {
            loopSoundSource.Stop();
            loopSoundSource.loop = false;
            loopSoundSource.clip = null;
            StopDelayedSound();
        }
        else
        {
            // Unknown postfixes are ignored. Destroy removes the object and its AudioSource at the
            // end of the frame.
            if (loopObjectsList.ContainsKey(postfix))
            {
                Destroy(loopObjectsList[postfix]);
                loopObjectsList.Remove(postfix);
            }
        }
    }

    private void StopDelayedSound()
    {
        if (canStop)
        {
            canStop = false;
            delayedLoopPlay = 0f;
            delayedLoopClip = null;
        }
    }

    public void MuteSounds(bool flag)
    {
        // Child loop objects are created at runtime and are not in this array, so they are muted
        // here and as they are created.
        isSoundMuted = flag;
        foreach (var item in sources)
        {
            item.mute = flag;
        }
        foreach (var item in loopObjectsList.Values)
        {
            item.GetComponent<AudioSource>().mute = flag;
        }
    }

    /// <summary>
    /// Pitch applies only to the shared loop source, not to postfixed loop objects.
    /// </summary>
    public void SetLoopPitch(float value)
    {
        loopSoundSource.pitch = value;
    }

    /// <summary>
    /// Volume goes to the shared loop and every existing postfixed loop. Loop objects created later
    /// start at their default volume.
    /// </summary>
    public void SetLoopVolume(float value)
    {
        loopSoundSource.volume = value;
        if (loopObjectsList.Count > 0)
        {
            foreach (var item in loopObjectsList.Values)
            {
                item.GetComponent<AudioSource>().volume = value;
            }
        }
    }
}
