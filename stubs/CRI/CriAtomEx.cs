// Stand-in for CriAtomEx (CRI ADX2 plug-in): the cue information record.
public static class CriAtomEx
{
    public struct CueInfo
    {
        public long length;
    }
}
