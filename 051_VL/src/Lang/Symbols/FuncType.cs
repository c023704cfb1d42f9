/*
 * Models function types with a fixed number of inputs and outputs. A definition carries one
 * contravariant parameter per input and one covariant parameter per output, inputs first, and
 * instances carry arguments in the same layout. InputTypes and OutputTypes therefore split either
 * list at InputCount. Instances keep the counts, render as a signature, and report the global host
 * as their symbol source.
 */
using System;
using System.Linq;
using System.Text;
using VL.Core;

namespace VL.Lang.Symbols
{
    public class FuncType : ConcreteType
    {
        public static FuncType CreateDefinition(Category category, int inputCount, int outputCount)
        {
            // For two inputs and one output, the parameters come out as TIn0, TIn1, TOut0 in that
            // order.
            var result = new FuncType(category, inputCount, outputCount);

            // Needed for correct implementation type derivation
            for (int i = 0; i < inputCount; i++)
                result.Parameters.Add(new TypeParameter() { Name = string.Format("TIn{0}", i), DefiningType = result, IsContraVariant = true });
            for (int i = 0; i < outputCount; i++)
                result.Parameters.Add(new TypeParameter() { Name = string.Format("TOut{0}", i), DefiningType = result, IsCoVariant = true });
            //A little hacky, but needed to avoid a somewhat ugly '`' char in structure names
            result.Name = result.ID;

            result.IsImmutableDefinition = true;
            return result;
        }

        public int InputCount
        {
            get;
            private set;
        }
        public int OutputCount
        {
            get;
            private set;
        }
        public System.Collections.Generic.IEnumerable<Type> InputTypes
        {
            get
            {
                if (IsGenericTypeDefinition)
                {
                    // With InputCount 2 this takes TIn0 and TIn1. A definition without parameters,
                    // such as one with zero inputs and zero outputs, takes the Arguments branch
                    // instead.
                    var inputs = Parameters.Take(InputCount);
                    return inputs;
                }
                else
                {
                    return Arguments.Take(InputCount);
                }
            }
        }
        public System.Collections.Generic.IEnumerable<Type> OutputTypes
        {
            get
            {
                if (IsGenericTypeDefinition)
                {
                    // Skips the inputs, so with two inputs and one output this yields only TOut0.
                    var inputs = Parameters.Skip(InputCount).Take(OutputCount);
                    return inputs;
                }
                else
                {
                    return Arguments.Skip(InputCount).Take(OutputCount);
                }
            }
        }

        private FuncType(Category category, int inputCount, int outputCount)
            : base(category)
        {
            InputCount = inputCount;
            OutputCount = outputCount;
        }

        internal override void AppendToRendering<T>(SymbolRendering r, StringBuilder b)
        {
            // Renders as (inputs) => (outputs), for example (Float32, Float32) => (Boolean) for
            // two inputs and one output; the type's own name is not shown.
            b.Append("(");
            AppendCommaSeperatedTypeList(r, b, InputTypes.ToArray());
            b.Append(") => (");
            AppendCommaSeperatedTypeList(r, b, OutputTypes.ToArray());
            b.Append(")");
        }

        protected override ConcreteType CreateInstance(Category parentCategory)
        {
            // Keeping the counts lets the instance split its arguments the same way its definition
            // splits its parameters.
            return new FuncType(parentCategory, InputCount, OutputCount);
        }

        public override ISymbolSource SymbolSource
        {
            get
            {
                return SymbolHost.GSymbolHost;
            }
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
