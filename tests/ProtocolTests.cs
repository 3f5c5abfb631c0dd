using AC;
using LitJson;
using Xunit;

// The client/server message encoding that every job's request rests on.
[Collection("engine")]
public class ProtocolTests
{
    [Fact]
    public void ReplyEncodedWithTheSessionSignIsReadBackAndAnotherSignIsRefused()
    {
        ConnectionController.sign = "sign-1";
        JsonData reply = ConnectionController.DecodeAndMapJson(AuthCode.Encode("{\"gem\":\"12\"}", "sign-1"));
        Assert.Equal(12, reply["gem"].Int);
        Assert.Equal(string.Empty, AuthCode.Decode(AuthCode.Encode("{}", "sign-2"), "sign-1"));
        Assert.True(ConnectionController.CheckONE("1"));
    }
}
