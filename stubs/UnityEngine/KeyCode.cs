// Stand-in for UnityEngine.KeyCode (Unity engine): the keyboard keys the game asks about.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Delete = 127,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        LeftControl = 306
    }
}
