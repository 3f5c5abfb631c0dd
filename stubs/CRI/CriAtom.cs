// Stand-in for CriAtom (CRI ADX2 / CRIWARE Unity plug-in): registers cue sheets; there is no audio output.
using System.Collections.Generic;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
    static readonly Dictionary<string, CriAtomExAcb> sheets = new Dictionary<string, CriAtomExAcb>();

    public static void AddCueSheet(string name, string acbFile, string awbFile, object binder)
    {
        sheets[name] = new CriAtomExAcb();
    }

    public static void AddCueSheet(string name, byte[] acbData, string awbFile, object binder)
    {
        sheets[name] = new CriAtomExAcb();
    }

    public static CriAtomExAcb GetAcb(string name)
    {
        CriAtomExAcb acb;
        return sheets.TryGetValue(name, out acb) ? acb : null;
    }
}
