/*
 * Sketches a region API in which the region definition keeps border values in dictionaries keyed
 * by input and output descriptions. The application acknowledges outer input values and then calls
 * Update. Update obtains a patch inlay from a factory and renders it. Inside rendering, the inlay
 * retrieves its inner inputs and acknowledges an inner output. The application finally retrieves
 * the outer output. Because every value passes through the dictionaries, acknowledgement must come
 * before retrieval on each side.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using VL.AppServices.Hotswap;
using VL.Core.PublicAPI;
using VL.Core.Utils.CollectionBuilders;
using System.Runtime.CompilerServices;
using VL.Core;

namespace VL.AppServices.CompilerServices.CustomRegion;

class TestNewAPI
{
    public sealed class CallerInfo
    {
    }

    public sealed class Notification
    {
    }

    class PatchTracer
    {
        public static bool TryGet(uint patchId, out PatchTracer tracer)
        {
            throw new NotSupportedException();
        }
    }

    interface ILayer
    {
        void Render(CallerInfo c, out float bar);
        void Notify(Notification n);
    }

    // Region API

    class UserRegionProcessDefinition : IRegion<ILayer>
    {
        /// <summary>
        /// Called on every Update, so each Update works with a freshly created inlay.
        /// </summary>
        Func<ILayer> patchInlayFactory;

		/// <summary>
		/// Indexer assignment overwrites earlier values for the same description, while reading a
		/// description that was never acknowledged throws KeyNotFoundException.
		/// </summary>
		readonly Dictionary<InputDescription, object?> _inputs = new();
		readonly Dictionary<OutputDescription, object?> _outputs = new();

        public void SetPatchInlayFactory(Func<ILayer> patchInlayFactory)
        {
            this.patchInlayFactory = patchInlayFactory;
        }

        public void Update()
        {
            var patchInlay = patchInlayFactory();
            patchInlay.Render(new(), out _);
            patchInlay.Notify(new());
        }

        public void AcknowledgeInput(in InputDescription cp, object? outerValue)
        {
            _inputs[cp] = outerValue;
        }

        /// <summary>
        /// The patch instance is ignored; only the value is stored under its description.
        /// </summary>
        public void AcknowledgeOutput(in OutputDescription cp, ILayer patchInstance, object? innerValue)
        {
            _outputs[cp] = innerValue;
        }

        public void RetrieveInput(in InputDescription cp, ILayer patchInstance, out object? innerValue)
        {
            innerValue = _inputs[cp];
        }

        public void RetrieveOutput(in OutputDescription cp, out object? outerValue)
        {
            outerValue = _outputs[cp];
        }
    }

    class Application
    {
        UserRegionProcessDefinition _regionApp;

        public Application()
        {
            _regionApp = new UserRegionProcessDefinition();
            // The lambda captures both the application and the region, so every inlay it creates
            // can reach them.
            _regionApp.SetPatchInlayFactory(() => new PatchInlay(this, _regionApp));
        }

        public void Update()
        {
            // These must precede Update, since the inlay's RetrieveInput reads these entries.
            _regionApp.AcknowledgeInput(PatchInlay.inputSplicer0, 4f);
            _regionApp.AcknowledgeInput(PatchInlay.inputSplicer1, "a");
            _regionApp.Update();
            _regionApp.RetrieveOutput(PatchInlay.outputCp, out _);
        }

        class PatchInlay : TrackedVLObject<PatchInlay>, ILayer
        {
            /// <summary>
            /// Static descriptions serve as the dictionary keys that both the application and the
            /// inlay use.
            /// </summary>
            public static InputDescription inputSplicer0 = new("InputSplicer0", typeof(float), typeof(float));
            public static InputDescription inputSplicer1 = new("InputSplicer1", typeof(string), typeof(string));
            public static OutputDescription outputCp = new("OutputCp", typeof(float), typeof(float));

            Application self;
            UserRegionProcessDefinition region;

            public PatchInlay(Application self, UserRegionProcessDefinition region)
            {
                this.self = self;
                this.region = region;
            }

            public void Render(CallerInfo c, out float bar)
            {
                // If TryDisguise returns a different ILayer, rendering is forwarded to it and this
                // instance does nothing further.
                var me = CompilationHelper.TryDisguise<ILayer>(this);
                if (me != this)
                {
                    me.Render(c, out bar);
                    return;
                }

                // Patch id 0 selects the traced rendering path when a tracer exists.
                if (PatchTracer.TryGet(0, out var tracer))
                {
                    // render traced patch
                    RenderTraced(tracer, c, out bar);
                }
                else
                {
                    // Sample code to show the usage of inlets

                    region.RetrieveInput(inputSplicer0, this, out object? innerInput0); 
                    region.RetrieveInput(inputSplicer1, this, out object? innerInput1); 

                    // Stores 1f under outputCp, which Application.Update then reads through
                    // RetrieveOutput.
                    region.AcknowledgeOutput(outputCp, this, 1f);

                    bar = default;
                }

                static void RenderTraced(PatchTracer patchTracer, CallerInfo callerInfo, out float result)
                {
                    result = default;
                }
            }

            public void Notify(Notification n)
            {
                throw new NotSupportedException();
            }
        }
    }
}
