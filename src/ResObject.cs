/// <summary>
/// One entry of the resource index: where a resource lives (resData) and, once loaded, the loaded
/// object, kept until a scene change releases it.
/// </summary>
public class ResObject
{
    public ResData resData;

    public UnityEngine.Object obj;
}
