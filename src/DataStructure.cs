/*
 * Holds the dorm's data records, built from LitJson rows, and two small grid value types.
 * FurnitureClassInfo looks up its AI record in GameData.listDormAIInfo, FurnitureInfo looks up its
 * set in GameData.listFurnitureClassInfo, and Furniture looks up its kind in
 * GameData.listFurnitureInfo. Those lists must therefore be filled in that order, with action
 * records before AI records, or the lookups come back null. Missed lookups in Furniture,
 * FurnitureInfo and FurnitureClassInfo log an error and leave the field null instead of throwing.
 * BoardVector and BoardRect carry grid positions, sizes and collider offsets on the dorm board.
 */
using GF.Battle;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;

#region Dorm
/// <summary>
/// 家具
/// </summary>
public class Furniture
{
    public long id;
    public FurnitureInfo info;
    public int level;
    public BoardVector pos;
    public bool isMirror;

    public Furniture()
    {
    }

    /// <summary>
    /// Reads a placed item from a server row: level comes from the "dorm" key, and furniture_id
    /// selects the FurnitureInfo. That reference stays null, with the row id logged, when no kind
    /// matches.
    /// </summary>
    public Furniture(JsonData jsonData)
    {
        id = jsonData["id"].Long;

        level = jsonData["dorm"].Int;
        pos = new BoardVector(jsonData["x"].Int, jsonData["y"].Int);

        info = GameData.listFurnitureInfo.Find((FurnitureInfo f) => { return f.id == jsonData["furniture_id"].Int; });
        if (info == null)
        {
            NDebug.LogError("自行检查家具数据表！！！" + id);
        }
    }

    /// <summary>
    /// Builds an unplaced item at level 0 at the grid origin; isMirror keeps its default of false.
    /// </summary>
    public Furniture(long id, FurnitureInfo info)
    {
        this.id = id;
        this.info = info;
        this.level = 0;
        this.pos = new BoardVector(0, 0);
    }
}

/// <summary>
/// 家具种类
/// </summary>
public class FurnitureInfo
{
	public int id;
	public string name;
	public string code;
	public string description;
	public FurnitureClassInfo collection;
	public FurnitureType type;
	public int score;//提升舒适度分数
	public int giftId;
	public BoardVector size;    //家具格子大小
	public BoardRect rectCollider;//家具碰撞体相对于矩形长宽的offset
	public Vector2[] interactPos; //家具的交互点，角色可以触发特定动作
    public bool[] interactDirectRight; //交互方向(是否面朝右)
	public FurnitureInfo()
	{
	}

	/// <summary>
	/// The collection lookup needs GameData.listFurnitureClassInfo loaded first; the type number
	/// also drives placeType below.
	/// </summary>
	public FurnitureInfo(JsonData jsonData)
	{
		id = jsonData["id"].Int;
		name = jsonData["name"].String;
		code = jsonData["code"].String;

		giftId = jsonData["decompose_gift"].Int;

		description = jsonData["description"].String;
		collection = GameData.listFurnitureClassInfo.Find((FurnitureClassInfo c) => { return c.id == jsonData["classes"].Int; });
		if (collection == null)
		{
			NDebug.LogError("自行检查家具Info数据表无对应的套装数据！！！" + jsonData["classes"].Int);
		}
		type = (FurnitureType)jsonData["type"].Int;
		score = jsonData["deco_rate"].Int;

		// "space" must hold at least six integers: width, height, then insets from left, right,
		// top and bottom. For example "4,3,1,0,1,1" gives size (4,3) and a collider at x 1, width
		// 4-1-0=3, y 1, height 3-1-1=1.
		int[] tempSpace = GetIntArrayFromString(jsonData["space"].String);
		size = new BoardVector(tempSpace[0], tempSpace[1]);
        int fromLeft = tempSpace[2];
        int width = size.x - fromLeft - tempSpace[3];
        int fromTop = tempSpace[4];
        int height = size.y - fromTop - tempSpace[5];
        rectCollider = new BoardRect(fromLeft, fromTop, width, height);
		string tempInteract = jsonData["interact_point"].String;
		// A string of one character or less leaves interactPos and interactDirectRight null.
		// Otherwise the entries are split by '|', and each one is read as "x,y,dir".
		if (tempInteract.Length > 1)
		{
			string[] treeIds = jsonData["interact_point"].String.Split('|');
			interactPos = new Vector2[treeIds.Length];
			interactDirectRight = new bool[treeIds.Length];
			for (int i = 0; i < treeIds.Length; i++)
			{
				string[] tempStr = treeIds[i].Split(',');
				interactPos[i] = new Vector2(System.Convert.ToSingle(tempStr[0]),System.Convert.ToSingle(tempStr[1]));
				// Any third field other than "0" counts as facing right.
				interactDirectRight[i] = !tempStr[2].Equals("0");
			}
		}

	}
	public FurniturePlaceType placeType
	{
		get
		{
			// The place type is the hundreds part of the type number, because integer division
			// drops the rest: a type value of 203 gives 2.
			return (FurniturePlaceType)((int)type / 100);
		}
	}
	/// <summary>
	/// Splits on commas and converts each part. Convert.ToInt32 throws on any non-numeric part, so
	/// a malformed field stops the whole constructor.
	/// </summary>
	private int[] GetIntArrayFromString(string s)
	{
		int[] array;
		string[] strArray = s.Split(',');
		array = new int[strArray.Length];
		for (int i = 0, j = strArray.Length; i < j; i++)
		{
			array[i] = Convert.ToInt32(strArray[i]);
		}
		return array;
	}

