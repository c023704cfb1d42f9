/*
 * Turns a bool into a value of a generic type and, in the nested Adaptive namespace, offers number
 * and string conversions. BoolToValue asks a witness struct for T's zero and one, then lets VL's
 * Switch node pick between them by the input bool. BoolToValue_Typed makes the same choice but
 * also passes the sample value, the zero and two witness-made defaults to VL's ConstrainTypes. In
 * the Adaptive class, ToString_Format forwards to VL's AdaptiveNodes.ToString. The other members
 * there return 0, an empty string, or a failed parse carrying the witness default.
 */
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using System.Collections.Immutable;

namespace _CoreLibBasics_.System.Conversion
{
    public static class _Operations_
    {
        public static T BoolToValue<TWitness, T>(bool Input_In)
            where TWitness : struct, IAdaptiveZero<T>, IAdaptiveOne<T>
        {
            var Zero_In = default(TWitness);
            var Zero_Out = default(T);
            // Zero and One come from separate default witness instances, so both are decided by
            // TWitness's type alone.
            Zero_In.Zero(out Zero_Out);

            var One_In = default(TWitness);
            var One_Out = default(T);
            One_In.One(out One_Out);

            // Zero_Out is passed as the false case and One_Out as the true case, so with an int
            // witness false yields 0 and true yields 1.
            var Output = VL.Lib.Control.SwitchNodes.Switch(Input_In, Zero_Out, One_Out);

            return Output;
        }

        public static T BoolToValue_Typed<TWitness, T>(bool Input_In, T A_Value_Of_Desired_Type_In)
            where TWitness : struct, IAdaptiveZero<T>, IAdaptiveOne<T>, IAdaptiveCreateDefault<T>
        {
            var Zero_In = default(TWitness);
            var Zero_Out = default(T);
            Zero_In.Zero(out Zero_Out);

            // This default and the second one made after the switch reach only ConstrainTypes and
            // never affect Output.
            var CreateDefault_Out = default(T);
            var CreateDefault_In = default(TWitness);
            CreateDefault_In.CreateDefault(out CreateDefault_Out);

            var One_In = default(TWitness);
            var One_Out = default(T);
            One_In.One(out One_Out);

            var Output = VL.Lib.Control.SwitchNodes.Switch(Input_In, Zero_Out, One_Out);

            var CreateDefault_Out_1 = default(T);
            var CreateDefault_In_12 = default(TWitness);
            CreateDefault_In_12.CreateDefault(out CreateDefault_Out_1);

            // The result of this call is not kept, so the value returned is the same one
            // BoolToValue would give.
            VL.Lib.Primitive.TypeHelpers.TypeHelpers.ConstrainTypes<T>(A_Value_Of_Desired_Type_In, Zero_Out, CreateDefault_Out_1, CreateDefault_Out);

            return Output;
        }
    }

    namespace Adaptive
    {
        public static class _Operations_
        {
            public static float ToFloat32<T>(T Input_In)
            {
                return default(float);
            }

            public static int ToInt32<T>(T Input_In)
            {
                return default(int);
            }

            /// <summary>
            /// String_In is not read, so Success_Out is false for every string, and Value_Out holds
            /// what the witness creates.
            /// </summary>
            public static void TryParse<TWitness, T>(string String_In, out T Value_Out, out bool Success_Out)
                where TWitness : struct, IAdaptiveCreateDefault<T>
            {
                var CreateDefault_Out = default(T);
                var CreateDefault_In = default(TWitness);
                CreateDefault_In.CreateDefault(out CreateDefault_Out);

                Value_Out = CreateDefault_Out;
                Success_Out = false;
            }

            public static string ToString_Format<T>(T Input_In, string Format_In)
            {
                // Format_In is passed through unchanged, and the VL adaptive node decides how T is
                // rendered.
                var Output = VL.Lib.Adaptive.AdaptiveNodes.ToString<T>(Input_In, Format_In);

                return Output;
            }

            /// <summary>
            /// Unlike ToString_Format, this returns the empty string for any input.
            /// </summary>
            public static string ToString<T>(T Input_In)
            {
                return "";
            }
        }
    }
}
