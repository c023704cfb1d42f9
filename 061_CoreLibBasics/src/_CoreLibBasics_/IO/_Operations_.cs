/*
 * Supplies the default value for the touch device type by returning its Empty member from a single
 * parameterless static method.
 */
using System;
using System.Reactive.Subjects;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Collections.Immutable;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Core;
using VL.Lib.Collections;
using VL.Lib.Basics.Resources;
using VL.Lib.Basics.Video;
using VL.Core.CompilerServices;
using Buffer = System.Buffer;
using VL.Core.Reactive;
using VL.Lib.IO.Notifications;
using VL.Lib.IO;
using _CoreLibBasics_.IO.Touch;
using _System;
using VL.Lib.Reactive;

namespace _CoreLibBasics_.IO
{
    namespace Touch
    {
        namespace TouchDevice
        {
            namespace Advanced
            {
                
                [System.Serializable]
                [VL.Core.ElementAttribute(TracingId = 23860u)]
                public static class _Operations_
                {
                    /// <summary>
                    /// Takes no input and adds no logic of its own, so every caller receives
                    /// exactly what TouchDevice.Empty yields at the time of the call.
                    /// </summary>
                    [CreateDefault]
                    public static VL.Lib.IO.TouchDevice CreateDefault()
                    {
                        return VL.Lib.IO.TouchDevice.Empty;
                    }
                }
            }
    }
}
}