	public string codePath
	{
		get
		{
			// Resource path of the icon, built from code plus an "_icon" suffix.
			return "Pics/Icons/Furniture/" + code + "_icon";
		}
	}
}

/// <summary>
/// 家具套装
/// </summary>
public class FurnitureClassInfo
{
	public int id;
	public string name;
	public int rank;
	public string bonusSpine;
	public DormAIInfo bonusAI;
	public string k_bonus;
    /// <summary>
    /// Filled from k_bonus "key:value" pairs; it stays empty when k_bonus has no colon.
    /// </summary>
    public Dictionary<int, int> num_Comfort = new Dictionary<int, int>();
    public int maxNumber;
	public string description;
	public string effect_description;
    public string fucode;

    public FurnitureClassInfo()
	{
	}

	public FurnitureClassInfo(JsonData jsonData)
	{
		id = jsonData["id"].Int;
		name = jsonData["name"].String;
		// Rank is capped at 5, whatever the table says.
		rank = Mathf.Min(5,jsonData["rank"].Int);
		bonusSpine = jsonData["bonus_picture"].String;
		bonusAI = GameData.listDormAIInfo.Find((DormAIInfo a) => { return a.id == jsonData["bonus_type"].Int; });
		if (bonusAI == null)
		{
			NDebug.LogError("listDormAIInfo表中未找到id" + jsonData["bonus_type"].Int);
		}
		k_bonus = jsonData["k_bonus"].String;
        // "2:10,4:30" yields {2:10, 4:30}; a repeated key keeps its first value because later
        // duplicates are skipped.
        if (k_bonus.Contains(":"))
        {
            string[] k_bonus_Array = k_bonus.Split(',');
            for (int i = 0;i < k_bonus_Array.Length; i++)
            {
                string[] tmp_Bonus = k_bonus_Array[i].Split(':');
                if (!num_Comfort.ContainsKey(int.Parse(tmp_Bonus[0])))
                {
                    num_Comfort.Add(int.Parse(tmp_Bonus[0]), int.Parse(tmp_Bonus[1]));
                }
            }
        }
		maxNumber = jsonData["bonus_number"].Int;
		description = jsonData["description"].String;
		effect_description = jsonData["bonus_description"].String;
        fucode = jsonData["code"].String;


    }
}
#endregion

#region gun-AI
/// <summary>
/// AI种类
/// </summary>
public class DormAIActionInfo{
	public int id;
	public string animName;
	public int interactType;
	public FurnitureType furnitureType;
	public string[] emoji;

	/// <summary>
	/// emoji stays null when the row has no "emoji" key, and GetRandomEmoji treats that as no
	/// emoji.
	/// </summary>
	public DormAIActionInfo (JsonData jsonData)
	{
		id=jsonData["id"].Int;
		animName=jsonData["spine_name"].String;
		interactType=jsonData["interact_type"].Int;
		furnitureType=(FurnitureType)jsonData["furniture_type"].Int;
		if(jsonData.Contains("emoji")){
			emoji=jsonData["emoji"].String.Split(',');
		}
	}
	public string GetRandomEmoji(){
		string result=string.Empty;
		if(emoji!=null&&emoji.Length>0){
			// Random.Range with int bounds excludes the upper bound, so every index from 0 to
			// Length-1 can be picked and none is out of range.
			result=emoji[UnityEngine.Random.Range(0,emoji.Length)];
		}
		return result;
	}
}

