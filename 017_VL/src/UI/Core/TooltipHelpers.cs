/*
 * Shows a tooltip for a hovered object and returns a disposable that ends it. When the classic
 * tooltip setting is off and a viewer exists for the object, a tick stream repeatedly rebuilds the
 * viewer's widget and pushes its layer and size into the shared tooltip window. Otherwise, or if
 * the viewer fails, the tooltip shows a fallback observable or a fixed string. Viewer work runs
 * inside NoTracing, which combines patch-tracing suppression with making the given scope current.
 */
using SkiaSharp;
using Stride.Core.Mathematics;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Forms;
using VL.HDE.PatchEditor.Editors;
using VL.Lang;
using VL.Lang.Platforms;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Model;
using VL.Core;
using System.Reactive.Subjects;
using VL.AppServices;
using System.Threading;
using System.Collections.Concurrent;
using VL.HDE.PatchEditor;
using VL.Skia;
using VL.PatchEditor.Utils;

namespace VL.UI.Core
{
    public static class TooltipHelpers
    {
        /// <summary>
        /// Emits at once and then every 16 ms. Being a property, each access builds a new timer
        /// that is shared among its own subscribers.
        /// </summary>
        static IObservable<long> fastTick => Observable.Timer(TimeSpan.Zero, TimeSpan.FromMilliseconds(16.0)).Publish().RefCount();
        /// <summary>
        /// Keeps every 12th tick, so about one every 192 ms.
        /// </summary>
        static IObservable<long> slowTick => fastTick.Where(x => x % 12 == 0).Publish().RefCount();


        static readonly IObservable<EventPattern<EventArgs>> OnIdle = Observable.FromEventPattern<EventArgs>(typeof(Application), "Idle");

        /// <summary>
        /// Idle events let through the latest fast tick. The slow tick still fires on the captured
        /// synchronization context when the application is not idle. Consecutive equal values are
        /// dropped.
        /// </summary>
        public static IObservable<long> FlexibleTick => Observable
            .Merge(fastTick.Sample(OnIdle), slowTick.ObserveOn(SynchronizationContext.Current))
            .DistinctUntilChanged()
            .Publish()
            .RefCount();

        /// <summary>
        /// Emits 0 at once on subscription, so the first update does not wait for the timer.
        /// </summary>
        public static IObservable<long> RightNow_AndThen_FlexibleTick => FlexibleTick.StartWith(0);

        public static IDisposable ShowTooltip(this object obj, Scope scope, IObservable<object?>? fallbackStrategy = null, String fallbackString = "")
        {
            try
            {
                Session.HoveredElement.Value = obj;
                if(!SettingsManager.Settings.TooltipClassic.Value)
                {
                    // Kept invisible until a few widget updates have settled its size.
                    VL.HDE.Tooltip.Instance.Opacity = 0;
                    Action? render = null;
                    Action<IWidgetView> prepare = w =>
                    {
                        w.Measure(new Vector2(0.5f, 0.2f), new Vector2(4, 8), out var lsize);
                        var bounds = new RectangleF(0, 0, lsize.X, lsize.Y);
                        // The measured size is multiplied by 100 before conversion to pixels.
                        var PixelSize = DIPHelpers.DIPToPixel(lsize * 100);


                        VL.Skia.ILayer layer = null;
                        w?.Layout(bounds);
                        w?.Update(out layer);
                        // Runs right after prepare and applies the latest layer and size to the
                        // tooltip window.
                        render = () =>
                        {
                            // TooltipScaling is a percentage: 150 enlarges the size by 1.5.
                            PixelSize *= SettingsManager.Settings.TooltipScaling.Value / 100f;
                            VL.HDE.Tooltip.Instance.Layer = layer;
                            VL.HDE.Tooltip.Instance.ClientSize = new System.Drawing.Size((int)PixelSize.X, (int)PixelSize.Y);
                        };
                    };

                    VL.Core.ServiceRegistry ServiceRegistry = VL.Model.VLSession.Instance.GetEditorRuntimeServices();
                    using (NoTracing(scope))
                    {
                        // Without editor runtime services no viewer is looked up, and the fallback
                        // path below is taken.
                        var viewerInstance = ServiceRegistry is null ? null : ViewerFactoryHelpers.GetElementViewer(ServiceRegistry, obj);
                        if (viewerInstance is not null)
                        {
                            // Counts widget updates so the tooltip becomes visible only on the
                            // fifth one.
                            int x = 0;
                            var uiContext = SynchronizationContext.Current;
                            // Any exception in an update switches to the fallback stream.
                            // Disposing the subscription disposes the viewer and clears the
                            // tooltip layer.
                            return RightNow_AndThen_FlexibleTick.Select(_ =>
                            {
                                using (NoTracing(scope))
                                using (RuntimeCommandException.Shield())
                                {
                                    viewerInstance.Update(obj, ViewerContext.New(isTooltip: true), out var w);

                                    prepare(w!);
                                    render();
                                    if (x == 4) VL.HDE.Tooltip.Instance.Opacity = 1;
                                    x++;
                                    return w;
                                }
                            })
                            .Catch<object, Exception>(e => fallbackStrategy ?? slowTick.ObserveOn(uiContext).Select(_ => fallbackString).Do(v => VL.HDE.Tooltip.Instance.Text = v))
                            .Finally(() =>
                            {
                                try
                                {
                                    using (NoTracing(scope))
                                    {
                                        viewerInstance.ShieldedDisposeCatchingAllExceptions();
                                        VL.HDE.Tooltip.Instance.Layer = null;
                                    }
                                }
                                catch (Exception) { }
                            })
                            .Subscribe();
                        }
                    }
                }
                // Reached in classic mode or when no viewer exists for the object.
                VL.HDE.Tooltip.Instance.Opacity = 1;
                if (fallbackStrategy != null)
                    return fallbackStrategy.Subscribe();

                VL.HDE.Tooltip.Instance.Text = fallbackString;
                return Disposable.Empty;
            }
            catch (Exception)
            {
                // Any failure while setting up yields a no-op disposable instead of throwing.
                return Disposable.Empty;
            }

            // Disposing the result disposes both the no-tracing token and, when given, the
            // current-scope token.
            IDisposable NoTracing(Scope scope)
            {
                var disposable = new CompositeDisposable();
                disposable.Add(PatchTracer.StartNoTracing());
                if (scope != null)
                {
                    disposable.Add(scope.MakeCurrent());
                }
                return disposable;
            }
        }
    }
}
