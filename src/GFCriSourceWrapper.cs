using UnityEngine;

/// <summary>
/// A sound source over a CRI atom source on the host object: plays a cue of a registered cue
/// sheet. Several cues may overlap (UI and battle sounds).
/// </summary>
public class GFCriSourceWrapper
{
    protected CriAtomSource source;

    public GFCriSourceWrapper(GameObject host)
    {
        source = host.AddComponent<CriAtomSource>();
    }

    public float volume
    {
        get { return source.volume; }
        set { source.volume = value; }
    }

    public virtual void Play(string cueSheet, string cueName)
    {
        source.cueSheet = cueSheet;
        source.Play(cueName);
    }

    public virtual void Stop()
    {
        source.Stop();
    }
}
