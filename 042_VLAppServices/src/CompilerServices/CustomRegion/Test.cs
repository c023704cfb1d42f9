/*
 * Sketches how an application drives a CustomRegion each frame. It describes border points and
 * values in one change batch and installs a local function as PatchUpdator. It then runs the
 * user's region definition and reads results back from OutputValues.
 */
namespace VL.AppServices.CompilerServices.CustomRegion;

using VL.AppServices.CompilerServices.CustomRegion;
using VL.Core;
using VL.Core.PublicAPI;
using VL.Lib.Collections;

class Test
{
    class UserRegionProcessDefinition
    {
        public float Update(ICustomRegion region, float a)
        {
            var r = region.InputValues;

            // Passes the committed input values straight through as the region's outputs.
            region.OutputValues = r;

            return a;
        }
    }

    class Application
    {
        CustomRegion? __customRegion_1;
        UserRegionProcessDefinition _regionApp;

        void Create()
        {
            _regionApp = new UserRegionProcessDefinition();
        }

        void Update()
        {
            float borderInput1 = 4f;
            string borderInput2 = "a";

            var c = __customRegion_1 ??= new CustomRegion();
            c.BeginChanges();
            c.AddInput("", null!, 0, false);
            c.AddIncomingLink(null!, 0);
            c.AddOutput("", null!, 0, false);
            // Order matters: the snapshot function casts inputs[0] to float and inputs[1] to
            // string.
            c.SetInputValues(borderInput1, borderInput2);
            c.SetIncomingLinkValues();
            c.EndChanges();

            c.PatchCreator = null;
            c.PatchUpdator = CreatePatchInlaySnapshot;
            
            _regionApp.Update(c, 7f);

            (float borderOut1, string? borderOut2) = (0, null);
            void CreatePatchInlaySnapshot(
                object? stateInput, 
                IReadOnlyList<object> inputs, 
                IReadOnlyList<object> incomingLinks, 
                out object? stateOutput, 
                out Spread<object> outputs)
            {
                // With the values above, a is 4 and b is "a", so the outputs become 5 and "ab".
                var a = (float)inputs[0];
                var b = (string)inputs[1];

                (borderOut1, borderOut2)
                    = (a + 1, b + "b");
                // State is handed through unchanged.
                stateOutput = stateInput;                

                outputs = Spread.Create<object>(borderOut1, borderOut2);
            }

            // Reads whatever the region definition stored in OutputValues; the casts assume a
            // float first and a string second.
            borderOut1 = (float)c.OutputValues![0];
            borderOut2 = (string)c.OutputValues[1];
        }
    }
}
