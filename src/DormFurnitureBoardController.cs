/*
 * Divides a rectangle of width by height world units into gridWidth by gridHeight cells and
 * converts between cell coordinates and world points. It also records which furniture covers each
 * cell and finds walking routes across the board. Init must run first; it creates one
 * dictBoardInfo entry per cell, keyed by x + y * gridWidth. Furniture controllers fill those
 * entries when their position changes, and UpdateCollisonInfo flags the pieces that share cells.
 * UpdateBarrier rebuilds the obstacle grid from standing furniture on the current floor.
 * IsBarrier, GetNearestPos and the A* search in CalculateRoute read that grid, so UpdateBarrier
 * has to have run before them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/**
 * @brief 按一定大小切分矩形区域生成指定大小的矩形格子，用于寝室系统中的摆放功能
 */
public class DormFurnitureBoardController : MonoBehaviour
{

    /// <summary>
    /// 面板横轴对应世界坐标的哪个轴
    /// </summary>
    public enum BoardAxis
    {
        X_Z,        //上横向面板
        X_Y,        //墙壁面板
    }

    public float width;    // board的宽度
    public float height;   // board的高度
    public int gridWidth;   //board被切分的网格（横向）数量
    public int gridHeight;  //board被切分的网格（纵向）数量
    public BoardAxis axis;  //board所处的轴（X_Z/X_Y）

    /// <summary>
    /// A search node. pos is its cell and posFrom is the parent cell used to walk the path back. g
    /// is the cost so far and h is the estimate to the target. Equality compares pos only, so two
    /// nodes at (3,4) with different costs are equal.
    /// </summary>
    private struct AStarPoint
    {
        /// <summary>
        /// Integer step costs: 10 for a straight step and 14 for a diagonal, close to 10 times the
        /// square root of 2.
        /// </summary>
        public const int NORMAL_COST = 10;
        public const int OBLIQUE_COST = 14;
        public BoardVector pos;
        public BoardVector posFrom;
        public int g;
        public int h;

        public AStarPoint(BoardVector pos, int g, BoardVector to, BoardVector from)
        {
            this.pos = pos;
            this.g = g;
            // The estimate is the grid distance to the target scaled by the straight-step cost.
            this.h = pos.GridDistance(to) * NORMAL_COST;
            posFrom = from;
        }
        /// <summary>
        /// The open node with the lowest f is expanded next.
        /// </summary>
        public int f
        {
            get
            {
                return g + h;
            }
        }

        public override bool Equals(object obj)
        {
            return this == (AStarPoint)obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(AStarPoint lhs, AStarPoint rhs)
        {
            return lhs.pos == rhs.pos;
        }

        public static bool operator !=(AStarPoint lhs, AStarPoint rhs)
        {
            return lhs.pos != rhs.pos;
        }
    }

    /// <summary>
    /// 矩形面板上的格子标记，格子上摆放的家具
    /// </summary>
    public Dictionary<int, Dictionary<long, DormFurnitureController>> dictBoardInfo = new Dictionary<int, Dictionary<long, DormFurnitureController>>();
    /// <summary>
    /// Indexed [x, y]. It is null until the first UpdateBarrier, and in-range IsBarrier calls need
    /// it.
    /// </summary>
    private bool[,] isBarrier;   //包含格子上有家具已摆放的情况
    private List<BoardVector> listInteractivePos;

    public void Start()
    {
    }

    /// <summary>
    /// 传入格子数量
    /// </summary>
    /// <param name="arrStrSize"></param>
    public void Init(string[] arrStrSize)
    {
        // Element 0 holds the column count and element 1 the row count, as integer text. Ids run
        // row by row; on a 4 by 3 board, cell (2,1) gets 2 + 1 * 4 = 6. Calling Init twice throws,
        // because Dictionary.Add rejects existing keys.
        gridWidth = Convert.ToInt32(arrStrSize[0]);
        gridHeight = Convert.ToInt32(arrStrSize[1]);
        for (int i = 0; i < gridWidth; i++)
        {
            for (int j = 0; j < gridHeight; j++)
            {
                dictBoardInfo.Add(i + j * gridWidth, new Dictionary<long, DormFurnitureController>());
            }
        }
    }

