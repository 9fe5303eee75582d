// Replacement for StrangeIoC's signal command binder (the library is not available here).
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;

namespace strange.extensions.command.api
{
    public interface ICommand
    {
        void Execute();
    }

    public interface ICommandBinding
    {
        ICommandBinding To<T>();
        ICommandBinding Once();
    }

    public interface ICommandBinder
    {
        ICommandBinding Bind<T>();
    }
}

namespace strange.extensions.command.impl
{
    /// <summary>A command: made and injected anew for each dispatch of its signal, then executed.</summary>
    public class Command : ICommand
    {
        public bool retain { get; private set; }
        public bool cancelled { get; private set; }

        public virtual void Execute()
        {
        }

        public void Retain()
        {
            retain = true;
        }

        public void Release()
        {
            retain = false;
        }

        public void Fail()
        {
            cancelled = true;
        }
    }

    public class CommandBinding : ICommandBinding
    {
        internal readonly List<Type> commands = new List<Type>();
        internal bool once;

        public ICommandBinding To<T>()
        {
            commands.Add(typeof(T));
            return this;
        }

        public ICommandBinding Once()
        {
            once = true;
            return this;
        }
    }

    /// <summary>Binds a signal to commands: each dispatch runs the bound commands in order, with the signal's arguments injectable by type.</summary>
    public class SignalCommandBinder : ICommandBinder
    {
        private readonly InjectionBinder m_InjectionBinder;

        public SignalCommandBinder(InjectionBinder injectionBinder)
        {
            m_InjectionBinder = injectionBinder;
        }

        public ICommandBinding Bind<T>()
        {
            if (!m_InjectionBinder.HasBinding(typeof(T)))
                m_InjectionBinder.Bind<T>().ToSingleton();
            var signal = (BaseSignal)m_InjectionBinder.GetInstance(typeof(T));
            var binding = new CommandBinding();
            Action<object[]> listener = null;
            listener = args =>
            {
                if (binding.once)
                    signal.BaseListener -= listener;
                foreach (var commandType in binding.commands.ToArray())
                {
                    var command = (Command)Activator.CreateInstance(commandType);
                    ((Injector)m_InjectionBinder.injector).Inject(command, args);
                    command.Execute();
                    if (command.cancelled)
                        break;
                }
            };
            signal.BaseListener += listener;
            return binding;
        }
    }
}
