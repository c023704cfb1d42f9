/*
 * Samples a cubic Bezier spline into a flat spread of points whose total is Count_In, shared out
 * across the spline's segments. BezierSplineSpread reads the knots out of the spline and turns
 * them into segments. It gives each segment a share of the sample count and samples each one
 * through BezierSegmentSpread. It then drops the repeated end point of every segment but the last
 * and flattens what is left. Between evaluations it keeps If_1_1 state, fetched at the start of
 * the positive branch and handed back at its end: the outer spread built last time and a lifetime
 * manager of per-segment ForEach_1_2 items.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using VL.Lib.Collections;
using VL.Lib.Mathematics;
using _CoreLibBasics_;
using _CoreLibBasics_.Math;
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Primitive.Advanced;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using _VL_Paths_.Math.Path;
using _VL_Bezier_Cubic_.Math.Advanced;
using _VL_Bezier_Cubic_.Math.BezierSegment;
using _VL_Bezier_Cubic_.Math.Experimental;
using _VL_Collections_.Collections;

namespace _VL_Bezier_Cubic_.Math.BezierSpline.Experimental
{
	using _0 = _VL_Bezier_Cubic_.Math.BezierSegment;
	
	[System.Serializable]
	[VL.Core.ElementAttribute(TracingId = 12635u)]
	public static class _Operations_
	{
	    /// <summary>
	    /// The sample path runs only when both the segment count and Count_In are positive.
	    /// Otherwise it returns a default spread and reports 0 segments, even when segments exist
	    /// but Count_In is zero or negative. Segment_Count_Out is the count reported by
	    /// BezierSegmentsFromBezierKnots.
	    /// </summary>
	    public static Spread<T> BezierSplineSpread< TWitness, T
		>(
		    _VL_Bezier_Cubic_.Math.Experimental.BezierSpline_R <  T >  Input_In
		    , int Count_In
		    
		    , out int Segment_Count_Out
		    
		) where TWitness: 
			 struct
			, IAdaptiveCreateDefault< Spread<T> >
			, IAdaptiveCreateDefault< Spread<Spread<T>> >
			, IAdaptiveLerp< T >
			, IAdaptiveCreateDefault< Spread<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R <  T > > >
			, IAdaptiveCreateDefault< _VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R <  T > >
            , IAdaptiveCreateDefault< T >
		{
		    Spread<T> Output_Out;
		    {
		        var witness = default(TWitness);
		        
		        var spline = Input_In.Split(out Spread<BezierKnot_R<T>> knots);
		        // count drives the split of samples below, while segments.Count only sets which
		        // loop index counts as the last segment.
		        var segments = _0._Operations_.BezierSegmentsFromBezierKnots<TWitness, T>(knots, out var count);
		        var condition_1 = count > 0 && Count_In > 0;
		        
		        Spread<T> yNode;
                // Created up front, but only used as the output of the else branch.
                witness.CreateDefault(out yNode);
                var IfElse_1 = VL.Lib.Primitive.IfRegion.ImmutableManager<If_1_1<T>>.Default;
                if(condition_1)
                {
                    If_1_1<T> state;
                    // Reuses the state kept from the previous evaluation. On the first run a new
                    // state starts with an empty splicer spread and a fresh lifetime manager.
                    if (!IfElse_1.GetState(out state))
                    {
                        state = new If_1_1<T>(
                            VL.Core.NodeContext.Default,
                            VL.Core.VLObject.NewIdentity(),
                            _VL_Collections_.Collections.Spread._Operations_.CreateDefault<Spread<T>>(),
                            VL.Lib.Runtime.ImmutableLifetimeManager<ForEach_1_2>.Default);
                    }
                    var LastIndex_4 = segments.Count - 1;
                    
                    var OffsetCount_0 = count - 1;
                    
                    // Adding count-1 before dividing makes room for the count-1 shared points that
                    // are dropped later. Example: Count_In 10 and count 3 give 12/3 = 4 remainder
                    // 0, so the counts are 4,4,4, and after trimming 3+3+4 = 10 points. Count_In 5
                    // and count 3 give 7/3 = 2 remainder 1, so the counts are 2,2,3 and 1+1+3 = 5.
                    var Add_5 = Count_In + OffsetCount_0;
                    var Div_6 = System.Math.DivRem(Add_5, count, out var Remainder_7);
                    var itemss_8 = VL.Lib.Collections.Spread.SpreadGenerators.Repeat<int>(Div_6, OffsetCount_0);
                    Spread<Spread<T>> segmentSamples;
                    var LastCount_9 = Div_6 + Remainder_7;
                    // The last segment gets the quotient plus the remainder, and since it keeps
                    // all its samples the trimmed totals add back up to Count_In, as long as each
                    // segment returns as many samples as asked.
                    var itemss_10 = VL.Lib.Collections.SpreadNodes.Add<int>(itemss_8, LastCount_9);
                    
                    var ForEach_1slot = state.__slot_ERyi1FH556SPwzpLs2e1C0;
                    // Each loop step takes the ForEach_1_2 kept from the last run, or adds a new
                    // one, so the manager holds one item per processed segment.
                    var ForEach_1iterator = ForEach_1slot.GetIterator();
                    var ItemsEnumerator = VL.Core.CompilerServices.CollectionExtensions
                        .AsSpan<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>(segments).GetEnumerator();
                    var ItemsCountsEnumerator = VL.Core.CompilerServices.CollectionExtensions
                        .AsSpan<int>(itemss_10).GetEnumerator();
                    // The outer spread is built with the previous run's result as splicer.
                    var spreadBuilder_IfElse_1 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<Spread<T>>
                    (
                        state.__splicer__12732, 16
                    );
                    try {
                        var i = 0;
                        // Stops at whichever enumerator runs out first, so a segment without a
                        // matching count gets no samples.
                        while (ItemsEnumerator.MoveNext() && ItemsCountsEnumerator.MoveNext()) {
                            var Item = ItemsEnumerator.Current;
                            var ItemSampleCount_Out = ItemsCountsEnumerator.Current;
                            
                            if (!ForEach_1iterator.MoveNext(out var ForEach_1))
                            {
                                ForEach_1 = new ForEach_1_2(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity());
                                ForEach_1iterator.Add(ForEach_1); 
                            }
                            // Every segment but the last drops its final sample, because that
                            // point is the start of the next segment and would otherwise appear
                            // twice.
                            var condition_3 = i < LastIndex_4;
                            var Sample_Count_5 = _0._Operations_.BezierSegmentSpread<TWitness, T>
                            (
                              Item
                              , ItemSampleCount_Out
                            );
                            var All_7 = 1;
                            
                            var result_11 = condition_3
                                ? VL.Lib.Collections.SpreadNodes.SkipLast<T>(Sample_Count_5, All_7)
                                : Sample_Count_5;
                            
                            spreadBuilder_IfElse_1.Add(result_11);
                            ForEach_1iterator.Update(ForEach_1);
                            
                            i++;
                        }
                    } finally {
                        // Committing in finally closes the iterator and the builder even if
                        // sampling throws.
                        ForEach_1slot = ForEach_1iterator.Commit();
                        segmentSamples = spreadBuilder_IfElse_1.Commit();
                    }
                    
                    // Joins the per-segment spreads in segment order into one spread of points.
                    Output_Out = _VL_Collections_.Collections.Spread._Operations_
                                      .Flatten<Spread<Spread<T>>, T>(segmentSamples);
                    
                    // Hands the updated state back to the if region's manager.
                    IfElse_1 = IfElse_1.Update(state);
                    Segment_Count_Out = count;
                }
                else{
                    Output_Out = yNode;
                    Segment_Count_Out = 0;
                }
		        
            }
		    return Output_Out;
		}
		
		/// <summary>
		/// Immutable state of the if region. It holds the outer spread from the last run, which
		/// seeds the next builder, and the lifetime manager of per-segment loop items, which is
		/// released on Dispose.
		/// </summary>
		[System.Serializable]
		[VL.Core.ElementAttribute(TracingId = 12694u, IsImmutable = true)]
		public class If_1_1< T>: VL.Core.VLObject, System.IDisposable
		{
			public If_1_1(
				VL.Core.NodeContext context, 
				uint identity, 
				VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<T>>  @__splicer__12732, 
				VL.Lib.Runtime.ImmutableLifetimeManager<_Operations_.ForEach_1_2>  @__slot_ERyi1FH556SPwzpLs2e1C0
			) 
				: base(context.WithIsImmutable(true), identity)
			{
				this.@__splicer__12732 = @__splicer__12732;
				this.@__slot_ERyi1FH556SPwzpLs2e1C0 = @__slot_ERyi1FH556SPwzpLs2e1C0;
			}
			
			public If_1_1< T> __With__(
				VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<T>>  @__splicer__12732, 
				VL.Lib.Runtime.ImmutableLifetimeManager<_Operations_.ForEach_1_2>  @__slot_ERyi1FH556SPwzpLs2e1C0
			) 
			{
				// In an immutable context, unchanged references return the same instance and any
				// change returns a copy with the same context and identity. In a mutable context
				// the fields are overwritten in place.
				if (Context.IsImmutable)
				{
					return (object) @__splicer__12732 == (object) this.@__splicer__12732 && (object) @__slot_ERyi1FH556SPwzpLs2e1C0 == (object) this.@__slot_ERyi1FH556SPwzpLs2e1C0
						? this
						: new _VL_Bezier_Cubic_.Math.BezierSpline.Experimental._Operations_.If_1_1< T>(Context, Identity, @__splicer__12732, @__slot_ERyi1FH556SPwzpLs2e1C0);
				}
				else
				{
					this.@__splicer__12732 = @__splicer__12732;
					this.@__slot_ERyi1FH556SPwzpLs2e1C0 = @__slot_ERyi1FH556SPwzpLs2e1C0;
					return this;
				}
			}


			void System.IDisposable.Dispose()
			{
				VL.Core.CompilationHelper.SafeDispose(__slot_ERyi1FH556SPwzpLs2e1C0);
			}

			[VL.Core.ElementAttribute(TracingId = 12732u, PersistentId = "Muoyiu7E0p8LI6QIAKgLU1", IsAutoGenerated = true)]
			public VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<T>> @__splicer__12732;
			
			[VL.Core.ElementAttribute(TracingId = 12723u, PersistentId = "ERyi1FH556SPwzpLs2e1C0", IsManaged = true, IsAutoGenerated = true)]
			public VL.Lib.Runtime.ImmutableLifetimeManager<_VL_Bezier_Cubic_.Math.BezierSpline.Experimental._Operations_.ForEach_1_2>  @__slot_ERyi1FH556SPwzpLs2e1C0;
				
			/// <summary>
			/// These strings carry the patch notes saying that consecutive segments share end
			/// points, which is why each segment but the last loses its final sample.
			/// </summary>
			[VL.Core.ElementAttribute(TracingId = 12794u, PersistentId = "SZdttWo0QZdM58OS6KhTfB")]
			public static string @__slot_SZdttWo0QZdM58OS6KhTfB = @"Each Segment has Start and End point.";
			
			[VL.Core.ElementAttribute(TracingId = 12801u, PersistentId = "Lvsfuh16YfDP1WONjF58bI")]
			public static string @__slot_Lvsfuh16YfDP1WONjF58bI = @"If several Segments are sampled after each other, then";
			
			[VL.Core.ElementAttribute(TracingId = 12804u, PersistentId = "QSg6bsggAIfQUhFgJOZbeW")]
			public static string @__slot_QSg6bsggAIfQUhFgJOZbeW = @"there are overlapping points. Lets sample each Segment at +1 point";
			
			[VL.Core.ElementAttribute(TracingId = 12812u, PersistentId = "G2X4YDXoNZ0PDwe9HVbeq8")]
			public static string @__slot_G2X4YDXoNZ0PDwe9HVbeq8 = @"and then remove the last point. Except for the last Segment.";
			
			[VL.Core.ElementAttribute(TracingId = 12825u, PersistentId = "FO2mVTKk1AMOF6Nx3epBve")]
			public static int @__slot_FO2mVTKk1AMOF6Nx3epBve = 1;
			
			[VL.Core.ElementAttribute(TracingId = 12844u, PersistentId = "D7p9SwOuph0QP0DmjJaqQr")]
			public static int @__slot_D7p9SwOuph0QP0DmjJaqQr = 1;

		}
		/// <summary>
		/// Per-segment loop item with no instance fields; __With__ always returns the same
		/// instance.
		/// </summary>
		[System.Serializable]
		[VL.Core.ElementAttribute(TracingId = 12723u, IsImmutable = true)]
		public class ForEach_1_2: VL.Core.VLObject
		{
			public ForEach_1_2(VL.Core.NodeContext context, uint identity) : base(context.WithIsImmutable(true), identity)
			{
			}
			
			public ForEach_1_2 __With__() 
			{
				return this;
			}

			[VL.Core.ElementAttribute(TracingId = 12768u, PersistentId = "MnzmGUMgYhuPjC84NeyuWn")]
			public static int @__slot_MnzmGUMgYhuPjC84NeyuWn = 1;

		}
	}
}