    /// <summary>
    /// 更新格子上的摆放信息
    /// </summary>
    public void UpdateBarrier()
    {
        if (isBarrier == null)
        {
            isBarrier = new bool[gridWidth, gridHeight];
        }

        // Every cell is reset before marking, so each call rebuilds the grid from scratch.
        for (int i = 0; i < gridWidth; i++)
        {
            for (int j = 0; j < gridHeight; j++)
            {
                isBarrier[i, j] = false;
            }
        }

        for (int i = 0, imax = DormController.instance.listFurnitureControllerCurrentFloor.Count; i < imax; i++)
        {
            Furniture fu = DormController.instance.listFurnitureControllerCurrentFloor[i].furniture;
            // Only standing furniture blocks movement. Floor and wall pieces mark no cells.
            if (fu.info.placeType != FurniturePlaceType.Stand)
            {
                continue;
            }

            // The collider rectangle is relative to the piece's origin. For example, a collider
            // (0,1,2,1) on a piece at (5,3) marks cells (5,4) and (6,4).
            BoardRect rect = fu.info.rectCollider;
            rect.x += fu.pos.x;
            rect.y += fu.pos.y;
            for (int x = rect.x; x < rect.x + rect.width; x++)
            {
                for (int y = rect.y; y < rect.y + rect.height; y++)
                {
                    // Cells off the board are skipped, so a piece hanging over the edge marks only
                    // its cells on the board.
                    if (x >= 0 && x < gridWidth && y >= 0 && y < gridHeight)
                    {
                        isBarrier[x, y] = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获取家具摆放要占用的格子的Id列表
    /// </summary>
    /// <param name="rect"></param>
    /// <returns></returns>
    public int[] GetPositionIds(BoardRect rect)
    {
        // Fills ids row by row within the rectangle. Rectangle (2,1,2,2) on a 4-wide board gives
        // [6, 7, 10, 11]. Nothing is bounds-checked; posCurrent skips ids with no dictionary
        // entry.
        int[] res = new int[rect.width * rect.height];
        for (int i = 0; i < rect.width; i++)
        {
            for (int j = 0; j < rect.height; j++)
            {
                res[i + j * rect.width] = rect.x + i + (rect.y + j) * gridWidth;
            }
        }

        return res;
    }

    public int GetPositionId(BoardVector pos)
    {
        return pos.x + pos.y * gridWidth;
    }

    /// <summary>
    /// 从格子坐标获取世界坐标
    /// </summary>
    public Vector3 GetWorldPosition(BoardVector pos)
    {
        // Returns the cell's minimum corner. Board y maps onto local z, and local y is 0. With
        // width 10 and gridWidth 20, pos.x 4 becomes 2.0. The board's transform then applies its
        // rotation and scale.
        Vector3 localPos = new Vector3(pos.x * width / gridWidth, 0, pos.y * height / gridHeight);
        return this.transform.TransformPoint(localPos);
    }

    public Vector3 GetWorldPositionGridCenter(BoardVector pos)
    {
        // The cell center is the midpoint between this cell's corner and the corner one cell up
        // and right.
        return (GetWorldPosition(pos) + GetWorldPosition(pos + new BoardVector(1, 1))) / 2;
    }

    /// <summary>
    /// 从世界坐标获取格子坐标
    /// </summary>
    public BoardVector GetBoardPosition(Vector3 pos, BoardVector size)
    {
        Vector3 localPos = this.transform.InverseTransformPoint(pos);
        // Reverses GetWorldPosition by flooring the local x and z over the cell size.
        int x = Mathf.FloorToInt(localPos.x / (width / gridWidth));
        int y = Mathf.FloorToInt(localPos.z / (height / gridHeight));
        // Clamps so that a piece of this size, centered on the cell, stays on the board. With
        // gridWidth 20 and size 3, x is limited to 1..18, so the piece covers at most cells 17 to
        // 19.
        x = Mathf.Clamp(x, size.x / 2, (gridWidth - size.x / 2 - (size.x % 2)));
        y = Mathf.Clamp(y, size.y / 2, (gridHeight - size.y / 2 - (size.y % 2)));

        return new BoardVector(x, y);
    }

    public BoardVector GetBoardPositionFromRay(Ray ray, float heightOffset = 0f)
    {
        // A 1 by 1 size clamps the result to 0..gridWidth-1 and 0..gridHeight-1.
        return GetBoardPositionFromRay(ray, heightOffset, new BoardVector(1, 1));
    }

    public BoardVector GetBoardPositionFromRay(Ray ray, float heightOffset, BoardVector size)
    {
        if (axis == BoardAxis.X_Y)
        {
            //墙壁在XY平面
            float offsetZ = this.transform.position.z - heightOffset;
            // Solves origin.z + t * direction.z = plane z to find where the ray meets the wall
            // plane.
            float t = (offsetZ - ray.origin.z) / ray.direction.z;
            return GetBoardPosition(ray.origin + t * ray.direction, size);
        }
        else
        {
            //背景墙拖动家具时的z顶点不能在地面下方
            float offsetY = this.transform.position.y + heightOffset;
            // Only a downward ray can meet the horizontal plane at the board's y plus
            // heightOffset.
            if (ray.direction.y < 0)
            {
                float t = (offsetY - ray.origin.y) / ray.direction.y;
                Vector3 vec = ray.origin + t * ray.direction;
                if (vec.z <= this.transform.position.z || vec.z <= this.transform.position.z + height)
                {
                    return GetBoardPosition(vec, size);
                }
            }

            //地板在XZ平面
            float offsetZ = this.transform.position.z;
            // If that hit is not used, the ray is intersected with the plane at the board's z
            // instead.
            float t2 = (offsetZ - ray.origin.z) / ray.direction.z;
            return GetBoardPosition(ray.origin + t2 * ray.direction, size);
        }
    }

    public bool IsBarrier(int x, int y)
    {
        if (x < 0 || x >= gridWidth || y < 0 || y >= gridHeight)
        {
            // Cells off the board count as barriers, so neighbor checks never step off the grid.
            return true;
        }
        return isBarrier[x, y];
    }

    public bool IsBarrier(BoardVector pos)
    {
        return IsBarrier(pos.x, pos.y);
    }

    public bool IsFurniturePlaced(BoardVector pos)
    {
        int id = GetPositionId(pos);
        // True when any controller is registered on the cell, whatever its place type. IsBarrier
        // covers standing pieces only.
        return dictBoardInfo.ContainsKey(id) && dictBoardInfo[id].Count > 0;
    }

    /// <summary>
    /// 获取离传入位置最近的可用点
    /// </summary>
    public BoardVector GetNearestPos(BoardVector pos)
    {
        pos = new BoardVector(Mathf.Clamp(pos.x, 0, gridWidth), Mathf.Clamp(pos.y, 0, gridHeight));
        if (!IsBarrier(pos))
        {
            return pos;
        }
        // Searches rings of growing Manhattan distance i. Each split j + k = i is tried with four
        // sign combinations, and the first free cell wins, with +x+y tried first. If no ring up to
        // gridWidth - 1 finds a free cell, it returns (0,0).
        for (int i = 1; i < gridWidth; i++)
        {
            for (int j = 0; j <= i; j++)
            {
                int k = i - j;
                if (!IsBarrier(pos.x + j, pos.y + k))
                {
                    return new BoardVector(pos.x + j, pos.y + k);
                }
                if (!IsBarrier(pos.x - j, pos.y - k))
                {
                    return new BoardVector(pos.x - j, pos.y - k);
                }
                if (!IsBarrier(pos.x + j, pos.y - k))
                {
                    return new BoardVector(pos.x + j, pos.y - k);
                }
                if (!IsBarrier(pos.x - j, pos.y + k))
                {
                    return new BoardVector(pos.x - j, pos.y + k);
                }
            }
        }

        return new BoardVector(0, 0);
    }

    /// <summary>
    /// 计算路径
    /// </summary>
    public List<BoardVector> CalculateRoute(BoardVector from, BoardVector to)
    {
        // Both lists are plain lists, scanned in full on each step.
        List<AStarPoint> openList = new List<AStarPoint>();
        List<AStarPoint> closedList = new List<AStarPoint>();

        AStarPoint start = new AStarPoint(from, 0, to, new BoardVector(-1, -1));
        openList.Add(start);

        int count = 0;
        while (openList.Count > 0)
        {
            count++;
            int min = 99999;
            AStarPoint curPoint = start;
            // Takes the lowest f. Because the comparison is strict, ties go to the node that comes
            // first in the open list.
            for (int i = 0, iMax = openList.Count; i < iMax; i++)
            {
                if (openList[i].f < min)
                {
                    min = openList[i].f;
                    curPoint = openList[i];
                }
            }
            openList.Remove(curPoint);
            closedList.Add(curPoint);

            // Stops once the target itself is taken from the open list.
            if (curPoint.pos == to)
            {
                break;
            }

            for (int offsetX = -1; offsetX <= 1; offsetX++)
            {
                for (int offsetY = -1; offsetY <= 1; offsetY++)
                {
                    if (offsetX == 0 && offsetY == 0)
                    {
                        continue;
                    }

                    BoardVector newPos = new BoardVector(curPoint.pos.x + offsetX, curPoint.pos.y + offsetY);

                    //移到障碍物区域
                    if (IsBarrier(newPos))
                    {
                        continue;
                    }

                    //不可以合边缘走 a b 看a,b是否有障碍
                    // b x
                    // c a
                    if ((offsetX * offsetY != 0) && (IsBarrier(curPoint.pos.x + offsetX, curPoint.pos.y) || IsBarrier(curPoint.pos.x, curPoint.pos.y + offsetY)))
                    {
                        // A diagonal step is refused when either straight neighbor it passes is
                        // blocked, so routes don't cut across furniture corners.
                        continue;
                    }

                    //已经在close列表
                    if (closedList.Exists(point => point.pos == newPos))
                    {
                        continue;
                    }

                    int gPlus = offsetX * offsetY == 0 ? AStarPoint.NORMAL_COST : AStarPoint.OBLIQUE_COST;

                    if (IsFurniturePlaced(newPos))
                    {
                        // Cells registered in dictBoardInfo but not blocked cost three times as
                        // much: 30 straight or 42 diagonal. Routes may cross them but prefer empty
                        // cells.
                        gPlus *= 3;
                    }

                    AStarPoint newPoint = new AStarPoint(newPos, curPoint.g + gPlus, to, curPoint.pos);

                    //检查open列表中是否已经存在
                    int index = openList.FindIndex(point => point.pos == newPos);
                    if (index != -1)
                    {
                        //比较g值,小于当前，使用新的路径，长了则不变
                        if (openList[index].g > newPoint.g)
                        {
                            // Keeps whichever route to the cell is cheaper, together with that
                            // route's parent.
                            openList[index] = newPoint;
                        }
                    }
                    else
                    {
                        openList.Add(newPoint);
                    }
                }
            }
        }

        List<BoardVector> res = new List<BoardVector>();

        // If the target was never reached, the index is -1 and an empty list is returned.
        // Otherwise parents are followed back from the target. The target is included and the
        // start is left out, so (0,0) to (2,0) on an open board gives [(1,0),(2,0)], and from
        // equal to to gives an empty list.
        int start_ListIndex = closedList.FindIndex(point => point.pos == to);
        while (start_ListIndex >= 0)
        {
            AStarPoint temp = closedList[start_ListIndex];
            if (temp.pos == from)
            {
                break;
            }
            res.Insert(0, temp.pos);
            // Each cell enters the closed list at most once, because closed neighbors are skipped.
            // That makes the first match the only one.
            start_ListIndex = closedList.FindIndex(point => point.pos == temp.posFrom);
        }

        return res;
    }

    #region 碰撞检测
    internal void UpdateCollisonInfo(FurniturePlaceType placeType)
    {
        foreach (var item in DormController.instance.listFurnitureControllerCurrentFloor)
        {
            if (item.furniture.info.placeType != placeType)
            {
            }
            else
            {
                // Pieces of the given place type are reset to available; pieces of other types
                // keep their flag. Setters only act on real changes.
                item.PosAvilible = true;
            }
        }

        foreach (var item in dictBoardInfo)
        {
            // More than one controller in a cell means overlap, and every piece in that cell is
            // flagged. For example, two 2 by 2 pieces sharing one cell are both flagged. This pass
            // runs for pieces of any type on this board.
            if (item.Value.Count > 1)
            {
                foreach (var item2 in item.Value)
                {
                    item2.Value.PosAvilible = false;
                }
            }
        }
    }


    #endregion

}
