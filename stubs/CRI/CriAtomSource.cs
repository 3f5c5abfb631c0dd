// Stand-in for CriAtomSource (CRI ADX2 plug-in): a sound source that keeps its settings and plays nothing.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
    public string cueSheet;
    public float volume = 1f;
    public bool loop;
    bool paused;

    public void Play(string cueName) { paused = false; }
    public void Stop() { paused = false; }
    public void Pause(bool pause) { paused = pause; }
    public bool IsPaused() { return paused; }
}
