// SKELETON (compile-only, to be replaced)
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager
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
    public static SoundManager Instance { get; }
    public bool IsMusicAvailable { get; }
    public bool IsSfxAvailable { get; }
    public void PlaySfx(Clips clip, bool flag = false, Sources source = Sources.SFX) => throw null;
    public void PlaySfx(Clips clip, float value) => throw null;
    public void PlayMusic(Clips clip) => throw null;
    public IEnumerator FadeMusic(bool fadeOut, float seconds = 0f) => throw null;
    public void SetMusicAvailability(bool available) => throw null;
    public void SetSfxAvailability(bool available) => throw null;
    public IEnumerator StartSceneSounds() => throw null;
    public IEnumerator StartGameplaySounds() => throw null;
}
