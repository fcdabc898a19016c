/*
 * Checks how messages raised through Execute("SendMessage") reach the test. A message is handed to
 * OnMessage handlers and released when the handler returns, unless AddRef kept it. With no handler
 * attached, it is queued for GetMessage until disposed. Each test runs on the new engine and
 * controller "RC1" from OnController, which disposes the engine afterwards.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace ORiN2.ManagedCAO.Tests
{
    /// <summary>
    /// Messages that a controller sends: raised on OnMessage, or waiting for GetMessage, and
    /// released by the rules of each.
    /// </summary>
    public class MessageTests : OnController
    {
        /// <summary>
        /// The arguments become the message's Number, Description and Value; the tests expect
        /// Source to be the controller name "RC1".
        /// </summary>
        private void Send(int number)
        {
            Ctrl.Execute("SendMessage", new object[] { number, "text", 1.5m });
        }

        [Fact]
        public void HandlerGetsMessageAndReplies()
        {
            var received = new List<CCaoMessage>();
            // The reply is seen only through the trace line it writes, so the listener must be
            // open while the message is sent.
            using (var trace = new TraceLines())
            {
                Ctrl.OnMessage += (sender, e) =>
                {
                    Assert.Same(Ctrl, sender);
                    Assert.Equal(7, e.Message.Number);
                    Assert.Equal("text", e.Message.Description);
                    Assert.Equal("RC1", e.Message.Source);
                    Assert.Equal(1.5m, e.Message.Value);
                    e.Message.Reply(2.5m);
                    received.Add(e.Message);
                };
                Send(7);
                Assert.Contains("Message1.Reply(2.5)", trace.Lines);
            }
            Assert.Single(received);
            // Released once the handler returned.
            Assert.Throws<NullReferenceException>(() => received[0].Number);
            // A message given to a handler is not also queued for GetMessage.
            Assert.Null(Ctrl.GetMessage());
        }

        [Fact]
        public void WithoutHandlerMessageWaitsForGetMessage()
        {
            // Adding then removing the only handler leaves none attached, so the message is queued
            // instead of raised.
            OnMesssageEventHandler handler = (sender, e) => { };
            Ctrl.OnMessage += handler;
            Ctrl.OnMessage -= handler;
            Send(7);

            CCaoDisposableMessage message = Ctrl.GetMessage();
            Assert.Equal(7, message.Number);
            Assert.Equal("text", message.Description);
            Assert.Equal("RC1", message.Source);
            Assert.Equal(1.5m, message.Value);
            // Only one message was sent, so the queue is now empty.
            Assert.Null(Ctrl.GetMessage());

            message.Dispose();
            Assert.Throws<NullReferenceException>(() => message.Number);
        }

        [Fact]
        public void AddRefKeepsMessageUntilReleased()
        {
            CCaoMessage kept = null;
            Ctrl.OnMessage += (sender, e) =>
            {
                kept = e.Message;
                // AddRef keeps the message alive after the handler returns; the later Release
                // brings the count to 0 and frees it.
                kept.AddRef();
            };
            Send(7);

            Assert.Equal(7, kept.Number);
            Assert.Equal(0, kept.Release());
            Assert.Throws<NullReferenceException>(() => kept.Number);
        }

        [Fact]
        public void HandlersCountOnlyWhatWasAttached()
        {
            int first = 0, second = 0;
            OnMesssageEventHandler one = (sender, e) => first++;
            OnMesssageEventHandler two = (sender, e) => second++;
            // Removing a handler that was never added changes nothing.
            Ctrl.OnMessage -= one;
            Ctrl.OnMessage += one;
            Ctrl.OnMessage += two;
            Send(1);
            Ctrl.OnMessage -= one;
            Send(2);
            // One saw only the first message, two saw both.
            Assert.Equal(1, first);
            Assert.Equal(2, second);
            Assert.Null(Ctrl.GetMessage());
        }

        [Fact]
        public void ControllerReleaseReleasesItsMessages()
        {
            Send(7);
            CCaoDisposableMessage waiting = Ctrl.GetMessage();

            // The message was taken from the queue but not disposed; removing its controller
            // releases it.
            Engine.Workspaces[0].Controllers.Remove("RC1");

            Assert.Throws<NullReferenceException>(() => waiting.Number);
        }
    }
}
