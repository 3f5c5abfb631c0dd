using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A source that plays one cue at a time (music, voices): a new cue stops the one playing. It
/// registers the cue sheets it plays from itself (from bytes) and keeps them, so a sheet loaded
/// once is only switched to afterwards. cueName is the cue playing, null once stopped.
/// </summary>
public class GFCriSourceExclusive : GFCriSourceWrapper
{
    private readonly HashSet<string> sheets = new HashSet<string>();
    private string currentSheet;

    public GFCriSourceExclusive(GameObject host) : base(host)
    {
    }

    public string cueName { get; private set; }

    public bool loop
    {
        get { return source.loop; }
        set { source.loop = value; }
    }

    /// <summary>
    /// Length of the cue playing, in seconds; 0 when nothing plays or the sheet does not know it.
    /// </summary>
    public float length
    {
        get
        {
            if (cueName == null || currentSheet == null)
            {
                return 0f;
            }
            CriAtomExAcb acb = CriAtom.GetAcb(currentSheet);
            CriAtomEx.CueInfo info;
            if (acb == null || !acb.GetCueInfo(cueName, out info))
            {
                return 0f;
            }
            return info.length / 1000f;
        }
    }

    /// <summary>
    /// Registers a sheet from its acb bytes (and awb file name and binder, if any) and makes it
    /// current.
    /// </summary>
    public void SetSheet(string sheetName, byte[] acbData, string awbFile, object binder)
    {
        CriAtom.AddCueSheet(sheetName, acbData, awbFile, binder);
        sheets.Add(sheetName);
        SetSheet(sheetName);
    }

    /// <summary>
    /// Makes a sheet registered before the current one.
    /// </summary>
    public void SetSheet(string sheetName)
    {
        currentSheet = sheetName;
        source.cueSheet = sheetName;
    }

    /// <summary>
    /// Registered here and accepted by the library.
    /// </summary>
    public bool HasSheet(string sheetName)
    {
        return sheets.Contains(sheetName) && CriAtom.GetAcb(sheetName) != null;
    }

    public void Play(string cue)
    {
        source.Stop();
        source.cueSheet = currentSheet;
        source.Play(cue);
        cueName = cue;
    }

    public override void Play(string cueSheet, string cue)
    {
        SetSheet(cueSheet);
        Play(cue);
    }

    public override void Stop()
    {
        source.Stop();
        cueName = null;
    }

    public void Pause(bool pause)
    {
        source.Pause(pause);
    }

    public bool IsPaused()
    {
        return source.IsPaused();
    }
}
