// Stand-in for DG.Tweening.ScrambleMode (DOTween): Numerals fills the not yet written part of a DOText with random digits.
namespace DG.Tweening
{
    public enum ScrambleMode
    {
        Numerals
    }
}
