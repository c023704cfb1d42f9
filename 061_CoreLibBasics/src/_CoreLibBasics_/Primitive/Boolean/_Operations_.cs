using _CoreLibBasics_.Math.Adaptive;
using System;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Control;

namespace _CoreLibBasics_.Primitive.Boolean
{
	#region PrimitiveDoc
	/* <Library description="Utility methods for booleans." /> */
	#endregion PrimitiveDoc
	[Serializable]
	[Element(TracingId = 23860)]
	public static partial class _Operations_
	{
        #region PrimitiveDoc
        /// <summary>
        /// Converts true to one and false to zero.
        /// </summary>
        #endregion PrimitiveDoc
		public static T ToValue<TWitness, T>(bool Input_In)
			where TWitness : struct, IAdaptiveZero<T>, IAdaptiveOne<T>
		{
			// A struct witness supplies Zero and One for the target type without allocation.
			var create = new TWitness();
			create.Zero(out var Zero);
			create.One(out var One);
			// Switch returns One when the input is true and Zero when false.
			var New_True_False_Values = SwitchNodes.Switch<T>(Input_In, Zero, One);
			return New_True_False_Values;
		}
        #region PrimitiveDoc
        /// <summary>
        /// Converts true to one and false to zero. In the adaptive breadboard, a Value of the desired output type must be connected to the “a value of desired type” input pin.
        /// </summary>
        /// <remarks>
        /// In the adaptive breadboard, a Value of the desired output type must be connected to the “a value of desired type” input pin.
        /// </remarks>
        #endregion PrimitiveDoc
		public static T ToValue_Typed<TWitness, T>(bool Input_In, T A_Value_Of_Desired_Type_In)
			where TWitness : struct, IAdaptiveOperatorPlus<T>, IAdaptiveOne<T>, IAdaptiveZero<T>
		{
			// A struct witness supplies Zero, One and plus for the target type.
			var create = new TWitness();
			create.Zero(out var Zero);
			create.One(out var One);
			var New_True_False_Values = SwitchNodes.Switch<T>(Input_In, Zero, One);
			// The sum is never used; the call ties T to the type of the sample input so the
			// adaptive breadboard can infer it.
			var typeHint = create.OperatorPlus(A_Value_Of_Desired_Type_In, Zero);
			return New_True_False_Values;
		}
	}
}
