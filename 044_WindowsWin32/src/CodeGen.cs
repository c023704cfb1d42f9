global using System;
global using System.Buffers;
global using System.Collections.Concurrent;
global using System.Collections.Generic;
global using System.Diagnostics;
global using System.Diagnostics.CodeAnalysis;
global using System.Drawing;
global using System.Numerics;
global using System.Reflection;
global using System.Runtime.CompilerServices;
global using System.Runtime.InteropServices;
global using System.Runtime.Versioning;
global using System.Text;
global using System.Threading.Tasks;
global using System.Windows;
global using System.Windows.Input;
global using Windows.Win32;
global using Windows.Win32.Foundation;
global using Windows.Win32.Graphics.Dxgi;
global using Windows.Win32.Graphics.Dxgi.Common;
global using Windows.Win32.Graphics.Direct3D;
global using Windows.Win32.Graphics.Direct3D11;
global using Windows.Win32.Graphics.Direct3D.Fxc;

#pragma warning disable CS1591, 660, 661, 1573, IDE1006
