/*
 * Routes a value to one of several handlers by its runtime type, as a written-out chain of
 * is-tests for each fixed handler count. Every overload tests the types in parameter order and
 * calls the handler of the first match, so a type listed after one of its own base types is never
 * reached. When nothing matches, the optional default handler runs. This includes a null obj,
 * because an is-test on null is always false. The result-returning overloads give default(TResult)
 * when no default handler was passed. No state is kept between calls.
 */
using System;

namespace Microsoft.CodeAnalysis.Shared.Extensions
{
	/// <summary>
	/// Holds only static extension overloads, which differ in how many typed handlers they take and
	/// in whether the handlers return a value. C# picks the overload from the number of handler
	/// arguments at the call site.
	/// </summary>
	public static class ObjectExtensions
	{
		// The same dispatch for the handler counts callers use (1, 2, 3, 4, 5 and 8 handlers; 4 actions).

		public static void TypeSwitch<TBaseType, TDerivedType1, TDerivedType2, TDerivedType3, TDerivedType4>(this TBaseType obj, Action<TDerivedType1> matchAction1, Action<TDerivedType2> matchAction2, Action<TDerivedType3> matchAction3, Action<TDerivedType4> matchAction4, Action<TBaseType> defaultAction = null)
			where TDerivedType1 : TBaseType
			where TDerivedType2 : TBaseType
			where TDerivedType3 : TBaseType
			where TDerivedType4 : TBaseType
		{
			// Action form with four handlers. Example: with TBaseType object and handlers for int,
			// string, Exception and Stream, passing "abc" fails the int test and calls
			// matchAction2. Passing 3.5 matches none, so only defaultAction runs, or nothing
			// happens when it is null. A matched handler that is itself null throws
			// NullReferenceException when invoked, unlike defaultAction, which is called through
			// ?. instead.
			if (obj is TDerivedType1)
				matchAction1((TDerivedType1)(object)obj);
			else if (obj is TDerivedType2)
				matchAction2((TDerivedType2)(object)obj);
			else if (obj is TDerivedType3)
				matchAction3((TDerivedType3)(object)obj);
			else if (obj is TDerivedType4)
				matchAction4((TDerivedType4)(object)obj);
			else
				defaultAction?.Invoke(obj);
		}

		/// <summary>
		/// Returning form with four handlers. A match returns that handler's value. Otherwise
		/// defaultFunc decides, and without it the caller gets default(TResult). So a returned null
		/// or 0 cannot tell a missed match apart from a handler that returned that same value.
		/// </summary>
		public static TResult TypeSwitch<TBaseType, TDerivedType1, TDerivedType2, TDerivedType3, TDerivedType4, TResult>(this TBaseType obj, Func<TDerivedType1, TResult> matchFunc1, Func<TDerivedType2, TResult> matchFunc2, Func<TDerivedType3, TResult> matchFunc3, Func<TDerivedType4, TResult> matchFunc4, Func<TBaseType, TResult> defaultFunc = null)
			where TDerivedType1 : TBaseType
			where TDerivedType2 : TBaseType
			where TDerivedType3 : TBaseType
			where TDerivedType4 : TBaseType
		{
			// Example with TResult int and handlers x => 1 through x => 4: a value matching only
			// TDerivedType3 returns 3. A value matching both TDerivedType1 and TDerivedType3
			// returns 1, because the earlier test wins.
			if (obj is TDerivedType1)
				return matchFunc1((TDerivedType1)(object)obj);
			else if (obj is TDerivedType2)
				return matchFunc2((TDerivedType2)(object)obj);
			else if (obj is TDerivedType3)
				return matchFunc3((TDerivedType3)(object)obj);
			else if (obj is TDerivedType4)
				return matchFunc4((TDerivedType4)(object)obj);
			else if (defaultFunc != null)
				return defaultFunc(obj);
			else
				return default(TResult);
		}

