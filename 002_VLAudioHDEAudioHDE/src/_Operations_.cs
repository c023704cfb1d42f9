/*
 * Registers value viewers for single audio signals, multichannel signals, lists of audio signals
 * and audio buffers with a factory. Each registration takes the factory produced by the previous
 * one and yields a new one, so the four calls form a chain. No viewer is built here: each is
 * created later by a lambda that uses the root node context and app host captured at registration.
 */
using System.Collections.Generic;
using System;
using VL.Lib.Animation;
using VL.Lib.Basics.Imaging;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
  using VL.Lib.IO;
  using VL.Lib.IO.Notifications;
  using VL.Lib.Mathematics;
using _VL_Audio_HDE_.Audio.HDE;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.Import;
using VL.Core.CompilerServices;

#pragma warning disable 219, 162

namespace _VL_Audio_HDE_.Audio.HDE
{
    public static class _Operations_
    {
        [Element(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "PsBxgxnbEqTMCuGEBHHPY0")]
        [ShowCategory(false)]
        [Name("RegisterServices")]
        [SmellAttribute(SymbolSmell.Hidden)]
        public static void RegisterServices_H([Pin(Name = "Factory")] IVLFactory Factory_In)
        {
            // Captured once so that viewers created later, when a lambda runs, take their
            // sub-contexts from the root context current during registration.
            NodeContext nc_4 = NodeContext.CurrentRoot;
            IVLFactory __Factory_In = Factory_In;
            // Captured so a lambda that runs while no host is current can make this one current
            // for the duration of the create call.
            AppHost __fallback___1 = AppHost.Current;
            
            // Each lambda passes a distinct second id to CreateSubContext, so every viewer type
            // gets its own sub-context.
            Func<VL.UI.IValueViewer<VL.Audio.AudioSignal>> __factory_0 = () => 
            {
                using (AppHost.Frame __scope___0 = __fallback___1.MakeCurrentIfNone())
                    return AudioSignalViewer_C.Create(nc_4.CreateSubContext("RSFE1WvlyuUNvRZSB4UdJS", "RJziwklrPT6InXy9eIP1OJ"));
            };
            IVLFactory __Factory_Out;
            // The out factory becomes the input of the next registration, so the four calls must
            // stay in this order of dependency.
            _HDE_WidgetsAndViewers_.HDE.Viewers._Operations_.RegisterViewer<VL.Audio.AudioSignal>(__Factory_In, __factory_0, out __Factory_Out);
            
            Func<VL.UI.IValueViewer<VL.Audio.MultiChannelSignal>> __factory_1 = () => 
            {
                using (AppHost.Frame __scope___1 = __fallback___1.MakeCurrentIfNone())
                    return MultiAudioSignalViewer_C.Create(nc_4.CreateSubContext("RSFE1WvlyuUNvRZSB4UdJS", "BqbPxKToVX2WmaKT8HzQ7q"));
            };
            IVLFactory __Factory_Out1;
            _HDE_WidgetsAndViewers_.HDE.Viewers._Operations_.RegisterViewer<VL.Audio.MultiChannelSignal>(__Factory_Out, __factory_1, out __Factory_Out1);
            
            Func<VL.UI.IValueViewer<IReadOnlyList<VL.Audio.AudioSignal>>> __factory_2 = () => 
            {
                using (AppHost.Frame __scope___1 = __fallback___1.MakeCurrentIfNone())
                    return AudioSignalCollectionViewer_C.Create(nc_4.CreateSubContext("RSFE1WvlyuUNvRZSB4UdJS", "NAKmqvDC5aeBmRIL7pZlrP"));
            };
            IVLFactory __Factory_Out2;
            _HDE_WidgetsAndViewers_.HDE.Viewers._Operations_.RegisterViewer<IReadOnlyList<VL.Audio.AudioSignal>>(__Factory_Out1, __factory_2, out __Factory_Out2);
            
            Func<VL.UI.IValueViewer<_VL_Audio_.Audio.Buffers.Buffer_C>> __factory_3 = () => 
            {
                using (AppHost.Frame __scope___1 = __fallback___1.MakeCurrentIfNone())
                    return BufferViewer_C.Create(nc_4.CreateSubContext("RSFE1WvlyuUNvRZSB4UdJS", "Fr6GONqxRcbWLYKjnsHw9B"));
            };
            IVLFactory __Factory_Out3;
            // The last link in the chain, whose output carries all four registrations.
            _HDE_WidgetsAndViewers_.HDE.Viewers._Operations_.RegisterViewer<_VL_Audio_.Audio.Buffers.Buffer_C>(__Factory_Out2, __factory_3, out __Factory_Out3);
            
        }
    }
}
