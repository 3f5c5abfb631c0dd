/// <summary>
/// Switch for testing the login queue against the local account server. Like DebugOut.txt for
/// logging, it is on while a TestQueueAPI.txt file is in persistent data.
/// </summary>
public static class QueueTestTool
{
    public static bool IsTestQueueAPI()
    {
        return System.IO.File.Exists(UnityEngine.Application.persistentDataPath + "/TestQueueAPI.txt");
    }
}