		/// <summary>
		/// Returning form with eight handlers. The tests run from matchFunc1 to matchFunc8 and stop
		/// at the first hit, so a value that matches nothing costs eight type checks before the
		/// default is considered.
		/// </summary>
		public static TResult TypeSwitch<TBaseType, TDerivedType1, TDerivedType2, TDerivedType3, TDerivedType4, TDerivedType5, TDerivedType6, TDerivedType7, TDerivedType8, TResult>(this TBaseType obj, Func<TDerivedType1, TResult> matchFunc1, Func<TDerivedType2, TResult> matchFunc2, Func<TDerivedType3, TResult> matchFunc3, Func<TDerivedType4, TResult> matchFunc4, Func<TDerivedType5, TResult> matchFunc5, Func<TDerivedType6, TResult> matchFunc6, Func<TDerivedType7, TResult> matchFunc7, Func<TDerivedType8, TResult> matchFunc8, Func<TBaseType, TResult> defaultFunc = null)
			where TDerivedType1 : TBaseType
			where TDerivedType2 : TBaseType
			where TDerivedType3 : TBaseType
			where TDerivedType4 : TBaseType
			where TDerivedType5 : TBaseType
			where TDerivedType6 : TBaseType
			where TDerivedType7 : TBaseType
			where TDerivedType8 : TBaseType
		{
			// When the listed types are related, order them from most derived to least derived.
			// For example, a handler for a base class in slot 2 would take every instance of its
			// subclass whose handler sits in slot 5.
			if (obj is TDerivedType1)
				return matchFunc1((TDerivedType1)(object)obj);
			else if (obj is TDerivedType2)
				return matchFunc2((TDerivedType2)(object)obj);
			else if (obj is TDerivedType3)
				return matchFunc3((TDerivedType3)(object)obj);
			else if (obj is TDerivedType4)
				return matchFunc4((TDerivedType4)(object)obj);
			else if (obj is TDerivedType5)
				return matchFunc5((TDerivedType5)(object)obj);
			else if (obj is TDerivedType6)
				return matchFunc6((TDerivedType6)(object)obj);
			else if (obj is TDerivedType7)
				return matchFunc7((TDerivedType7)(object)obj);
			else if (obj is TDerivedType8)
				return matchFunc8((TDerivedType8)(object)obj);
			else if (defaultFunc != null)
				return defaultFunc(obj);
			else
				return default(TResult);
		}

		/// <summary>
		/// Single-type form, which acts like a type check followed by a call. It applies matchFunc1
		/// when obj has that type and otherwise falls back to defaultFunc or default(TResult).
		/// </summary>
		public static TResult TypeSwitch<TBaseType, TDerivedType1, TResult>(this TBaseType obj, Func<TDerivedType1, TResult> matchFunc1, Func<TBaseType, TResult> defaultFunc = null)
			where TDerivedType1 : TBaseType
		{
			// Example: with TBaseType object, TDerivedType1 string and TResult int, passing "hi"
			// with s => s.Length returns 2. Passing 5 or null returns defaultFunc's value, or 0
			// when defaultFunc is null.
			if (obj is TDerivedType1)
				return matchFunc1((TDerivedType1)(object)obj);
			else if (defaultFunc != null)
				return defaultFunc(obj);
			else
				return default(TResult);
		}

		/// <summary>
		/// Two-handler returning form, with the same first-match order and the same fallback as the
		/// wider overloads.
		/// </summary>
		public static TResult TypeSwitch<TBaseType, TDerivedType1, TDerivedType2, TResult>(this TBaseType obj, Func<TDerivedType1, TResult> matchFunc1, Func<TDerivedType2, TResult> matchFunc2, Func<TBaseType, TResult> defaultFunc = null)
			where TDerivedType1 : TBaseType
			where TDerivedType2 : TBaseType
		{
			// Casting through object makes each branch an ordinary reference or unboxing cast from
			// object. A value-type obj is boxed first. The preceding is-test guarantees the cast
			// succeeds.
			if (obj is TDerivedType1)
				return matchFunc1((TDerivedType1)(object)obj);
			else if (obj is TDerivedType2)
				return matchFunc2((TDerivedType2)(object)obj);
			else if (defaultFunc != null)
				return defaultFunc(obj);
			else
				return default(TResult);
		}

