using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public enum Clips
    {
        BigWoosh, BigWooshReversed, Brawler, ButtonNormal, ButtonTiny, Coin, Complete, Drop, Explosion,
        FallingTile, Flip, GameOver, Goofy, GoofyReversed, Jackpot, Laser, Match, Merge,
        MusicGameplay, MusicLobby, MusicSlots, NextLevel, Nooo, OhNo, Reveal, Selected, Shuffling,
        SlotButton, SlotLoop, SlotStop, SlotWin, SlotWrong, SlowCeleb, Steps, TileCollection,
        Woohoo, Woosh, Wrong, Yay, Yes, Yolo
    }

    public enum Sources { SFX }

    public static SoundManager Instance { get; private set; }

    private const string MusicKey = "music";
    private const string SfxKey = "sfx";

    private readonly Dictionary<Clips, AudioClip> _clips = new Dictionary<Clips, AudioClip>();
    private readonly Dictionary<Sources, AudioSource> _sources = new Dictionary<Sources, AudioSource>();
    private AudioSource _music;
    // its own generator, so that sounds leave the game's random sequence alone
    private readonly System.Random _pitchRandom = new System.Random(0);

    public bool IsMusicAvailable { get { return PlayerPrefsX.GetBool(MusicKey, true); } }
    public bool IsSfxAvailable { get { return PlayerPrefsX.GetBool(SfxKey, true); } }

    void Awake()
    {
        Instance = this;
        foreach (Sources source in System.Enum.GetValues(typeof(Sources)))
        {
            _sources[source] = gameObject.AddComponent<AudioSource>();
        }
        _music = gameObject.AddComponent<AudioSource>();
        _music.loop = true;
    }

    private AudioClip GetClip(Clips clip)
    {
        AudioClip audio;
        if (!_clips.TryGetValue(clip, out audio))
        {
            audio = Resources.Load<AudioClip>("Sounds/" + clip);
            if (audio == null) audio = AudioClip.Create(clip.ToString(), 1, 1, 44100, false);
            _clips[clip] = audio;
        }
        return audio;
    }

    /// randomPitch: the clip plays slightly higher or lower (0.9 to 1.1)
    public void PlaySfx(Clips clip, bool randomPitch = false, Sources source = Sources.SFX)
    {
        float pitch = randomPitch ? 0.9f + 0.2f * (float)_pitchRandom.NextDouble() : 1f;
        Play(clip, pitch, source);
    }

    public void PlaySfx(Clips clip, float pitch)
    {
        Play(clip, pitch, Sources.SFX);
    }

    private void Play(Clips clip, float pitch, Sources source)
    {
        if (!IsSfxAvailable) return;
        AudioSource audioSource = _sources[source];
        audioSource.pitch = pitch;
        audioSource.PlayOneShot(GetClip(clip));
    }

    public void PlayMusic(Clips clip)
    {
        _music.clip = GetClip(clip);
        _music.volume = 1f;
        if (IsMusicAvailable) _music.Play();
    }

    public IEnumerator FadeMusic(bool fadeOut, float seconds = 1f)
    {
        float from = _music.volume;
        float to = fadeOut ? 0f : 1f;
        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / seconds;
            _music.volume = Mathf.Lerp(from, to, t);
            yield return null;
        }
        _music.volume = to;
    }

    public IEnumerator StartSceneSounds()
    {
        PlayMusic(Clips.MusicLobby);
        _music.volume = 0f;
        IEnumerator fade = FadeMusic(false, 1f);
        while (fade.MoveNext()) yield return fade.Current;
    }

    public IEnumerator StartGameplaySounds()
    {
        IEnumerator fade = FadeMusic(true, 0.5f);
        while (fade.MoveNext()) yield return fade.Current;
        PlayMusic(Clips.MusicGameplay);
    }

    public void SetMusicAvailability(bool available)
    {
        PlayerPrefsX.SetBool(MusicKey, available);
        PlayerPrefs.Save();
        if (available) _music.Play();
        else _music.Stop();
    }

    public void SetSfxAvailability(bool available)
    {
        PlayerPrefsX.SetBool(SfxKey, available);
        PlayerPrefs.Save();
    }
}
