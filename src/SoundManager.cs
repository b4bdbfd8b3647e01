/*
 * Plays sound effects by clip name on AudioSource components added to this GameObject, reusing
 * sources from a free list and caching clips loaded from Resources/Sounds. The first instance to
 * wake becomes the static Instance. A coroutine hands each one-shot source back to the free list
 * after it finishes. Pause and resume act on every AudioSource currently on the object, and
 * isSound gates new playback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public static SoundManager Instance;
    Dictionary<string,AudioClip> allClips;
    
    List<AudioSource> allAudios;
    List<AudioSource> freeAudios;

    private float volume = 1;

    public bool isSound { get; set; }
    private void Awake()
    {
        // Only the first instance sets up its collections; a later copy keeps null lists and
        // leaves Instance pointing at the first.
        if (Instance == null)
        {
            Instance = this;
            allClips = new Dictionary<string, AudioClip>();
            allAudios = new List<AudioSource>();
            freeAudios = new List<AudioSource>();
            isSound = true;
        }
    }
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /**
    *播放一次性音效
    *clipName:音效名
    *是否循环播放
    */
    public void PlaySound(string clipName,bool isLoop=false)
    {
        if (!isSound) return;
        // GetClip loads and caches the clip on first use, so the second call below reads from the
        // cache.
        if ( isSound && GetClip(clipName) != null)
        {
            AudioSource source = GetAudioSource();
            source.volume = volume;
            source.loop = isLoop;
            if (clipName == "Ping")
            {
                // The "Ping" clip varies on each play, with volume and pitch each drawn between
                // 0.5 and 0.7; every other clip plays at full volume and normal pitch.
                source.volume = Random.Range(0.5f, 0.7f);
                source.pitch = Random.Range(0.5f, 0.7f);
            }
            else
            {
                source.volume = 1;
                source.pitch = 1;
            }    
            source.clip = GetClip(clipName);
            source.Play();
            if (!isLoop)
            {          
                // A one-shot source goes back to the free list once it has stopped playing (a lower
                // pitch plays longer than the clip); looping sources are never handed back.
                StartCoroutine("AudioSourceRecircle", source);     
            }
        }
    }

    IEnumerator AudioSourceRecircle(AudioSource source)
    {
        yield return new WaitForSeconds(source.clip.length);
        // A source paused by turning the sound off is not free until it has resumed and finished.
        while (source.isPlaying || !isSound) yield return null;
        // The Contains check keeps a source from being listed twice when it was already put back,
        // for example by ResetAudioSources.
        if (!freeAudios.Contains(source)) freeAudios.Add(source);
    }

    AudioSource GetAudioSource()
    {
        AudioSource source;

        if (freeAudios.Count > 0)
        {
            source = freeAudios[0];
            freeAudios.RemoveAt(0);
        }
        else
        {
            // New sources are added to this GameObject, which is why GetComponents on it finds
            // every source this manager has created.
            source = gameObject.AddComponent<AudioSource>();
        }
        return source;
    }

    public void ResetAudioSources()
    {
        AllSoundPause();
        // After pausing everything, every source on the object is marked free, looping ones
        // included.
        GetComponents<AudioSource>(allAudios);
        // A copy: later GetComponents refills of allAudios leave the free list alone.
        freeAudios = new List<AudioSource>(allAudios);
    }

    public void UpdateVolume(float num)
    {
        volume = num;
        // AudioListener.volume is global, so this scales all audio heard in the scene, not only
        // this manager's sources.
        AudioListener.volume = num;
    }
    

    public void SetSoundState(UnityEngine.Events.UnityAction OnCallback, UnityEngine.Events.UnityAction OffCallback)
    {
        // Flips the state and runs the callback for the new state: a call while sound is on turns
        // it off and runs OffCallback.
        if (isSound)
        {
            SoundOff();
            OffCallback();
        }
        else
        {
            SoundOn();
            OnCallback();
        }
    }

    public void SoundOn()
    {
        isSound = true;
        AllSoundResume();
    }

    public void SoundOff()
    {
        isSound = false;
        AllSoundPause();
    }


    public void AllSoundPause()
    {
        GetComponents<AudioSource>(allAudios);
        foreach (var source in allAudios)
        {
            source.Pause();
        }
    }

    public void AllSoundResume()
    {
        GetComponents<AudioSource>(allAudios);
        foreach (var source in allAudios)
        {           
                // Only paused sources go on; finished one-shots stay silent.
                source.UnPause();
        }
    }

    public void SoundPause(string clipName)
    {
        GetComponents<AudioSource>(allAudios);
        foreach (var source in allAudios)
        {
            // Every source whose clip has this name is affected, so several copies of one effect
            // pause together.
            if (source.clip.name == clipName)
            {
                source.Pause();
            }
        }
    }

    public void SoundResume(string clipName)
    {
        GetComponents<AudioSource>(allAudios);
        foreach (var source in allAudios)
        {
            if (source.clip.name == clipName)
            {
                source.Play();
            }
        }
    }

    AudioClip GetClip(string clipName)
    {
        AudioClip tempclip;
        string tempstr = "Sounds/";
        if (allClips.ContainsKey(clipName))
        {
            tempclip = allClips[clipName];

        }
        else
        {
            tempclip = Resources.Load(tempstr+clipName) as AudioClip;
            // A failed load is not cached, so each later request for that name tries Resources
            // again.
            if (tempclip == null)
            {
                Debug.Log("音频加载路径错误");
                return tempclip;
            }
            allClips.Add(clipName, tempclip);
        }
        return tempclip;
    }
    
}
