/*
 * Represents a cell of a 3x3 or 5x5 battle grid as an (x, y) pair plus a grid type, with 1-based
 * ids laid out row by row, where x is the row. The static constructor fills two dictionaries that
 * relate 3x3 ids to ids on a 5x5 grid. GetEffectedGrid uses them to place a target cell relative
 * to a source cell and map the result back onto the 3x3 grid. Equals, == and != compare x and y
 * only and ignore type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GF
{
    namespace Battle
    {
        public struct GridPos
        {
            public enum GridType
            {
                grid3x3 = 0,
                grid5x5 = 1
            }

            public GridType type;
            public int x, y;
            /// <summary>
            /// Keys are 3x3 ids, including a key 0 that maps to the same value as key 1.
            /// </summary>
            public static Dictionary<int, int> map9to25 = new Dictionary<int, int>();
            public static Dictionary<int, int> map25to9 = new Dictionary<int, int>();

            static GridPos()
            {
                map9to25.Add(0, 7);
                map25to9.Add(0, 1);

                map9to25.Add(1, 7);
                map25to9.Add(7, 1);

                map9to25.Add(2, 8);
                map25to9.Add(8, 2);

                map9to25.Add(3, 9);
                map25to9.Add(9, 3);

                map9to25.Add(4, 12);
                map25to9.Add(12, 4);

                map9to25.Add(5, 13);
                map25to9.Add(13, 5);

                map9to25.Add(6, 14);
                map25to9.Add(14, 6);

                map9to25.Add(7, 17);
                map25to9.Add(17, 7);

                map9to25.Add(8, 18);
                map25to9.Add(18, 8);

                map9to25.Add(9, 19);
                map25to9.Add(19, 9);
            }

            public GridPos(int x, int y, GridType type = GridType.grid3x3)
            {
                this.type = type;
                this.x = x;
                this.y = y;
            }

            /// <summary>
            /// Inverse of ToId: the id is made 0-based and then split by dimension, so id 6 on a
            /// 3x3 grid becomes (1,2).
            /// </summary>
            public GridPos(int intPosition, GridType type = GridType.grid3x3)
            {
                this.type = type;
                x = 0;
                y = 0;

                intPosition--;
                x = intPosition / dimension;
                y = intPosition % dimension;

            }
            public int dimension
            {
                get
                {
                    if (type == GridType.grid3x3)
                    {
                        return 3;
                    }

                    return 5;
                }
            }

            /// <summary>
            /// On 3x3, (0,0) is 1 and (2,2) is 9; on 5x5 the ids run from 1 to 25.
            /// </summary>
            public int ToId()
            {
                return x * dimension + y + 1;
            }

            /// <summary>
            /// Uses the 3x3 formula whatever the type is, so x and y must lie in 0..2 for the key
            /// to exist in map9to25.
            /// </summary>
            public int ToId25()
            {
                return map9to25[x * 3 + y + 1];
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                try
                {
                    return x == ((GridPos)obj).x && y == ((GridPos)obj).y;
                }
                catch 
                {
                    return false;
                }
            }

            /// <summary>
            /// The source's 5x5 id, minus 13 (the value for the 3x3 centre), is added to the target
            /// id. Only results found in map25to9 map back; anything else gives (-1,-1). Example:
            /// source (2,2) gives 19, and target (0,0) gives 19 - 13 + 1 = 7, which maps to 1, that
            /// is, cell (0,0).
            /// </summary>
            public static GridPos GetEffectedGrid(GridPos source, GridPos target)
            {
                int pos = source.ToId25() - 13 + target.ToId();
                if (map25to9.ContainsKey(pos) && pos != 0)
                {
                    return new GridPos(map25to9[pos], GridType.grid3x3);
                }
                else
                {
                    return new GridPos(-1, -1, GridType.grid3x3);
                }
            }

            public override string ToString()
            {
                return x.ToString() + "," + y.ToString();
            }

            /// <summary>
            /// The result is true when x and y match; type is not compared.
            /// </summary>
            public static bool operator == (GridPos left,GridPos right)
            {
                bool leftNull = false;
                try 
                {
                    if (left.x == 0)
                    {
                        left.x = 0;
                    }
                }
                catch 
                {
                    leftNull = true;
                }

                bool rightNull = false;
                try
                {
                    if (right.x == 0)
                    {
                        right.x = 0;
                    }
                }
                catch
                {
                    rightNull = true;
                }

                if (leftNull || rightNull)
                {
                    return leftNull == rightNull;
                }

                return left.x == right.x && left.y == right.y;
            }


            public static bool operator !=(GridPos left,GridPos right)
            {
                try
                {
                    return left.x != right.x || left.y != right.y;
                }
                catch 
                {
                    return false;
                }
            }
        }
    }
}
