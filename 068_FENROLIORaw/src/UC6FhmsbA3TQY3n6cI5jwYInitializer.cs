/*
 * Registers this assembly's services with the VL factory when the assembly-level attribute points
 * the runtime at the initializer class. Registration first runs two other initializers, then adds
 * the tokenizer, enqueue and application types, each under a display name and one shared category.
 */
using VL.Core;
using VL.Core.CompilerServices;

[assembly: VL.Core.CompilerServices.AssemblyInitializer(typeof(_FENROLIO_Raw_.UC6FhmsbA3TQY3n6cI5jwYInitializer))]

namespace _FENROLIO_Raw_
{
    public sealed class UC6FhmsbA3TQY3n6cI5jwYInitializer : AssemblyInitializer<UC6FhmsbA3TQY3n6cI5jwYInitializer>
    {
        protected sealed override void RegisterServices(IVLFactory factory)
        {
            // These initializers run before this assembly's own types are registered, so their
            // registrations are already in the factory.
            AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default.Init(factory);
            AssemblyInitializer<_VL_CoreLib_FENROLIO_.GLM1d2Y2hD2MHwjLKXZpSRInitializer>.Default.Init(factory);
            // Every type here gets a readable display name, the "FENROLIO.Raw" category, and null
            // as the last argument.
            factory.RegisterType(typeof(FENROLIO.Raw.Tokenizer_LengthPrefix_ItpURc5WVaCOW2I5chk8Zf), "Tokenizer (LengthPrefix)", "FENROLIO.Raw", null);
            factory.RegisterType(typeof(FENROLIO.Raw.Tokenizer_Postfix_BJS8j0jyDJmL2p0HlBKOjQ), "Tokenizer (Postfix)", "FENROLIO.Raw", null);
            factory.RegisterType(typeof(FENROLIO.Raw.Tokenizer_Frame_TZT0hM5O00BOieYfIYShhN), "Tokenizer (Frame)", "FENROLIO.Raw", null);
            factory.RegisterType(typeof(FENROLIO.Raw.Tokenizer_FixedLength_BlfjgR7DFh8O2MzmEb7lvJ), "Tokenizer (FixedLength)", "FENROLIO.Raw", null);
            factory.RegisterType(typeof(FENROLIO.Raw.Enqueue_P7gV6X3Vc1dOBAqaeHqa8Z), "Enqueue", "FENROLIO.Raw", null);
            factory.RegisterType(typeof(FENROLIO.Raw.FENROLIO_RawApplication_R4KJ9wDXV4uMs7axxslWVg), "FENROLIO.RawApplication", "FENROLIO.Raw", null);
        }
    }
}
