/*
 * Immutable VL record holding a cubic Bezier spline as a spread of knots. Split reads the knots
 * out and returns the spline unchanged. Join puts new knots in through __With__, which gives back
 * the same instance when the spread reference is unchanged. Create and CreateDefault build
 * instances whose knots come from the witness's default spread, and CreateDefault caches the first
 * one it builds.
 */
using System;
using VL.Core;
using System.Reactive.Disposables;
using _CoreLibBasics_;
using VL.Lib.Mathematics;
using _CoreLibBasics_.Math;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using _VL_Bezier_Cubic_.Math.Advanced;
using _VL_Paths_.Math.Path;
using _VL_Collections_.Collections;

namespace _VL_Bezier_Cubic_.Math.Experimental
{
	using _0 =  _VL_Bezier_Cubic_.Math.Advanced ;
	
	[System.Serializable]
	[VL.Core.ElementAttribute(
		TracingId = 12639u,
		PersistentId = "NdbTRORnIJoQMHHvoP950r",
		IsImmutable = true
	)]
	public class BezierSpline_R< T>: VL.Core.VLObject
	{
		[VL.Core.ElementAttribute(TracingId = 12641u, PersistentId = "ECc0bjxnCdIOoEyaDq97Qh")]
		public VL.Lib.Collections.Spread<_0.BezierKnot_R< T> > @Knots;

		public BezierSpline_R(
			VL.Core.NodeContext context, 
			uint identity, 
			VL.Lib.Collections.Spread<_0.BezierKnot_R< T> >  @Knots
		) 
			: base(context.WithIsImmutable(true), identity)
		{
			this.@Knots = @Knots;
		}
		
		public BezierSpline_R< T> __With__(
			VL.Lib.Collections.Spread<_0.BezierKnot_R< T> >  @Knots
		) 
		{
			if (Context.IsImmutable)
			{
				return (object) @Knots == (object) this.@Knots
					? this
					: new _VL_Bezier_Cubic_.Math.Experimental.BezierSpline_R< T>(Context, Identity, @Knots);
			}
			else
			{
				this.@Knots = @Knots;
				return this;
			}
		}

		[VL.Core.CompilerServices.CreateNewAttribute]
		public static BezierSpline_R< T> Create< TWitness
			>(
				VL.Core.NodeContext Node_Context
			) where TWitness: 
			 struct
			, IAdaptiveCreateDefault< VL.Lib.Collections.Spread<_0.BezierKnot_R< T> > >
			
		{System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			
			// Sets the immutable flag on the context before construction; the base constructor
			// sets it again.
			Node_Context = Node_Context.WithIsImmutable(true);
			var witness = default(TWitness);
			
			// The witness supplies the default knot spread for this element type.
			witness.CreateDefault(out VL.Lib.Collections.Spread<_0.BezierKnot_R< T> > item_1);
			return new BezierSpline_R< T>(Node_Context, NewIdentity(), item_1);
		}


		/// <summary>
		/// Returns the spline itself so callers can chain on it while taking the knots through the
		/// out parameter.
		/// </summary>
		public BezierSpline_R< T> Split(
			out VL.Lib.Collections.Spread<_0.BezierKnot_R< T> > Result_Out
		) 
		{
			var _result = Knots;
			Result_Out = _result;
			return this;
		}

		public BezierSpline_R< T> Join(
			VL.Lib.Collections.Spread<_0.BezierKnot_R< T> >  @Knots_In
		) 
		{
			return __With__(Knots_In);
		}

		[VL.Core.CompilerServices.CreateDefaultAttribute]
		public static BezierSpline_R< T> CreateDefault< TWitness
			>() where TWitness: 
			 struct
			, IAdaptiveCreateDefault< VL.Lib.Collections.Spread<_0.BezierKnot_R< T> > >
			
		{
			// The cache is a static field per closed type T, so the first TWitness used fixes the
			// instance for every later call with the same T. The lazy assignment is not locked.
			return __DEFAULT__ ?? (__DEFAULT__ = ec< TWitness>());
		}

		
		
		/// <summary>
		/// Builds the uncached default under NodeContext.Default with a new identity.
		/// </summary>
		internal static BezierSpline_R< T> ec< TWitness
			>() where TWitness: 
			 struct
			, IAdaptiveCreateDefault< VL.Lib.Collections.Spread<_0.BezierKnot_R< T> > >
			
		{
			
			var witness = default(TWitness);
			
			witness.CreateDefault(out VL.Lib.Collections.Spread<_0.BezierKnot_R< T> > item_1);
			return new BezierSpline_R< T>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), item_1);
		}

			private static BezierSpline_R< T> __DEFAULT__;
	}
}
