using System.Collections.Generic;
using System.Threading;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Xunit;

namespace PriroDor.Tests
{
    // One class, so these tests never run at the same time: the facade and its cores are process-wide.
    public class MvcTests
    {
        private static readonly List<string> Log = new List<string>();

        private readonly TestFacade _facade = TestFacade.CreateFresh();

        public MvcTests()
        {
            Log.Clear();
        }

        [Fact]
        public void EveryCommandRegisteredUnderANameRunsInRegistrationOrder()
        {
            _facade.RegisterCommand("Proxy/Location/Location_Changed", typeof(FirstCommand));
            _facade.RegisterCommand("Proxy/Location/Location_Changed", typeof(SecondCommand));
            _facade.RegisterCommand("Other", typeof(ThirdCommand));
            _facade.RegisterCommand("Proxy/Location/Location_Changed", typeof(ThirdCommand));
            _facade.RegisterCommand("Proxy/Location/Location_Changed", typeof(FirstCommand));

            _facade.SendNotification("Proxy/Location/Location_Changed", "a");
            _facade.SendNotification("Proxy/Location/Location_Changed", "b");

            // Each run is a new instance (run count 1), the same type registered twice runs once.
            Assert.Equal(new[] { "First1:a", "Second1:a", "Third1:a", "First1:b", "Second1:b", "Third1:b" }, Log);
        }

        [Fact]
        public void MacroCommandRunsItsSubCommandsInOrder()
        {
            _facade.RegisterCommand("Application/Startup", typeof(StartupCommand));

            _facade.SendNotification(new Notification("Application/Startup", "go"));

            Assert.Equal(new[] { "Second1:go", "First1:go", "Third1:go" }, Log);
        }

        [Fact]
        public void MediatorHandlersObserveFromRegisterUntilRemove()
        {
            var mediator = new PingMediator();

            _facade.RegisterMediator(mediator);
            _facade.SendNotification("Ping", 1);
            _facade.RemoveMediator(PingMediator.NAME);
            _facade.SendNotification("Ping", 2);
            _facade.RegisterMediator(mediator);
            _facade.SendNotification("Ping", 3);

            Assert.Equal(new[] { "ping:registered", "ping:1", "removed", "ping:registered", "ping:3" }, Log);
            Assert.Same(mediator, _facade.RetrieveMediator<PingMediator>());
        }

        [Fact]
        public void RetrieveProxyByTypePrefersTheExactTypeThenAnyAssignable()
        {
            var special = new SpecialProxy();
            _facade.RegisterProxy(special);

            Assert.Same(special, _facade.RetrieveProxy<SpecialProxy>());
            Assert.Same(special, _facade.RetrieveProxy<BaseTestProxy>());
            Assert.Same(special, _facade.RetrieveProxy(typeof(SpecialProxy).FullName));

            var plain = new BaseTestProxy();
            _facade.RegisterProxy(plain);
            Assert.Same(plain, _facade.RetrieveProxy<BaseTestProxy>());

            Assert.Same(special, _facade.RemoveProxy<SpecialProxy>());
            Assert.Null(_facade.RetrieveProxy<SpecialProxy>());
            Assert.Equal(new[] { "registered " + typeof(SpecialProxy).Name, "registered " + typeof(BaseTestProxy).Name, "removed " + typeof(SpecialProxy).Name }, Log);
        }

        [Fact]
        public void NotificationIndexerReadsTheBodysNamedValues()
        {
            var loading = new LoadingNotification(true);
            Assert.True(loading.Show);
            Assert.Equal("Loading...", loading.Label);

            INotification pair = new Notification("Submit", new KeyValuePair<string, object>("12", "state"));
            Assert.Equal("state", pair["Value"]);

            var bag = new Notification("Bag", new Dictionary<string, object> { { "Value", 5 } });
            Assert.Equal(5, bag["Value"]);
            Assert.Null(bag["Missing"]);
            Assert.Null(new Notification("Empty")["Value"]);
        }

        [Fact]
        public void NotifyObserversAsyncRunsOnAnotherThread()
        {
            var done = new ManualResetEventSlim();
            var thread = -1;
            _facade.RegisterMediator(new CallbackMediator(n =>
            {
                thread = Thread.CurrentThread.ManagedThreadId;
                done.Set();
            }));

            _facade.NotifyObserversAsync(new Notification("Callback"));

            Assert.True(done.Wait(5000));
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, thread);
        }

        private class TestFacade : Facade
        {
            public static TestFacade CreateFresh()
            {
                Cybelor.EvraRen.MVC.Core.View.Reset();
                Cybelor.EvraRen.MVC.Core.Model.Reset();
                Cybelor.EvraRen.MVC.Core.Controller.Reset();
                return new TestFacade();
            }
        }

        private abstract class LoggingCommand : SimpleCommand
        {
            private int _runs;

            public override void Execute(INotification notification)
            {
                base.Execute(notification);
                _runs++;
                Log.Add(GetType().Name.Replace("Command", "") + _runs + ":" + notification.Body);
            }
        }

        private class FirstCommand : LoggingCommand
        {
        }

        private class SecondCommand : LoggingCommand
        {
        }

        private class ThirdCommand : LoggingCommand
        {
        }

        private class StartupCommand : MacroCommand
        {
            protected override void InitializeMacroCommand()
            {
                AddSubCommand(typeof(SecondCommand));
                AddSubCommand(typeof(FirstCommand));
                AddSubCommand(typeof(ThirdCommand));
            }
        }

        private class PingMediator : Mediator
        {
            public const string NAME = "Test/Ping_Mediator";

            public PingMediator()
                : base(NAME)
            {
            }

            protected override void RegisterForNotifications()
            {
                base.RegisterForNotifications();
                Handlers.Add("Ping", n => Log.Add("ping:" + n.Body));
            }

            public override void OnRegister()
            {
                base.OnRegister();
                SendNotification("Ping", "registered");
            }

            public override void OnRemove()
            {
                base.OnRemove();
                Log.Add("removed");
            }
        }

        private class CallbackMediator : Mediator
        {
            private readonly NotificationHandler _callback;

            public CallbackMediator(NotificationHandler callback)
                : base(typeof(object))
            {
                _callback = callback;
            }

            protected override void RegisterForNotifications()
            {
                Handlers.Add("Callback", _callback);
            }
        }

        private class BaseTestProxy : Proxy
        {
            public override void OnRegister()
            {
                Log.Add("registered " + GetType().Name);
            }

            public override void OnRemove()
            {
                Log.Add("removed " + GetType().Name);
            }
        }

        private class SpecialProxy : BaseTestProxy
        {
        }

        private class LoadingNotification : Notification
        {
            public LoadingNotification(bool show)
                : base("Shell/Wait", new { Show = show })
            {
            }

            public bool Show
            {
                get { return (bool)this["Show"]; }
            }

            public string Label
            {
                get { return (string)(this["Label"] ?? "Loading..."); }
            }
        }
    }
}
