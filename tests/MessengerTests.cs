/*
 * Removing listeners during a dispatch takes effect at once: first removes itself and second while
 * handling "a", so second never runs and third still does, and the "b" dispatch reaches only
 * third, giving "1a33".
 */
using System;
using Xunit;

public class MessengerTests : GameTest
{
    [Fact]
    public void ListenersMayRemoveThemselvesAndOthersDuringADispatch()
    {
        var calls = "";
        Action<string> second = s => calls += "2";
        Action<string> first = null;
        first = s =>
        {
            calls += "1" + s;
            Messenger.RemoveListener("test_event", first);
            Messenger.RemoveListener("test_event", second);
        };
        Action<string> third = s => calls += "3";
        Messenger.AddListener("test_event", first);
        Messenger.AddListener("test_event", second);
        Messenger.AddListener("test_event", third);

        Messenger.DispatchEvent("test_event", "a");
        Messenger.DispatchEvent("test_event", "b");
        Messenger.RemoveListener("test_event", third);

        Assert.Equal("1a33", calls);
    }
}