		/// <summary>
		/// Three-handler returning form; matchFunc1 is checked first and matchFunc3 last.
		/// </summary>
		public static TResult TypeSwitch<TBaseType, TDerivedType1, TDerivedType2, TDerivedType3, TResult>(this TBaseType obj, Func<TDerivedType1, TResult> matchFunc1, Func<TDerivedType2, TResult> matchFunc2, Func<TDerivedType3, TResult> matchFunc3, Func<TBaseType, TResult> defaultFunc = null)
			where TDerivedType1 : TBaseType
			where TDerivedType2 : TBaseType
			where TDerivedType3 : TBaseType
		{
			// Example: if TDerivedType2 and TDerivedType3 are unrelated and obj is a
			// TDerivedType3, the first two tests fail and matchFunc3's result is returned. If obj
			// is neither, the default branch decides.
			if (obj is TDerivedType1)
				return matchFunc1((TDerivedType1)(object)obj);
			else if (obj is TDerivedType2)
				return matchFunc2((TDerivedType2)(object)obj);
			else if (obj is TDerivedType3)
				return matchFunc3((TDerivedType3)(object)obj);
			else if (defaultFunc != null)
				return defaultFunc(obj);
			else
				return default(TResult);
		}

		/// <summary>
		/// Five-handler returning form, identical in order and fallback to the smaller ones.
		/// </summary>
		public static TResult TypeSwitch<TBaseType, TDerivedType1, TDerivedType2, TDerivedType3, TDerivedType4, TDerivedType5, TResult>(this TBaseType obj, Func<TDerivedType1, TResult> matchFunc1, Func<TDerivedType2, TResult> matchFunc2, Func<TDerivedType3, TResult> matchFunc3, Func<TDerivedType4, TResult> matchFunc4, Func<TDerivedType5, TResult> matchFunc5, Func<TBaseType, TResult> defaultFunc = null)
			where TDerivedType1 : TBaseType
			where TDerivedType2 : TBaseType
			where TDerivedType3 : TBaseType
			where TDerivedType4 : TBaseType
			where TDerivedType5 : TBaseType
		{
			// Only one handler is ever invoked per call, even when obj satisfies several of the
			// five types.
			if (obj is TDerivedType1)
				return matchFunc1((TDerivedType1)(object)obj);
			else if (obj is TDerivedType2)
				return matchFunc2((TDerivedType2)(object)obj);
			else if (obj is TDerivedType3)
				return matchFunc3((TDerivedType3)(object)obj);
			else if (obj is TDerivedType4)
				return matchFunc4((TDerivedType4)(object)obj);
			else if (obj is TDerivedType5)
				return matchFunc5((TDerivedType5)(object)obj);
			else if (defaultFunc != null)
				return defaultFunc(obj);
			else
				return default(TResult);
		}

