// Stand-in for Spine.ExposedList (Spine runtime): the list type of the runtime's collections.
using System.Collections.Generic;

namespace Spine
{
    public class ExposedList<T> : List<T>
    {
    }
}
