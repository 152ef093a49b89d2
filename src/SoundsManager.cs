using System;
using System.Collections.Generic;
using UnityEngine;

public enum SoundType
{
    buttonTap,
    step,
    pickUp,
    pickUpCrystal,
    interactMiniGame,
    win
}

/// <summary>
/// Plays the game's sounds by type, kept across scenes. An item plays its clips in turn when it is
/// a sequence, or one at random, and no more than maxActive of them at once.
/// </summary>
public class SoundsManager : AbstractSingletone<SoundsManager>
{
    [Serializable]
    public class SoundItem
    {
        public string name;
        public SoundType type;
        public AudioClip[] clips;
        public bool isSequence;
        public int maxActive = 1;
        [NonSerialized] public int next;
        [NonSerialized] public List<AudioSource> sources = new List<AudioSource>();
    }

    public SoundsData soundsData;

    private Dictionary<SoundType, SoundItem> sounds;

    protected override void OnInstanceAwake()
    {
        base.OnInstanceAwake();
        DontDestroyOnLoad(gameObject);
        sounds = new Dictionary<SoundType, SoundItem>(new SoundTypeComparer());
        foreach (var item in soundsData.sounds)
            sounds[item.type] = item;
    }

    public void PlaySoundType(SoundType type) => PlaySoundType(type, 0f);

    /// <summary>
    /// Plays the sound after the delay in seconds.
    /// </summary>
    public void PlaySoundType(SoundType type, float delay)
    {
        SoundItem item;
        if (!sounds.TryGetValue(type, out item) || item.clips.Length == 0)
            return;
        if (delay > 0)
        {
            StartCoroutine(Delayed(type, delay));
            return;
        }

        AudioSource source = null;
        int active = 0;
        foreach (var s in item.sources)
        {
            if (s.isPlaying) active++;
            else if (source == null) source = s;
        }
        if (active >= item.maxActive)
            return;
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            item.sources.Add(source);
        }
        source.clip = item.isSequence ? item.clips[item.next++ % item.clips.Length] : item.clips[UnityEngine.Random.Range(0, item.clips.Length)];
        source.Play();
    }

    private System.Collections.IEnumerator Delayed(SoundType type, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlaySoundType(type, 0f);
    }
}
