/*
 * Plays audio clips registered under string keys, through one singleton component that owns a
 * background-music source, a shared one-shot effect source and two growable pools of sources for
 * single-play and looping effects. AddSound must run first: it loads a clip from the asset bundle
 * manager and stores it with its type, volume and priority. PlaySound, StopSound and MuteSound
 * then look up the key and branch on the stored type. The global volume setters clamp to 0..1 and
 * set the mute flags, which the private play methods check before they start playback; each
 * source's volume is the stored per-sound volume times the matching global volume.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class B1SoundManager : MonoSingleton<B1SoundManager>
{
    // data class for sound data
    private class B1SoundData
    {
        /// <summary>
        /// Type picks the source and play path in PlaySound, StopSound and MuteSound; Volume is
        /// multiplied by globalVolume or globalEffectVolume before it reaches a source.
        /// </summary>
        public B1Enums.SoundType Type;
        public AudioClip Sound;
        public float Volume;
        public int Priority;
        public float Pitch;

        public B1SoundData(B1Enums.SoundType type, AudioClip sound, float volume, int priority, float pitch)
        {
            Type = type;
            Sound = sound;
            Volume = volume;
            Priority = priority;
            Pitch = pitch;
        }

    }
    //------------------------------------------------------------------

    private Dictionary<string, B1SoundData> PlaySoundList = new Dictionary<string, B1SoundData>();

    /// <summary>
    /// Created on the first PlayBGM and never replaced, so both BGM types share it and a new track
    /// always replaces the old one.
    /// </summary>
    private AudioSource bgmAudioSource;
    /// <summary>
    /// A single source serves every SOUND_EFFECT; PlayOneShot lets several clips overlap on it.
    /// </summary>
    private AudioSource effAudioSource;

    /// <summary>
    /// Both pools stay null until the first play of their kind and only shrink through Clear.
    /// </summary>
    private List<AudioSource> onceAudioSource;
    private List<AudioSource> loopeffAudioSource;

    /// <summary>
    /// Kept in 0..1 by the setters below.
    /// </summary>
    private float globalVolume = 1f;
    private float globalEffectVolume = 1f;

    /// <summary>
    /// Key of the last BGM requested, even while muted; StopBGM sets it to empty, which leaves
    /// unmuting with nothing to replay.
    /// </summary>
    private string lastBGMName = null;

    private bool isBGMMute = false;

    private bool isEffMute = false;
    private bool isOnceMute = false;
    private bool isLoopEffMute = false;

    /// <summary>
    /// The pooled AudioSource components are destroyed, so none keeps playing untracked, and the
    /// pool lists are emptied.
    /// </summary>
    public void Clear()
    {
        // The null checks skip pools that were never built; the BGM and shared effect sources are
        // left as they are.
        if (onceAudioSource != null)
        {
            onceAudioSource.ForEach(Destroy);
            onceAudioSource.Clear();
        }

        if (loopeffAudioSource != null)
        {
            loopeffAudioSource.ForEach(Destroy);
            loopeffAudioSource.Clear();
        }
    }

    public float GlobalVolume
    {
        set {
            // Example: stored BGM volume 0.8 and value 0.5 give a BGM volume of 0.4 through the
            // unmute branch; value -2 clamps to 0 and mutes; value 1.5 clamps to 1.
            globalVolume = Mathf.Clamp(value, 0f, 1f);
            IsBGMMute = globalVolume > 0 ? false : true;
        }
    }
    public float GlobalEffectVolume
    {
        set {
            // All three effect flags follow one value. Effects already playing keep their volume,
            // and only later plays use the new value.
            globalEffectVolume = Mathf.Clamp(value, 0f, 1f);
            IsEffMute = globalEffectVolume > 0 ? false : true;
            IsOnceMute = globalEffectVolume > 0 ? false : true;
            IsLoopEffMute = globalEffectVolume > 0 ? false : true;
        }
    }

    public bool IsBGMMute {
        get {
            return isBGMMute;
        }
        set {
            isBGMMute = value;
            
            if( isBGMMute )
            {
                if (bgmAudioSource != null)
                {
                    // Muting only zeroes the volume, so the track keeps playing and keeps its
                    // position.
                    bgmAudioSource.volume = 0;
                }
            }
            else
            {
                // Unmuting replays the last BGM by name; PlaySound skips it when that name is
                // already playing, so a playing track gets its volume back here. Nothing happens
                // after StopBGM because the name is then empty.
                B1SoundData bgmData = null;
                if (bgmAudioSource != null && bgmAudioSource.isPlaying && !string.IsNullOrEmpty(lastBGMName) && PlaySoundList.TryGetValue(lastBGMName, out bgmData))
                {
                    bgmAudioSource.volume = bgmData.Volume * globalVolume;
                }
                PlaySound(lastBGMName);
            }
        }
    }

    public float BGMVolume
    {
        set {

            // Result is stored volume × globalVolume × value, clamped: 0.8 × 0.5 × 3 = 1.2 becomes
            // 1. Without a registered last BGM the stored volume counts as 1.0. The next PlayBGM
            // or unmute resets the volume and drops this factor.
            if (bgmAudioSource != null && !isBGMMute)
            {
                float tempPlayerTime = 1.0f;
                if (!string.IsNullOrEmpty(lastBGMName))
                {
                    if(PlaySoundList.ContainsKey(lastBGMName))
                    {
                        tempPlayerTime = PlaySoundList[lastBGMName].Volume;
                    }
                }
                bgmAudioSource.volume = Mathf.Clamp(tempPlayerTime * globalVolume * value, 0f, 1f);
            }
        }
    }

    /// <summary>
    /// Plain flags: setting them changes only later plays, not sources already sounding.
    /// </summary>
    public bool IsEffMute
    {
        set { isEffMute = value; }
        get { return isEffMute; }
    }
    public bool IsOnceMute
    {
        set { isOnceMute = value; }
        get { return isOnceMute; }
    }
    public bool IsLoopEffMute
    {
        set { isLoopEffMute = value; }
        get { return isLoopEffMute; }
    }
    public void AddSound(string name, B1Enums.SoundType type, string soundName, float volume, int priority, float pitch)
    {
        // A duplicate key is ignored and the first registration stays; a failed clip load logs and
        // registers nothing, so playing that key later does nothing.
        if (PlaySoundList.ContainsKey(name) == false)
        {
            AudioClip playSound = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_SOUND, soundName, typeof(AudioClip)) as AudioClip;

            if(playSound == null)
            {
                B1DebugHelper.LogError("clip is null : " + soundName);
                return;
            }

            PlaySoundList.Add(name, new B1SoundData(type, playSound, volume, priority, pitch));
        }
    }

    /// <summary>
    /// 효과음 플레이
    /// </summary>
    /// <param name="name"></param>
    public void PlaySound(string name)
    {
        // Needed because Dictionary.TryGetValue throws on a null key.
        if(string.IsNullOrEmpty(name))
        {
            return;
        }

        B1SoundData soundData = null;

        if (PlaySoundList.TryGetValue(name, out soundData))
        {
            switch (soundData.Type)
            {
                case B1Enums.SoundType.SOUND_BGM_LOOP:
                    if (string.IsNullOrEmpty(name) == false)
                    {
                        // The track restarts only when the key changes or the source is missing or
                        // idle. Asking for the playing track again leaves it uninterrupted.
                        if (string.Equals(lastBGMName, name) == false || bgmAudioSource == null || bgmAudioSource.isPlaying == false)
                        {
                            lastBGMName = name;
                            PlayBGM(soundData.Sound, soundData.Volume, soundData.Priority);
                        }
                    }
                    break;

                case B1Enums.SoundType.SOUND_BGM_ONCE:
                    if (string.IsNullOrEmpty(name) == false)
                    {
                        if (string.Equals(lastBGMName, name) == false || bgmAudioSource == null || bgmAudioSource.isPlaying == false)
                        {
                            lastBGMName = name;
                            // Same shared source as the looping BGM, but played with loop off.
                            PlayBGM(soundData.Sound, soundData.Volume, soundData.Priority, false);
                        }
                    }
                    break;
                
                case B1Enums.SoundType.SOUND_EFFECT:
                    // Effects skip the lastBGMName bookkeeping entirely.
                    PlayEffect(soundData.Sound, soundData.Volume, soundData.Priority);
                    break;
                
                case B1Enums.SoundType.SOUND_EFFECTONCE:
                    PlayEffectOnce(soundData.Sound, soundData.Volume, soundData.Priority);
                    break;
                
                case B1Enums.SoundType.SOUND_EFFECTLOOP:
					PlayEffectLoop(soundData.Sound, soundData.Volume, soundData.Priority);
					break;
            }
        }       
    }

    public void MuteSound( string name, bool mute)
    {
        if(string.IsNullOrEmpty(name))
        {
            return;
        }

        B1SoundData soundData = null;

        if (PlaySoundList.TryGetValue(name, out soundData))
        {
            switch (soundData.Type)
            {
                case B1Enums.SoundType.SOUND_BGM_LOOP:
                    break;
                
                case B1Enums.SoundType.SOUND_BGM_ONCE:
                    break;
                
                case B1Enums.SoundType.SOUND_EFFECT:
                    break;
                
                case B1Enums.SoundType.SOUND_EFFECTONCE:
                    break;
                
                case B1Enums.SoundType.SOUND_EFFECTLOOP:
                    // Only looping effects can be muted here. Every pooled loop source that holds
                    // this clip is muted, but not while the loop-effect flag is set; other types
                    // do nothing.
                    if (isLoopEffMute == false && loopeffAudioSource != null)
                    {
                        foreach (AudioSource curItem in loopeffAudioSource)
                        {
                            if (curItem.clip == soundData.Sound)
                            {
                                curItem.mute = mute;
                            }
                        }
                    }
                    break;
            }
        }       
    }

    public void StopSound( string name )
    {
        B1SoundData soundData = null;

        if (PlaySoundList.TryGetValue(name, out soundData))
        {
            switch(soundData.Type)
            {
                // Either BGM key stops whatever BGM is playing, not only its own track.
                case B1Enums.SoundType.SOUND_BGM_LOOP:
                    StopBGM();
                    break;

                case B1Enums.SoundType.SOUND_BGM_ONCE:
                    StopBGM();
                    break;

                case B1Enums.SoundType.SOUND_EFFECT:
                    break;

                // Matching loop sources are stopped but stay in the pool, idle, for reuse;
                // SOUND_EFFECTONCE has no case and is not stopped.
                case B1Enums.SoundType.SOUND_EFFECTLOOP:
                    if (loopeffAudioSource != null)
                    {
                        foreach (AudioSource curItem in loopeffAudioSource)
                        {
                            if (curItem.clip == soundData.Sound)
                            {
                                curItem.Stop();
                            }
                        }
                    }
                    break;
            }
        }
    }

    private void PlayBGM(AudioClip clip, float volume, int priority, bool loop = true)
    {
        // clip null check
        if(clip == null)
        {
            B1DebugHelper.Log("clip == null");
            return;
        }

        // bg music source
        if (bgmAudioSource == null)
        {
            bgmAudioSource = gameObject.AddComponent<AudioSource>();
            // The loop set here is overwritten before every Play.
            bgmAudioSource.loop = loop;
            bgmAudioSource.playOnAwake = false;
        }

        // When muted the clip is not assigned, but the caller has already stored lastBGMName, so
        // unmuting plays this track.
        if (isBGMMute == false)
        {
            bgmAudioSource.clip = clip;
            bgmAudioSource.volume = volume * globalVolume;

            bgmAudioSource.priority = priority;
            bgmAudioSource.loop = loop;
            bgmAudioSource.Play();
        }
    }

    private void PlayEffect(AudioClip clip, float volume, int priority)
    {
        // clip null check
        if (clip == null)
        {
            B1DebugHelper.Log("clip == null");
            return;
        }

        // effect source
        if (effAudioSource == null)
        {
            effAudioSource = gameObject.AddComponent<AudioSource>();
            effAudioSource.loop = false;
            effAudioSource.playOnAwake = false;
            // Priority is set only when the source is created, so every later effect keeps the
            // first caller's priority.
            effAudioSource.priority = priority;
        }

        if (isEffMute == false)
        {
            // PlayOneShot scales by its volume argument and leaves the source's own volume alone.
            effAudioSource.PlayOneShot(clip, volume * globalEffectVolume);
        }
    }

    private void PlayEffectOnce(AudioClip clip, float volume, int priority)
    {
        // clip null check
        if (clip == null)
        {
            B1DebugHelper.Log("clip == null");
            return;
        }

        // Create effect
        if (onceAudioSource == null)
        {
            onceAudioSource = new List<AudioSource>();
        }

        AudioSource source = null;

        // A source is chosen in order: the first one already holding this clip, else the first
        // idle one, else a new one added to the pool.
        int onceAudioSorceCount = onceAudioSource.Count;
        for (int i = 0; i < onceAudioSorceCount; i++)
        {
            AudioSource curAudio = onceAudioSource[i];
            if (curAudio.clip == clip)
            {
                source = curAudio;
                break;
            }
        }

        if (source == null)
        {
            for (int i = 0; i < onceAudioSorceCount; i++)
            {
                AudioSource curAudio = onceAudioSource[i];
                if (curAudio.isPlaying == false)
                {
                    source = curAudio;
                    break;
                }
            }
        }

        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            if (source == null)
            {
                B1DebugHelper.Log("source == null");
            }
            source.loop = false;
            source.playOnAwake = false;
            onceAudioSource.Add(source);
        }

        if (isOnceMute == false)
        {
            // A busy source restarts only after playing longer than maxDistance × 0.0005 seconds.
            // With Unity's default maxDistance of 500 that is 0.25 s; earlier requests for the
            // same clip are dropped.
            if (source.isPlaying == false || source.time > source.maxDistance * 0.001f * 0.5f)
            {
                // Volume, priority and clip are reassigned on every restart because pooled sources
                // are shared between clips.
                source.volume = volume * globalEffectVolume;
                source.priority = priority;
                source.clip = clip;
                source.Play();
            }
        }
    }

    private void PlayEffectLoop(AudioClip clip, float volume, int priority)
    {
        // clip null check
        if (clip == null)
        {
            B1DebugHelper.Log("clip == null");
            return;
        }

        // Create effect
        if (loopeffAudioSource == null)
        {
            loopeffAudioSource = new List<AudioSource>();
        }

        AudioSource source = null;

        int loopeffAudioSorceCount = loopeffAudioSource.Count;
        for (int i = 0; i < loopeffAudioSorceCount; i++)
        {
            AudioSource curAudio = loopeffAudioSource[i];
            if (curAudio.clip == clip)
            {
                source = curAudio;
                break;
            }
        }

        if (source == null)
        {
            for (int i = 0; i < loopeffAudioSorceCount; i++)
            {
                AudioSource curAudio = loopeffAudioSource[i];
                if (curAudio.isPlaying == false)
                {
                    source = curAudio;
                    break;
                }
            }
        }

        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            // Every pooled loop source is created looping, and the loop setting is not changed
            // later.
            source.loop = true;
            source.playOnAwake = false;
            loopeffAudioSource.Add(source);
        }

        if (isLoopEffMute == false)
        {
            // A matching loop that is already playing is left alone, so repeated requests keep one
            // loop per clip instead of stacking.
            if (source.isPlaying == false)
            {
                source.volume = volume * globalEffectVolume;
                source.priority = priority;
                source.clip = clip;
                source.Play();
            }
        }
    }


    public void StopBGM()
    {
        // Empty and null are treated alike by the IsNullOrEmpty checks, so after this any BGM key
        // plays from the start.
        lastBGMName = string.Empty;

        if (bgmAudioSource != null)
        {
            if( bgmAudioSource.isPlaying )
            {
                bgmAudioSource.Stop();
            }
        }
    }
}
