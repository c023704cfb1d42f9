using System;
using VL.Lib.Collections;

namespace VL.HDE
{
    public interface IWindowFactory
    {
        string Name { get; }

        IWindow Create(WindowContext context);

        internal sealed class DelegatingFactory : IWindowFactory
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

    // net48 has no static interface members: IWindowFactory.FromDelegate is a C# 14 static extension member.
    public static class WindowFactoryExtensions
    {
        extension(IWindowFactory)
        {
            /// <summary>
            /// Returns a window factory
            /// </summary>
            /// <param name="name">Name of the window</param>
            /// <param name="factory">Function that will return window instances</param>
            public static IWindowFactory FromDelegate(string name, Func<WindowContext, IWindow> factory) 
                => new IWindowFactory.DelegatingFactory(name, context => factory(context));
        }
    }
}
