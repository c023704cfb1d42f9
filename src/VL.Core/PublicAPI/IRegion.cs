using System;

namespace VL.Core.PublicAPI
{
    /// <summary>
    /// A region defined by a type: it gets a factory for its patch inlay (the user's patch inside the region), runs
    /// it on Update and exchanges the values of the region's inputs and outputs with it.
    /// </summary>
    public interface IRegion<TInlay>
    {
        void SetPatchInlayFactory(Func<TInlay> patchInlayFactory);

        void Update();

        void AcknowledgeInput(in InputDescription description, object outerValue);

        void RetrieveInput(in InputDescription description, TInlay patchInstance, out object innerValue);

        void AcknowledgeOutput(in OutputDescription description, TInlay patchInstance, object innerValue);

        void RetrieveOutput(in OutputDescription description, out object outerValue);
    }
}
