using UnityEngine;

/// <summary>
/// Sets up the CRI audio library on the audio host object: the CriAtom component that the cue
/// sheets are registered with. Done once, by the first CommonAudioController.Instance.
/// </summary>
public class GFCriAudioWrapper
{
    private CriAtom atom;

    public void Init(GameObject host)
    {
        atom = host.GetComponent<CriAtom>();
        if (atom == null)
        {
            atom = host.AddComponent<CriAtom>();
        }
    }
}
