/*
 * Checks the reply encoding against the session sign, and how the shared request slot behaves when
 * a silent reply arrives while a visible request is in flight.
 */
using AC;
using LitJson;
using UnityEngine;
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
        // A reply encoded with another sign decodes to an empty string.
        Assert.Equal(string.Empty, AuthCode.Decode(AuthCode.Encode("{}", "sign-2"), "sign-1"));
        Assert.True(ConnectionController.CheckONE("1"));
    }

    [Fact]
    public void ASilentReplyLeavesTheSlotOfTheVisibleRequestStillInFlight()
    {
        Harness.SignIn();
        Harness.Play("click MessageBox(Clone)/Frame/Button", "wait 10");
        bool slotTakenAtSilentReply = false;
        EngineHost.RunGameCode(() =>
        {
            // The first request passes true as its last argument and records existsRequest from
            // its callback; the second request is sent right after it.
            ConnectionController.CreateConnection(RequestUrls.CheckNewMail, string.Empty, www => slotTakenAtSilentReply = ConnectionController.existsRequest, null, true);
            ConnectionController.CreateConnection(RequestUrls.CheckNewMail, "mail", www => { });
        });
        Harness.Play("wait 10");
        Assert.True(slotTakenAtSilentReply);
        Assert.False(ConnectionController.existsRequest);
    }
}