		/// <summary>
		/// Widest form, with 41 handlers plus the default, using the same first-match order. A
		/// value that matches only TDerivedType41 passes through 40 failed checks before its
		/// handler runs.
		/// </summary>
		public static TResult TypeSwitch<TBaseType, TDerivedType1, TDerivedType2, TDerivedType3, TDerivedType4, TDerivedType5, TDerivedType6, TDerivedType7, TDerivedType8, TDerivedType9, TDerivedType10, TDerivedType11, TDerivedType12, TDerivedType13, TDerivedType14, TDerivedType15, TDerivedType16, TDerivedType17, TDerivedType18, TDerivedType19, TDerivedType20, TDerivedType21, TDerivedType22, TDerivedType23, TDerivedType24, TDerivedType25, TDerivedType26, TDerivedType27, TDerivedType28, TDerivedType29, TDerivedType30, TDerivedType31, TDerivedType32, TDerivedType33, TDerivedType34, TDerivedType35, TDerivedType36, TDerivedType37, TDerivedType38, TDerivedType39, TDerivedType40, TDerivedType41, TResult>(this TBaseType obj, Func<TDerivedType1, TResult> matchFunc1, Func<TDerivedType2, TResult> matchFunc2, Func<TDerivedType3, TResult> matchFunc3, Func<TDerivedType4, TResult> matchFunc4, Func<TDerivedType5, TResult> matchFunc5, Func<TDerivedType6, TResult> matchFunc6, Func<TDerivedType7, TResult> matchFunc7, Func<TDerivedType8, TResult> matchFunc8, Func<TDerivedType9, TResult> matchFunc9, Func<TDerivedType10, TResult> matchFunc10, Func<TDerivedType11, TResult> matchFunc11, Func<TDerivedType12, TResult> matchFunc12, Func<TDerivedType13, TResult> matchFunc13, Func<TDerivedType14, TResult> matchFunc14, Func<TDerivedType15, TResult> matchFunc15, Func<TDerivedType16, TResult> matchFunc16, Func<TDerivedType17, TResult> matchFunc17, Func<TDerivedType18, TResult> matchFunc18, Func<TDerivedType19, TResult> matchFunc19, Func<TDerivedType20, TResult> matchFunc20, Func<TDerivedType21, TResult> matchFunc21, Func<TDerivedType22, TResult> matchFunc22, Func<TDerivedType23, TResult> matchFunc23, Func<TDerivedType24, TResult> matchFunc24, Func<TDerivedType25, TResult> matchFunc25, Func<TDerivedType26, TResult> matchFunc26, Func<TDerivedType27, TResult> matchFunc27, Func<TDerivedType28, TResult> matchFunc28, Func<TDerivedType29, TResult> matchFunc29, Func<TDerivedType30, TResult> matchFunc30, Func<TDerivedType31, TResult> matchFunc31, Func<TDerivedType32, TResult> matchFunc32, Func<TDerivedType33, TResult> matchFunc33, Func<TDerivedType34, TResult> matchFunc34, Func<TDerivedType35, TResult> matchFunc35, Func<TDerivedType36, TResult> matchFunc36, Func<TDerivedType37, TResult> matchFunc37, Func<TDerivedType38, TResult> matchFunc38, Func<TDerivedType39, TResult> matchFunc39, Func<TDerivedType40, TResult> matchFunc40, Func<TDerivedType41, TResult> matchFunc41, Func<TBaseType, TResult> defaultFunc = null) where TDerivedType1 : TBaseType
		where TDerivedType2 : TBaseType
		where TDerivedType3 : TBaseType
		where TDerivedType4 : TBaseType
		where TDerivedType5 : TBaseType
		where TDerivedType6 : TBaseType
		where TDerivedType7 : TBaseType
		where TDerivedType8 : TBaseType
		where TDerivedType9 : TBaseType
		where TDerivedType10 : TBaseType
		where TDerivedType11 : TBaseType
		where TDerivedType12 : TBaseType
		where TDerivedType13 : TBaseType
		where TDerivedType14 : TBaseType
		where TDerivedType15 : TBaseType
		where TDerivedType16 : TBaseType
		where TDerivedType17 : TBaseType
		where TDerivedType18 : TBaseType
		where TDerivedType19 : TBaseType
		where TDerivedType20 : TBaseType
		where TDerivedType21 : TBaseType
		where TDerivedType22 : TBaseType
		where TDerivedType23 : TBaseType
		where TDerivedType24 : TBaseType
		where TDerivedType25 : TBaseType
		where TDerivedType26 : TBaseType
		where TDerivedType27 : TBaseType
		where TDerivedType28 : TBaseType
		where TDerivedType29 : TBaseType
		where TDerivedType30 : TBaseType
		where TDerivedType31 : TBaseType
		where TDerivedType32 : TBaseType
		where TDerivedType33 : TBaseType
		where TDerivedType34 : TBaseType
		where TDerivedType35 : TBaseType
		where TDerivedType36 : TBaseType
		where TDerivedType37 : TBaseType
		where TDerivedType38 : TBaseType
		where TDerivedType39 : TBaseType
		where TDerivedType40 : TBaseType
		where TDerivedType41 : TBaseType
		{
			// A null obj fails all 41 tests and ends in the default branch, exactly as in every
			// smaller overload.
			if (obj is TDerivedType1)
				return matchFunc1((TDerivedType1)(object)obj);
			else if (obj is TDerivedType2)
				return matchFunc2((TDerivedType2)(object)obj);
			else if (obj is TDerivedType3)
				return matchFunc3((TDerivedType3)(object)obj);
			else if (obj is TDerivedType4)
				return matchFunc4((TDerivedType4)(object)obj);
			else if (obj is TDerivedType5)
				return matchFunc5((TDerivedType5)(object)obj);
			else if (obj is TDerivedType6)
				return matchFunc6((TDerivedType6)(object)obj);
			else if (obj is TDerivedType7)
				return matchFunc7((TDerivedType7)(object)obj);
			else if (obj is TDerivedType8)
				return matchFunc8((TDerivedType8)(object)obj);
			else if (obj is TDerivedType9)
				return matchFunc9((TDerivedType9)(object)obj);
			else if (obj is TDerivedType10)
				return matchFunc10((TDerivedType10)(object)obj);
			else if (obj is TDerivedType11)
				return matchFunc11((TDerivedType11)(object)obj);
			else if (obj is TDerivedType12)
				return matchFunc12((TDerivedType12)(object)obj);
			else if (obj is TDerivedType13)
				return matchFunc13((TDerivedType13)(object)obj);
			else if (obj is TDerivedType14)
				return matchFunc14((TDerivedType14)(object)obj);
			else if (obj is TDerivedType15)
				return matchFunc15((TDerivedType15)(object)obj);
			else if (obj is TDerivedType16)
				return matchFunc16((TDerivedType16)(object)obj);
			else if (obj is TDerivedType17)
				return matchFunc17((TDerivedType17)(object)obj);
			else if (obj is TDerivedType18)
				return matchFunc18((TDerivedType18)(object)obj);
			else if (obj is TDerivedType19)
				return matchFunc19((TDerivedType19)(object)obj);
			else if (obj is TDerivedType20)
				return matchFunc20((TDerivedType20)(object)obj);
			else if (obj is TDerivedType21)
				return matchFunc21((TDerivedType21)(object)obj);
			else if (obj is TDerivedType22)
				return matchFunc22((TDerivedType22)(object)obj);
			else if (obj is TDerivedType23)
				return matchFunc23((TDerivedType23)(object)obj);
			else if (obj is TDerivedType24)
				return matchFunc24((TDerivedType24)(object)obj);
			else if (obj is TDerivedType25)
				return matchFunc25((TDerivedType25)(object)obj);
			else if (obj is TDerivedType26)
				return matchFunc26((TDerivedType26)(object)obj);
			else if (obj is TDerivedType27)
				return matchFunc27((TDerivedType27)(object)obj);
			else if (obj is TDerivedType28)
				return matchFunc28((TDerivedType28)(object)obj);
			else if (obj is TDerivedType29)
				return matchFunc29((TDerivedType29)(object)obj);
			else if (obj is TDerivedType30)
				return matchFunc30((TDerivedType30)(object)obj);
			else if (obj is TDerivedType31)
				return matchFunc31((TDerivedType31)(object)obj);
			else if (obj is TDerivedType32)
				return matchFunc32((TDerivedType32)(object)obj);
			else if (obj is TDerivedType33)
				return matchFunc33((TDerivedType33)(object)obj);
			else if (obj is TDerivedType34)
				return matchFunc34((TDerivedType34)(object)obj);
			else if (obj is TDerivedType35)
				return matchFunc35((TDerivedType35)(object)obj);
			else if (obj is TDerivedType36)
				return matchFunc36((TDerivedType36)(object)obj);
			else if (obj is TDerivedType37)
				return matchFunc37((TDerivedType37)(object)obj);
			else if (obj is TDerivedType38)
				return matchFunc38((TDerivedType38)(object)obj);
			else if (obj is TDerivedType39)
				return matchFunc39((TDerivedType39)(object)obj);
			else if (obj is TDerivedType40)
				return matchFunc40((TDerivedType40)(object)obj);
			else if (obj is TDerivedType41)
				return matchFunc41((TDerivedType41)(object)obj);
			else if (defaultFunc != null)
				return defaultFunc(obj);
			else
				return default(TResult);
		}
	}
}
