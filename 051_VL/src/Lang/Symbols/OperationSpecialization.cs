/*
 * Pairs an operation definition with concrete or partly open type arguments and turns that pairing
 * into an application. Arguments are ordered with the containing type's parameters first and the
 * operation's own generic parameters after, as GetDefParameters and GetAppArguments produce them.
 * That order is relied on when the mappings are zipped and when CreateApplication splits the
 * arguments. DistinctOpenOperationSpecializations collects specializations that still hold type
 * variables and reuses an existing entry for the same definition and arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols
{
    public static class OperationSpecializationHelpers
    {
        internal static IEnumerable<Type> GetAppArguments(this OperationApplication app)
        {
            foreach (var arg in app.Definition.ContainingType.Arguments)
            {
                yield return arg;
            }
            foreach (var arg in app.GenericArguments)
            {
                yield return arg;
            }
        }

        internal static IEnumerable<TypeParameter> GetDefParameters(this OperationDefinition def)
        {
            // Type parameters are included only for a type instance; otherwise only the
            // operation's own generic parameters are yielded.
            if (def.ContainingType.IsTypeInstance)
            {
                foreach (var p in def.ContainingType.Definition.Parameters)
                {
                    yield return p;
                }
            }
            foreach (var p in def.GenericParameters)
            {
                yield return p;
            }
        }
    }

    class OperationSpecialization
    {
        internal readonly OperationDefinition OperationDefinition;
        internal readonly Type[] Arguments;
        internal readonly IBuffer<TypeMapping> Mappings;
        private string FInfoString = null;

        internal OperationSpecialization(OperationDefinition operationDefinition, Type[] arguments)
        {
            this.OperationDefinition = operationDefinition;
            this.Arguments = arguments;
            // Parameters and arguments pair up by position, and Zip stops at the shorter sequence.
            // With parameters T, U and arguments Float32, String, T maps to Float32 and U to
            // String.
            Mappings = this.OperationDefinition.GetDefParameters().Zip(arguments, (p, a) => new TypeMapping(p, a)).Memoize();
        }

        public override bool Equals(object obj)
        {
            var other = obj as OperationSpecialization;
            if (other == null)
                return false;
            if (other == this)
                return true;
            return other.OperationDefinition == OperationDefinition
                && other.Arguments.SequenceEqual(Arguments);
        }

        public override int GetHashCode()
        {
            // Hashes only the definition, which stays consistent with Equals because equal
            // instances share it.
            return OperationDefinition.GetHashCode();
        }

        internal bool Matches(OperationDefinition operationDefinition, IEnumerable<Type> arguments)
        {
            return OperationDefinition == operationDefinition && Arguments.SequenceEqual(arguments);
        }

        internal bool Closed()
        {
            // Closed means that no argument still contains a type variable.
            return !Arguments.SelectMany(a => a.GetAllTypeVars()).Any();
        }

        internal static Type[] GetSpecializedArguments(IEnumerable<Type> arguments, IEnumerable<TypeMapping> mappings)
        {
            return arguments.Select(a => a.CreateCloneBySubstitution(mappings)).ToArray();
        }

        internal OperationSpecialization Specialize(IEnumerable<TypeMapping> typeMappings)
        {
            return new OperationSpecialization(OperationDefinition, GetSpecializedArguments(Arguments, typeMappings));
        }

        internal OperationApplication CreateApplication(Patch patch)
        {
            var def = OperationDefinition;
            var containingType = def.ContainingType;

            if (containingType.IsGenericTypeDefinition)
            {
                // The leading arguments, one per type parameter, instantiate the type. Single
                // expects exactly one operation in the instance whose UnspecializedVersion is the
                // original, and throws otherwise.
                containingType = containingType.CreateInstance(Arguments.Take(containingType.Parameters.Count).ToArray());
                def = containingType.OperationDefinitions.Single(o => o.UnspecializedVersion == def);
            }

            // The arguments after the type's parameter count go to the operation's own generic
            // parameters.
            return def.Instantiate(patch, Arguments.Skip(containingType.Parameters.Count));
        }

        internal Type GetSpecializedType(Type t)
        {
            return t.CreateCloneBySubstitution(Mappings);
        }

        public override string ToString()
        {
            // Computed on the first call through an application with a null patch, then reused.
            if (FInfoString == null)
            {
                FInfoString = CreateApplication(null).GetInfoString();
            }
            return FInfoString;
        }
    }

    class DistinctOpenOperationSpecializations : List<OperationSpecialization>
    {
        internal OperationSpecialization GetMatchingSpecialization(OperationDefinition operationDefinition, IEnumerable<Type> arguments)
        {
            // SingleOrDefault throws if more than one entry matches and returns null if none does.
            return this.SingleOrDefault(item => item.Matches(operationDefinition, arguments));
        }

        internal OperationSpecialization SetTrivialSpecialization(OperationDefinition nodeDefinition)
        {
            // The definition's own parameters serve as the arguments, giving an identity mapping;
            // the result is added without checking for an existing match.
            var arguments = nodeDefinition.GetDefParameters().ToArray();
            var t = new OperationSpecialization(nodeDefinition, arguments);
            Add(t);
            return t;
        }

        internal OperationSpecialization AddDistinctIfStillOpen(OperationSpecialization foreign, IEnumerable<TypeMapping> mappings)
        {
            var operationDefinition = foreign.OperationDefinition;
            var specArgs = OperationSpecialization.GetSpecializedArguments(foreign.Arguments, mappings);
            var specialized = GetMatchingSpecialization(operationDefinition, specArgs);
            if (specialized == null)
            {
                specialized = new OperationSpecialization(operationDefinition, specArgs);
                // A specialization closed by the substitution is returned to the caller but not
                // stored, so the list grows only with open ones.
                if (specArgs.SelectMany(a => a.GetAllTypeVars()).Any())
                {
                    Add(specialized);
                }
            }
            return specialized;
        }
    }
}
