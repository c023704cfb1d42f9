using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Forms;
using VL.Core;
using VL.AppServices.Mainloop;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using VL.Model;
using VL.UI.Core;

namespace VL.UI.Forms
{
    public class EditorRuntime : RuntimeHost
    {
        public EditorRuntime(VLSession session, ServiceRegistry serviceRegistry) : base(session, serviceRegistry)
        {
            // The window timer rounds this up to 34 ms, so the editor ticks just under 30 times a
            // second.
            Timer.Interval = TimeSpan.FromSeconds(1.0 / 30);
        }

        protected override bool ShouldPauseOnError => false; // Editor runtime should never stop because it would likely remain in a stop state forever as changes to the program are blocked

        protected override bool IsEditorRuntime => true;

        protected override IMainLoopTimer CreateMainLoopTimer() => new WindowsFormsMainLoopTimer();

        /// <summary>
        /// Only documents with the Hde extension run here; the user runtime takes all others.
        /// </summary>
        protected override IEnumerable<IProcessDefinitionSymbol>? GetEntryPoints(ITargetCompilation targetCompilation)
        {
            return from s in targetCompilation.Compilation.DocumentsAndPackages
                   where s.FileNameWithExtension.HasHdeFileExtension()
                   from ep in s.GetEntryPoints()
                   select ep;
        }
    }

    public class UserRuntime : RuntimeHost
    {
        public UserRuntime(VLSession session, ServiceRegistry serviceRegistry) : base(session, serviceRegistry)
        {
            // Each change of the setting replaces the running timer with one of the other kind.
            SettingsManager.Settings.HighPrecisionTimer.Subscribe(_ =>
            {
                DisposeTimer();
                CreateTimer();
            });
        }

        protected override bool ShouldPauseOnError => SettingsManager.Settings.RuntimePauseOnError.Value;

        protected override IMainLoopTimer CreateMainLoopTimer()
        {
            if (SettingsManager.Settings.HighPrecisionTimer.Value)
                return new PreciseMainLoopTimer(SynchronizationContext);
            else
                return new VL.AppServices.Mainloop.EcoMainLoopTimer(SynchronizationContext);
        }

        protected override void Step(TimeSpan timeSinceStart)
        {
            try
            {
                base.Step(timeSinceStart);
                // Pumps pending window messages between steps, so anything these throw is also
                // caught below.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                // This will report the error but let the program continue - we consider this to be appropriate for an app runtime
                // but too dangerous in the editor case
                Application.OnThreadException(ex);
                // Any exception from the step or from pumping messages pauses the runtime once it
                // has been reported, if the pause-on-error setting is on.
                if (ShouldPauseOnError)
                    SwitchMode(RunMode.Paused);
            }
        }

        protected override IEnumerable<IProcessDefinitionSymbol>? GetEntryPoints(ITargetCompilation compilation)
        {
            return from s in compilation.Compilation.DocumentsAndPackages
                   where !s.FileNameWithExtension.HasHdeFileExtension()
                   where s is DocSymbols sym && isValidDoc(sym.Document)
                   from ep in s.GetEntryPoints()
                   select ep;
        }

        /// <summary>
        /// A document runs if it is a session root or has a non-empty implicit entry point.
        /// </summary>
        private bool isValidDoc(IDocument document)
        {
            return Session.IsRootDocument(document.Identity) || document.NonEmptyImplicitEntryPoint is not null;
        }
    }
}
