using System;
using VL.Lib.Collections;

namespace VL.HDE
{
    public interface IWindowFactory
    {
        string Name { get; }

        IWindow Create(WindowContext context);

        /// <summary>
        /// Returns a window factory
        /// </summary>
        /// <param name="name">Name of the window</param>
        /// <param name="factory">Function that will return window instances</param>
        public static IWindowFactory FromDelegate(string name, Func<WindowContext, IWindow> factory) 
            => new DelegatingFactory(name, context => factory(context));

        private sealed class DelegatingFactory : IWindowFactory
        {
            private string name;
            private Func<WindowContext, IWindow> factory;

            public DelegatingFactory(string name, Func<WindowContext, IWindow> factory)
            {
                this.name = name;
                this.factory = factory;
            }

            public string Name => name;

            public IWindow Create(WindowContext context) => factory(context);
        }
    }
}
