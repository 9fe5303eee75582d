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
        public virtual void Execute()
        {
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
                }
            };
            signal.BaseListener += listener;
            return binding;
        }
    }
}
