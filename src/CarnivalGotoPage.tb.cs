/*
 * Holds one row of a carnival page-jump table read from JSON: an id, a module type and the jump
 * target.
 */
using LitJson;

public class CarnivalGotoPage : tBaseData
{
  public long mId;
  /// 模块类型
  public string mType;
  /// 页面跳转信息
  public string mGotoSceneInfo;

  public CarnivalGotoPage(JsonData jsonData)
  {
    mId = jsonData["id"].Int;
    mType = jsonData["type"].String;
    mGotoSceneInfo = jsonData["goto_page"].String;
  }

  public long GetID()
  {
    return mId;
  }
}
