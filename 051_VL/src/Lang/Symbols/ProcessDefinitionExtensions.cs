/*
 * Wraps an unspecialized process definition in a SpecializedProcessDefinitionSymbol tied to a
 * concrete type instance, refusing input that is already specialized.
 */
using System;
using System.Collections.Immutable;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    public static class ProcessDefinitionExtensions
    {
        public static SpecializedProcessDefinitionSymbol Specialize(this IProcessDefinitionSymbol unspecialized, ConcreteTypeInstanceSymbol parent)
        {
            // Specializing twice is rejected with NotSupportedException rather than stacking
            // wrappers.
            if (unspecialized.IsSpecialized())
                throw new NotSupportedException("Already specialized!");

            return new SpecializedProcessDefinitionSymbol(parent, unspecialized);
        }
    }
}
