// Stand-in for CriAtomExAcb (CRI ADX2 plug-in): a registered cue sheet; with no audio data it knows no cue.
public class CriAtomExAcb
{
    public bool GetCueInfo(string cueName, out CriAtomEx.CueInfo info)
    {
        info = new CriAtomEx.CueInfo();
        return false;
    }
}
