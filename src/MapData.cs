using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One mission's map as the map editor (MapEdit) keeps it: the background picture, the playable
/// area and the spots placed on it.
/// </summary>
public class MapData
{
    public int missionID;

    /// <summary>
    /// Name of the background picture under Maps/.
    /// </summary>
    public string mapName;

    /// <summary>
    /// Size of one background tile.
    /// </summary>
    public Vector2 originalSize;

    /// <summary>
    /// Size of the playable area.
    /// </summary>
    public Vector2 mapsize;

    /// <summary>
    /// Centre of the playable area on the background.
    /// </summary>
    public Vector2 offset;

    /// <summary>
    /// The background picture is mirrored left to right.
    /// </summary>
    public bool leftTurnRight;

    /// <summary>
    /// The background picture is mirrored top to bottom.
    /// </summary>
    public bool upTurnDowm;

    public List<SpotInfo> spotInfos = new List<SpotInfo>();
}