/// <summary>
/// AI描述
/// </summary>
public class DormAIInfo{
	public int id;
	public DormAIActionInfo[] actions;
	public int[] upRates;
	public int[] minTime;
	public int[] timeWeight;
	/// <summary>
	/// Entry count taken from up_rate; it sizes actions.
	/// </summary>
	public int length;

	/// <summary>
	/// up_rate, min_time, time_weight and actions are parallel comma lists. actions is sized by
	/// up_rate's count, so the actions list needs at least that many ids. An id with no matching
	/// DormAIActionInfo leaves a null slot without any log.
	/// </summary>
	public DormAIInfo(JsonData jsonData)
	{
		id=jsonData["id"].Int;
		string upratestring = jsonData ["up_rate"].String;
		length = upratestring.Split (',').Length;
		upRates = GetIntArrayFromString (upratestring);
		minTime=GetIntArrayFromString(jsonData["min_time"].String);
		timeWeight=GetIntArrayFromString(jsonData["time_weight"].String);
		int[] actionIds=GetIntArrayFromString(jsonData["actions"].String);

		this.actions=new DormAIActionInfo[length];
		for(int i=0;i<length;i++)
		{
			actions[i]=GameData.listDormAIActionInfo.Find((DormAIActionInfo a)=>{return a.id==actionIds[i];});
		}
	}
	private int[] GetIntArrayFromString(string s)
	{
		int[] array;
		string[] strArray = s.Split(',');
		array = new int[strArray.Length];
		for (int i = 0, j = strArray.Length; i < j; i++)
		{
			array[i] = Convert.ToInt32(strArray[i]);
		}
		return array;
	}
}

#endregion

#region 其它

#region 宿舍的矩阵坐标
/// <summary>
/// 宿舍的矩阵坐标,提供各种辅助方法
/// </summary>
public struct BoardVector
{
	public int x;
	public int y;
	public BoardVector (int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// 获取距离目标点四格距离
	/// </summary>
	/// <returns>The distance.</returns>
	/// <param name="target">Target.</param>
	public int GridDistance (BoardVector target)
	{
		// Manhattan distance: from (1,2) to (4,0) is 3+2=5.
		return Mathf.Abs (target.x - x) + Mathf.Abs (target.y - y);
	}

	public override bool Equals (object obj)
	{
		return this == (BoardVector)obj;
	}

	public override int GetHashCode ()
	{
		return base.GetHashCode ();
	}

	public override string ToString ()
	{
		return string.Format ("({0}, {1})", x, y);
	}

	public static BoardVector operator + (BoardVector lhs, BoardVector rhs)
	{
		return new BoardVector (lhs.x + rhs.x, lhs.y + rhs.y);
	}
	public static BoardVector operator - (BoardVector lhs, BoardVector rhs)
	{
		return new BoardVector (lhs.x - rhs.x, lhs.y - rhs.y);
	}

	public static bool operator == (BoardVector lhs, BoardVector rhs)
	{
		return lhs.x == rhs.x && lhs.y == rhs.y;
	}
	public static bool operator != (BoardVector lhs, BoardVector rhs)
	{
		return lhs.x != rhs.x || lhs.y != rhs.y;
	}
}

/// <summary>
/// 宿舍的矩形格子
/// </summary>
public struct BoardRect
{
	public int x, y, width, height;
	public BoardRect (int x, int y, int width, int height)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	/// <summary>
	/// Clamps the index into 0..width*height-1, then walks the rect row by row from the left. In a
	/// 3x2 rect at (5,1), index 4 gives (5+4%3, 1+4/3) = (6,2), and index 9 clamps to 5, giving
	/// (7,2).
	/// </summary>
	public BoardVector GetPointFromIndex (int index)
	{
		if (index >= width * height)
			index = width * height - 1;
		else if (index < 0)
			index = 0;
		return new BoardVector (x + index % width, y + index / width);
	}

	public int GetIndexFromLocalPoint (BoardVector point)
	{
		// Points outside the rect return 0, the same index as the local origin (0,0).
		if (point.x < 0 || point.x >= width || point.y < 0 || point.y >= height)
			return 0;
		return point.y * width + point.x;
	}

	public int GetIndexFromWorldPoint (BoardVector point)
	{
		// Moves a board point into the rect's own frame by subtracting the rect origin.
		return GetIndexFromLocalPoint (new BoardVector (point.x - x, point.y - y));
	}

	public override string ToString ()
	{
		return string.Format ("({0}, {1}, {2}, {3})", x, y, width, height);
	}
}
#endregion

#endregion
