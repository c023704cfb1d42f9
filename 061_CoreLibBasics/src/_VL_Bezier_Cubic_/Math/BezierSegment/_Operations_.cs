/*
 * Generic operations on cubic Bezier segments, each held as four points of type T. All arithmetic
 * goes through a struct witness TWitness, whose interface methods (Lerp, OperatorPlus,
 * OperatorMinus, Length, CreateDefault) supply the math for T. Most operations take segments apart
 * with Split, combine the points, and build the result by calling Join on a fresh segment from
 * CreateDefault. Sample evaluates one point by repeated Lerp. BezierSegmentSpread,
 * BezierSegmentLength and NearestPointOnBezierSegment are built on Sample, and BezierSegmentLength
 * also uses BezierSegmentSpread. Append, Prepend and Connect mirror a handle about an end point,
 * so the new segment continues the direction of an existing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lib.Animations;
using VL.Lib.Basics.Imaging;
using VL.Lib.Basics.Resources;
using VL.Lib.Basics.Video;
using VL.Lib.Collections;
using VL.Lib.Control;
using VL.Lib.IO;
using VL.Lib.IO.Notifications;
using VL.Lib.Reactive;
using VL.Lib.Science.Signals;
using VL.Lib.Texts;
using System.Reactive.Linq;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Core.Diagnostics;
using VL.Core.Commands;
using VL.Core.Serialization;
using VL.Core.Operations;
using VL.Core.Reflection;
using VL.Lib.Basics.Imaging.Operations;
using VL.Lib.Basics.Video.Operations;
using VL.Core.Utils;
using _CoreLibBasics_;
using _CoreLibBasics_.Math;
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Primitive;
using _CoreLibBasics_.Primitive.Advanced;
using _CoreLibBasics_.Utility;
using _CoreLibBasics_.Math.Advanced;
using _VL_Bezier_Cubic_.Math.Advanced;
using _VL_Collections_.Collections;

#pragma warning disable 0168, 0219
#pragma warning disable
namespace _VL_Bezier_Cubic_.Math.BezierSegment;

/// <summary>
/// Static holder for the segment operations, plus two nested state classes that the loop and branch
/// regions in BezierSegmentLength and BezierSegmentsFromBezierKnots keep between calls.
/// </summary>
[System.SerializableAttribute()]
[VL.Core.ElementAttribute(TracingId = 12635)]
public static class _Operations_{
    /// <summary>
    /// Per-iteration state object for the loop in BezierSegmentLength; ImmutableLifetimeManager
    /// keeps one instance per loop pass across calls. It carries no instance data of its own.
    /// </summary>
    [System.SerializableAttribute()]
    /// <summary>
    /// Graph-backing for Process Node (Repeat)
    /// </summary>
    [VL.Core.ElementAttribute(TracingId = 14157, IsImmutable = true)]
    public class Repeat_8_1 : VL.Core.VLObject
    {
        /// <summary>
        /// The context is always switched to immutable before reaching the base class, so
        /// Context.IsImmutable is true for every instance built here.
        /// </summary>
        public Repeat_8_1(VL.Core.NodeContext context, UInt32 identity)
            :base(context.WithIsImmutable(true), identity)
        {

        }

        /// <summary>
        /// Both branches return the same instance: with no instance fields, there is nothing to
        /// copy or update.
        /// </summary>
        public Repeat_8_1 __With__()
        {
            if (Context.IsImmutable) return this; else return this;
        }

        
        
        /// <summary>
        /// Static, so one value is shared by all instances; the ElementAttribute ties it to its
        /// PersistentId.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 14164, PersistentId = "Jme99DIsa7RNJ71zCAIgjQ")]
        public static int __slot_Jme99DIsa7RNJ71zCAIgjQ = 1;
        
    }
    
    
    public static BezierSegment_R<T> Append<TWitness, T>(
        BezierSegment_R<T> Input_In, 
        T Control_3_In, 
        T Control_4_In)
    
	    where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T>,_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>
    {
        // TWitness is a struct, so default(TWitness) is a usable instance; every math call below
        // dispatches through the interfaces in the where clause.
        var witness = default(TWitness);
        
        // Split yields the four points in curve order, p0 to p3; Sample shows this order, since it
        // evaluates p0 at t = 0. Only the last two (Joint_Position_In = p2, End_Position_In = p3)
        // are used here.
        var __assign_Segment_13553 = Input_In.Split(out var Control_1_In, out var Control_2_In, out var Joint_Position_In, out var End_Position_In);
        
        
        // Join is called on this default segment to produce the result, so CreateDefault must
        // return a segment before any Join.
        BezierSegment_R<T> Result_Out;
        {
            { 
                /* AssignValueToOutputPin */
                witness.CreateDefault(out Result_Out); 
            }
        }
        
        
        bool __caseValueSwitch_13581_if_statement = true;
        T NewControl_1_In;
        
        if (__caseValueSwitch_13581_if_statement)
        {
            // Direction from p2 to p3, i.e. the outgoing handle at the input's end point.
            var __singleResult_13583 = witness.OperatorMinus(End_Position_In,Joint_Position_In);
            
            NewControl_1_In = __singleResult_13583;
        }
        else
        {
            NewControl_1_In =End_Position_In;
        }
        
        
        bool __caseValueSwitch_13600_if_statement = true;
        T OtherSidePosiVec_R_3;
        
        if (__caseValueSwitch_13600_if_statement)
        {
            // Mirrors p2 about p3: p3 + (p3 - p2). Example: p2 = (1,0), p3 = (2,0) gives
            // difference (1,0) and mirrored point (3,0).
            var __singleResult_13602 = witness.OperatorPlus(End_Position_In,NewControl_1_In);
            
            OtherSidePosiVec_R_3 = __singleResult_13602;
        }
        else
        {
            OtherSidePosiVec_R_3 =End_Position_In;
        }
        
        
        bool __caseValueSwitch_13622_if_statement = true;
        BezierSegment_R<T> Output_BezierSeg_3_R;
        
        if (__caseValueSwitch_13622_if_statement)
        {
            // New segment is (p3, mirrored p2, Control_3_In, Control_4_In). It starts where the
            // input ends and leaves in the same direction, so the two join smoothly. With the
            // example above it begins (2,0),(3,0).
            var __singleResult_13637 = Result_Out.Join(End_Position_In,OtherSidePosiVec_R_3,Control_3_In,Control_4_In);
            
            Output_BezierSeg_3_R = __singleResult_13637;
        }
        else
        {
            Output_BezierSeg_3_R =Result_Out;
        }
        
        
        return Output_BezierSeg_3_R;
    }
    
    /// <summary>
    /// Sample T-Value From the Bezier-Segment: T = 0 - 1
    ///<para>Category: Functions</para>
    /// </summary>
    public static T Sample<TWitness, T>(BezierSegment_R<T> Input_In, Single Scalar_In)
    
	    where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveLerp<T>
    {
        // Evaluates the cubic by de Casteljau's construction: three Lerps on the control polygon,
        // two on their results, and one final Lerp, all at the same Scalar_In.
        var witness = default(TWitness);
        
        // The four points p0..p3 from Split form the control polygon.
        var __assign_NestedResult_In_13562 = Input_In.Split(out var Control_1_In, out var Control_2_In, out var Joint_Position_In, out var End_Position_In);
        
        
        bool __caseValueSwitch_13594_if_statement = true;
        T OtherNewOtherside_X;
        
        if (__caseValueSwitch_13594_if_statement)
        {
            // First level: point on edge p0-p1.
            var __singleResult_13591 = witness.Lerp(Control_1_In,Control_2_In,Scalar_In);
            
            OtherNewOtherside_X = __singleResult_13591;
        }
        else
        {
            OtherNewOtherside_X =Control_1_In;
        }
        
        
        bool __caseValueSwitch_13612_if_statement = true;
        T NewOtherSide_Position_Y;
        
        if (__caseValueSwitch_13612_if_statement)
        {
            // First level: point on edge p1-p2. Sample takes this before the p2-p3 edge, but the
            // six Lerps depend only on their inputs, so the order does not change the result.
            var __singleResult_13615 = witness.Lerp(Control_2_In,Joint_Position_In,Scalar_In);
            
            NewOtherSide_Position_Y = __singleResult_13615;
        }
        else
        {
            NewOtherSide_Position_Y =Control_2_In;
        }
        
        
        bool __caseValueSwitch_13597_if_statement = true;
        T Parameter_Y;
        
        if (__caseValueSwitch_13597_if_statement)
        {
            // Second level: between the p0-p1 and p1-p2 points.
            var __singleResult_13588 = witness.Lerp(OtherNewOtherside_X,NewOtherSide_Position_Y,Scalar_In);
            
            Parameter_Y = __singleResult_13588;
        }
        else
        {
            Parameter_Y =OtherNewOtherside_X;
        }
        
        
        bool __caseValueSwitch_13632_if_statement = true;
        T OtherNewControl_2_Position;
        
        if (__caseValueSwitch_13632_if_statement)
        {
            // First level: point on edge p2-p3.
            var __singleResult_13635 = witness.Lerp(Joint_Position_In,End_Position_In,Scalar_In);
            
            OtherNewControl_2_Position = __singleResult_13635;
        }
        else
        {
            OtherNewControl_2_Position =Joint_Position_In;
        }
        
        
        bool __caseValueSwitch_13630_if_statement = true;
        T NewParameter_Y;
        
        if (__caseValueSwitch_13630_if_statement)
        {
            // Second level: between the p1-p2 and p2-p3 points.
            var __singleResult_13633 = witness.Lerp(NewOtherSide_Position_Y,OtherNewControl_2_Position,Scalar_In);
            
            NewParameter_Y = __singleResult_13633;
        }
        else
        {
            NewParameter_Y =NewOtherSide_Position_Y;
        }
        
        
        bool __caseValueSwitch_13627_if_statement = true;
        T Output;
        
        if (__caseValueSwitch_13627_if_statement)
        {
            // Final level: the curve point. With a linear Lerp on scalars p0..p3 = 0, 0, 3, 3 at t
            // = 0.5: first level 0, 1.5, 3; second 0.75, 2.25; result 1.5.
            var __singleResult_13630 = witness.Lerp(Parameter_Y,NewParameter_Y,Scalar_In);
            
            Output = __singleResult_13630;
        }
        else
        {
            Output =Parameter_Y;
        }
        
        
        return Output;
    }
    
    /// <summary>
    /// Adds One more Segment At The Start of the Bezier-Segment
    ///<para>Category: Collections</para>
    /// </summary>
    public static BezierSegment_R<T> Prepend<TWitness, T>(T Control_1_In, T Control_2_In, BezierSegment_R<T> Input_In)
		where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T>
    {
        // Builds a segment that ends at the input's start point and arrives there in the direction
        // the input leaves it.
        var witness = default(TWitness);
        
        
        // The locals Control_1/Control_2 are the input's p0 and p1. They differ from the
        // parameters Control_1_In/Control_2_In, which become the new segment's first two points.
        var __assign_Segment_13653 = Input_In.Split(out var Control_1, out var Control_2, out var Joint_Position, out var End_Position);
        
        
        bool __caseValueSwitch_13686_if_statement = true;
        T NewFirst;
        
        if (__caseValueSwitch_13686_if_statement)
        {
            // Vector from p1 back to p0.
            var __singleResult_13688 = witness.OperatorMinus(Control_1,Control_2);
            
            NewFirst = __singleResult_13688;
        }
        else
        {
            NewFirst =Control_1;
        }
        
        
        bool __caseValueSwitch_13692_if_statement = true;
        T NewControl_1;
        
        if (__caseValueSwitch_13692_if_statement)
        {
            // Mirrors p1 about p0: p0 + (p0 - p1). Example: p0 = (0,0), p1 = (1,0) gives (-1,0).
            var __singleResult_13694 = witness.OperatorPlus(Control_1,NewFirst);
            
            NewControl_1 = __singleResult_13694;
        }
        else
        {
            NewControl_1 =Control_1;
        }
        
        
        BezierSegment_R<T> Result_Out;
        {
            { 
                /* AssignValueToOutputPin */
                witness.CreateDefault(out Result_Out); 
            }
        }
        
        
        bool __caseValueSwitch_13696_if_statement = true;
        BezierSegment_R<T> Output;
        
        if (__caseValueSwitch_13696_if_statement)
        {
            // Result is (Control_1_In, Control_2_In, mirrored p1, p0). Its third point, its end
            // point and the input's p1 lie on one line through p0, which keeps the tangent
            // continuous at the seam.
            var __singleResult_13698 = Result_Out.Join(Control_1_In,Control_2_In,NewControl_1,Control_1);
            
            Output = __singleResult_13698;
        }
        else
        {
            Output =Result_Out;
        }
        
        
        return Output;
    }
    
    /// <summary>
    /// Splits the Bezier-Segment into two Pieces at a T-Value
    ///<para>Category: Spread</para>
    /// </summary>
    public static Spread<BezierSegment_R<T>> Slice<TWitness, T>(BezierSegment_R<T> Input_In, Single Scalar_In)
    
		where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveLerp<T>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>
    {
        // Cuts the curve at Scalar_In using the same de Casteljau levels as Sample. The
        // intermediate points become the handles of the two halves.
        var witness = default(TWitness);
        
        BezierSegment_R<T> Result_Out;
        {
            { 
                /* AssignValueToOutputPin */
                witness.CreateDefault(out Result_Out); 
            }
        }
        
        
        // p0..p3 of the input; p0 and p3 stay as the outer ends of the left and right pieces.
        var __assign_Segment_13771 = Input_In.Split(out var Control_1_In, out var Control_2_In, out var Joint_Position_In, out var End_Position_In);
        
        
        bool __caseValueSwitch_13811_if_statement = true;
        T NewControl_1;
        
        if (__caseValueSwitch_13811_if_statement)
        {
            // Level 1 on p0-p1; becomes the left piece's second point.
            var __singleResult_13813 = witness.Lerp(Control_1_In,Control_2_In,Scalar_In);
            
            NewControl_1 = __singleResult_13813;
        }
        else
        {
            NewControl_1 =Control_1_In;
        }
        
        
        bool __caseValueSwitch_13826_if_statement = true;
        T NewControl_2;
        
        if (__caseValueSwitch_13826_if_statement)
        {
            // Level 1 on p1-p2; shared by both level 2 points and not kept in either piece.
            var __singleResult_13828 = witness.Lerp(Control_2_In,Joint_Position_In,Scalar_In);
            
            NewControl_2 = __singleResult_13828;
        }
        else
        {
            NewControl_2 =Control_2_In;
        }
        
        
        bool __caseValueSwitch_13833_if_statement = true;
        T Parameter_1;
        
        if (__caseValueSwitch_13833_if_statement)
        {
            // Level 2 between the two points above; becomes the left piece's third point.
            var __singleResult_13835 = witness.Lerp(NewControl_1,NewControl_2,Scalar_In);
            
            Parameter_1 = __singleResult_13835;
        }
        else
        {
            Parameter_1 =NewControl_1;
        }
        
        
        bool __caseValueSwitch_13836_if_statement = true;
        T CurrentControl_3;
        
        if (__caseValueSwitch_13836_if_statement)
        {
            // Level 1 on p2-p3; becomes the right piece's third point.
            var __singleResult_13838 = witness.Lerp(Joint_Position_In,End_Position_In,Scalar_In);
            
            CurrentControl_3 = __singleResult_13838;
        }
        else
        {
            CurrentControl_3 =Joint_Position_In;
        }
        
        
        bool __caseValueSwitch_13842_if_statement = true;
        T Parameter_2;
        
        if (__caseValueSwitch_13842_if_statement)
        {
            // Level 2 on the right; becomes the right piece's second point.
            var __singleResult_13844 = witness.Lerp(NewControl_2,CurrentControl_3,Scalar_In);
            
            Parameter_2 = __singleResult_13844;
        }
        else
        {
            Parameter_2 =NewControl_2;
        }
        
        
        bool __caseValueSwitch_13848_if_statement = true;
        T Split_Position;
        
        if (__caseValueSwitch_13848_if_statement)
        {
            // The curve point at Scalar_In, equal to what Sample returns there. Both pieces share
            // it as their meeting point.
            var __singleResult_13850 = witness.Lerp(Parameter_1,Parameter_2,Scalar_In);
            
            Split_Position = __singleResult_13850;
        }
        else
        {
            Split_Position =Parameter_1;
        }
        
        
        bool __caseValueSwitch_13755_if_statement = true;
        BezierSegment_R<T> Output_BezierSeg_R;
        
        if (__caseValueSwitch_13755_if_statement)
        {
            // Left piece (p0, level1 p0-p1, left level2, split point). Example scalars 0, 0, 3, 3
            // at t = 0.5: (0, 0, 0.75, 1.5).
            var __singleResult_13760 = Result_Out.Join(Control_1_In,NewControl_1,Parameter_1,Split_Position);
            
            Output_BezierSeg_R = __singleResult_13760;
        }
        else
        {
            Output_BezierSeg_R =Result_Out;
        }
        
        
        BezierSegment_R<T> ControlPoint_1;
        { 
            /* AssignValueToOutputPin */
            witness.CreateDefault(out ControlPoint_1); 
        }
        
        
        bool __caseValueSwitch_13776_if_statement = true;
        BezierSegment_R<T> ControlPointRight_1;
        
        if (__caseValueSwitch_13776_if_statement)
        {
            // Right piece (split point, right level2, level1 p2-p3, p3). Same example: (1.5, 2.25,
            // 3, 3).
            var __singleResult_13778 = ControlPoint_1.Join(Split_Position,Parameter_2,CurrentControl_3,End_Position_In);
            
            ControlPointRight_1 = __singleResult_13778;
        }
        else
        {
            ControlPointRight_1 =ControlPoint_1;
        }
        
        
        // Capacity 2 matches the two pieces; the left piece is added first, then the right one.
        var pooledObjectListBuilder_13643 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<BezierSegment_R<T>>(_VL_Collections_.Collections.Spread._Operations_.CreateDefault<BezierSegment_R<T>>(), 2);
        
        pooledObjectListBuilder_13643.Add(Output_BezierSeg_R);
        
        pooledObjectListBuilder_13643.Add(ControlPointRight_1);
        
        Spread<BezierSegment_R<T>> newSpread_13640 = pooledObjectListBuilder_13643.Commit();
        
        Spread<BezierSegment_R<T>> ControlPoint_Structur_Spread = _VL_Collections_.Collections.Spread._Operations_.Cons<BezierSegment_R<T>>(newSpread_13640);
        
        
        return ControlPoint_Structur_Spread;
    }
    
    /// <summary>
    /// Connects two-BezierSegments with the Afterposition of Input two in Relation to it's first control point
    ///<para>Category: Collections</para>
    /// </summary>
    public static BezierSegment_R<T> Connect<TWitness, T>(BezierSegment_R<T> Input_In, BezierSegment_R<T> Input_2_In)
		where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<BezierSegment_R<T>>
    {
        // Builds a bridging segment from the end of Input_In to the start of Input_2_In that keeps
        // the direction of both curves at each end.
        var witness = default(TWitness);
        
        
        // Input_2_In's p0..p3 under the names given here; only its p0 (Start_Position_2_In) and p1
        // (Join_2_In) are used.
        var __assign_Segment_13902 = Input_2_In.Split(out var Start_Position_2_In, out var Join_2_In, out var End_Position_2_In, out var End_Position_Afeter_2_In);
        
        
        bool __caseValueSwitch_13925_if_statement = true;
        T Control_1_NEW_2;
        
        if (__caseValueSwitch_13925_if_statement)
        {
            // Vector from Input_2_In's p1 back to its p0.
            var __singleResult_13927 = witness.OperatorMinus(Start_Position_2_In,Join_2_In);
            
            Control_1_NEW_2 = __singleResult_13927;
        }
        else
        {
            Control_1_NEW_2 =Start_Position_2_In;
        }
        
        
        bool __caseValueSwitch_13956_if_statement = true;
        T OtherSidePosiVec_R_2;
        
        if (__caseValueSwitch_13956_if_statement)
        {
            // Mirrors Input_2_In's p1 about its p0; this becomes the bridge's third point, so the
            // bridge arrives at p0 in the direction Input_2_In leaves it.
            var __singleResult_13961 = witness.OperatorPlus(Start_Position_2_In,Control_1_NEW_2);
            
            OtherSidePosiVec_R_2 = __singleResult_13961;
        }
        else
        {
            OtherSidePosiVec_R_2 =Start_Position_2_In;
        }
        
        
        BezierSegment_R<T> Result_Out;
        {
            { 
                /* AssignValueToOutputPin */
                witness.CreateDefault(out Result_Out); 
            }
        }
        
        
        // Input_In's p0..p3; only p2 (Joint_Connected_In) and p3 (Posi_Des_Zweiten_Endpunckt_In)
        // are used.
        var __assign_NestedResult_In_13897 = Input_In.Split(out var Control_1_2_In, out var Control_2_2_In, out var Joint_Connected_In, out var Posi_Des_Zweiten_Endpunckt_In);
        
        
        bool __caseValueSwitch_13939_if_statement = true;
        T Other_Side_Offset;
        
        if (__caseValueSwitch_13939_if_statement)
        {
            // Outgoing direction at Input_In's end: p3 - p2.
            var __singleResult_13941 = witness.OperatorMinus(Posi_Des_Zweiten_Endpunckt_In,Joint_Connected_In);
            
            Other_Side_Offset = __singleResult_13941;
        }
        else
        {
            Other_Side_Offset =Posi_Des_Zweiten_Endpunckt_In;
        }
        
        
        bool __caseValueSwitch_13965_if_statement = true;
        T Control_2_NEW_2;
        
        if (__caseValueSwitch_13965_if_statement)
        {
            // Mirrors Input_In's p2 about its p3; this becomes the bridge's second point.
            var __singleResult_13967 = witness.OperatorPlus(Posi_Des_Zweiten_Endpunckt_In,Other_Side_Offset);
            
            Control_2_NEW_2 = __singleResult_13967;
        }
        else
        {
            Control_2_NEW_2 =Posi_Des_Zweiten_Endpunckt_In;
        }
        
        
        bool __caseValueSwitch_13973_if_statement = true;
        BezierSegment_R<T> Output_Segment_2;
        
        if (__caseValueSwitch_13973_if_statement)
        {
            // Bridge = (Input_In p3, mirrored p2, mirrored Input_2 p1, Input_2 p0). Example:
            // Input_In p2 = (1,0), p3 = (2,0); Input_2 p0 = (5,0), p1 = (6,0) gives
            // (2,0),(3,0),(4,0),(5,0).
            var __singleResult_13975 = Result_Out.Join(Posi_Des_Zweiten_Endpunckt_In,Control_2_NEW_2,OtherSidePosiVec_R_2,Start_Position_2_In);
            
            Output_Segment_2 = __singleResult_13975;
        }
        else
        {
            Output_Segment_2 =Result_Out;
        }
        
        
        return Output_Segment_2;
    }
    
    /// <summary>
    /// Interpolates between two Bezier-Segments
    ///<para>Category: Operators</para>
    /// </summary>
    public static BezierSegment_R<T> Lerp<TWitness, T>(BezierSegment_R<T> Input_In, BezierSegment_R<T> Input_2_In, Single Scalar_In)
        where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveLerp<T>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>
    {
        // Blends two segments point by point with the same Scalar_In; each of the four output
        // points is the Lerp of the matching points of both inputs.
        var witness = default(TWitness);
        
        
        // First segment's p0..p3.
        var __assign_NestedResult_In_14036 = Input_In.Split(out var Control_1_In, out var Control_2_In, out var Joint_Position_In, out var End_Position_In);
        
        
        // Second segment's p0..p3, matched by position with the first.
        var __assign_NestedResult_In_14043 = Input_2_In.Split(out var Control_1_2_In, out var Control_2_2_In, out var Joint_Position_2_In, out var End_Position_2_In);
        
        
        bool __caseValueSwitch_14072_if_statement = true;
        T NewControl_2_Control_3_In;
        
        if (__caseValueSwitch_14072_if_statement)
        {
            // Blend of the two p2 values; despite its name it goes into Join's third slot.
            var __singleResult_14074 = witness.Lerp(Joint_Position_In,Joint_Position_2_In,Scalar_In);
            
            NewControl_2_Control_3_In = __singleResult_14074;
        }
        else
        {
            NewControl_2_Control_3_In =Joint_Position_In;
        }
        
        
        bool __caseValueSwitch_14083_if_statement = true;
        T NewControl_4_In;
        
        if (__caseValueSwitch_14083_if_statement)
        {
            // Blend of the two p1 values, used as the second point.
            var __singleResult_14085 = witness.Lerp(Control_2_In,Control_2_2_In,Scalar_In);
            
            NewControl_4_In = __singleResult_14085;
        }
        else
        {
            NewControl_4_In =Control_2_In;
        }
        
        
        BezierSegment_R<T> Result_Out;
        {
            { 
                /* AssignValueToOutputPin */
                witness.CreateDefault(out Result_Out); 
            }
        }
        
        
        bool __caseValueSwitch_14094_if_statement = true;
        T NewStart_Position_In;
        
        if (__caseValueSwitch_14094_if_statement)
        {
            // Blend of the two p0 values, used as the start.
            var __singleResult_14096 = witness.Lerp(Control_1_In,Control_1_2_In,Scalar_In);
            
            NewStart_Position_In = __singleResult_14096;
        }
        else
        {
            NewStart_Position_In =Control_1_In;
        }
        
        
        bool __caseValueSwitch_14101_if_statement = true;
        T NewEnd_Position_In;
        
        if (__caseValueSwitch_14101_if_statement)
        {
            // Blend of the two p3 values, used as the end.
            var __singleResult_14103 = witness.Lerp(End_Position_In,End_Position_2_In,Scalar_In);
            
            NewEnd_Position_In = __singleResult_14103;
        }
        else
        {
            NewEnd_Position_In =End_Position_In;
        }
        
        
        bool __caseValueSwitch_14105_if_statement = true;
        BezierSegment_R<T> Output_BezierSeg;
        
        if (__caseValueSwitch_14105_if_statement)
        {
            // Join order p0, p1, p2, p3 keeps every blended point in the slot its sources came
            // from.
            var __singleResult_14110 = Result_Out.Join(NewStart_Position_In,NewControl_4_In,NewControl_2_Control_3_In,NewEnd_Position_In);
            
            Output_BezierSeg = __singleResult_14110;
        }
        else
        {
            Output_BezierSeg =Result_Out;
        }
        
        
        return Output_BezierSeg;
    }
    
    /// <summary>
    /// Creates a Spread with the Bezier-Points
    ///<para>Category: Spread</para>
    /// </summary>
    public static Spread<T> BezierSegmentSpread<TWitness, T>(BezierSegment_R<T> Bezier_Segment_In, System.Int32 Count_In) where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveLerp<T>
    {
        // Samples Count_In evenly spaced points from t = 0 to t = 1 inclusive by calling Sample.
        var witness = default(TWitness);
        
        
        int divisor_14136 = 1;
        
        bool condition_14135 = true;
        int denominator_14137;
        
        if (condition_14135)
        {
            // Count_In - 1 steps between Count_In samples, so the last sample lands on t = 1.
            int denominator_14146 = Count_In - divisor_14136;
            
            denominator_14137 = denominator_14146;
        }
        else
        {
            denominator_14137 = Count_In;
        }
        
        
        // A step count of zero or less becomes 1 to avoid dividing by zero. Count_In = 1 then
        // gives one sample at t = 0; Count_In of zero or below skips the loop.
        float denominator_00014136 = denominator_14137 > 0 ? denominator_14137 : 1;
        
        
        // Builder starts from no earlier spread and reserves 16 slots; it grows as samples are
        // added.
        var spreadBuilder_14150 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<T>((Spread<T>)null, 16);
        Spread<T> Output_BezierSeg_1;
        try
        {
            for (int i = 0; i < Count_In; i++)
            {
                float Value_14138 = i;
                
                bool condition_14140 = true;
                float clampParameter_000000137;
                
                if (condition_14140)
                {
                    // t = i / (Count_In - 1). Example Count_In = 5: t = 0, 0.25, 0.5, 0.75, 1.
                    float iDivCount_14157 = (float)Value_14138 / denominator_00014136;
                    
                    clampParameter_000000137 = iDivCount_14157;
                }
                else
                {
                    clampParameter_000000137 = Value_14138;
                }
                
                
                // Each point is a full de Casteljau evaluation, so the cost grows linearly with
                // Count_In.
                var __singleResult_14154 = Sample<TWitness, T>(Bezier_Segment_In,clampParameter_000000137);
                
                
                spreadBuilder_14150.Add(__singleResult_14154);
            }
        }
        finally
        {
            // Commit is in finally, so the builder is committed even if Sample throws.
            Output_BezierSeg_1 = spreadBuilder_14150.Commit();
        }
        
        
        return Output_BezierSeg_1;
    }
    
    /// <summary>
    /// Branch state for the hasSegments case in BezierSegmentsFromBezierKnots; it holds the segment
    /// spread used to seed that branch's list builder.
    /// </summary>
    [System.SerializableAttribute()]
    /// <summary>
    /// Graph-backing for Control (If)
    /// </summary>
    [VL.Core.ElementAttribute(TracingId = 14403, IsImmutable = true)]
    public class If_10_1<T> : VL.Core.VLObject
    {
        /// <summary>
        /// Segment spread the list builder in BezierSegmentsFromBezierKnots starts from.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 14426, PersistentId = "L2hD23BMtgBNusWQozeS5Z", IsAutoGenerated = true)]
        public Spread<BezierSegment_R<T>> __splicer_BezierSegment_14426;
        
        /// <summary>
        /// As with Repeat_8_1, the context is forced to immutable, so __With__ below always takes
        /// its copy branch for instances built here.
        /// </summary>
        public If_10_1(VL.Core.NodeContext context, UInt32 identity, Spread<BezierSegment_R<T>> __splicer_BezierSegment_14426)
            :base(context.WithIsImmutable(true), identity)
        {
            this.__splicer_BezierSegment_14426 = __splicer_BezierSegment_14426;
        }
        
        /// <summary>
        /// Returns an object holding the given spread without changing this one when the context is
        /// immutable.
        /// </summary>
        public If_10_1<T> __With__(Spread<BezierSegment_R<T>> __splicer_BezierSegment_14426)
        {
            if (Context.IsImmutable)
            {
                // Compares by reference: an equal but distinct spread still yields a new instance,
                // and the same reference returns this.
                return (!object.ReferenceEquals(__splicer_BezierSegment_14426,this.__splicer_BezierSegment_14426)) ? new If_10_1<T>(Context, Identity, __splicer_BezierSegment_14426) : this;
            }
            else
            {
                // Mutable path: overwrites the field in place and returns the same object.
                this.__splicer_BezierSegment_14426 = __splicer_BezierSegment_14426;
                return this;
            }
        }
        
        
        
        
        /// <summary>
        /// Static slot shared by all closed types of If_10_1&lt;T&gt; with the same T, tagged by
        /// its PersistentId.
        /// </summary>
        [VL.Core.ElementAttribute(TracingId = 14408, PersistentId = "IlFGrj81EsYPaSGPxkJOJm")]
        public static int __slot_IlFGrj81EsYPaSGPxkJOJm = 1;
        
    }
    
    /// <summary>
    /// Gain Spreads With Bezier-Points, Length, Partial-Lengths
    ///<para>Category: Spread</para>
    /// </summary>
    public static Spread<T> BezierSegmentLength<TWitness, T>(BezierSegment_R<T> Bezier_Segment_In, System.Int32 Count_In, out Spread<float> Partial_Lengths_Out, out Single Total_Length_Out)
    
		where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveLerp<T>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>, _CoreLibBasics_.Math.Adaptive.IAdaptiveLength<T>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T>
    {
        // Samples the curve, then measures the distance between each sample and the next. It
        // returns the samples, the list of step lengths and their sum.
        var witness = default(TWitness);
        
        // Count_In samples from t = 0 to t = 1, as produced by BezierSegmentSpread.
        Spread<T> Float_Spread = BezierSegmentSpread<TWitness,T>(Bezier_Segment_In,Count_In);
        
        int count_14185 = Float_Spread.Count;
        
        // Lifetime manager for the per-iteration Repeat_8_1 objects; the iterator below walks the
        // ones kept from earlier calls.
        var slicer_14184 = VL.Lib.Runtime.ImmutableLifetimeManager<Repeat_8_1>.Default;
        
        var it = slicer_14184.GetIterator();
        
        var acc_In1_In2_14194 = 0.0f;
        
        var accumulator_14187 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<float>((Spread<float>)null, 16);
        
        VL.Lib.Collections.Spread<float> Partial_Lengths;
        try
        {
            for (int i = 0; i < count_14185; i++)
            {
              // Reuses the state of this pass if one exists from an earlier call; otherwise
              // creates one and registers it with the iterator.
              if (!it.MoveNext(out var slicerState_14188))
              {
                slicerState_14188 = new Repeat_8_1(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity());
                it.Add(slicerState_14188);
              }
              
              T defaultValue_14189;
              
              witness.CreateDefault(out defaultValue_14189);
              
              // Sample i; the default value from CreateDefault is what GetSlice returns when it
              // has no element to give.
              var result_14186 = VL.Lib.Collections.SpreadNodes.GetSlice<T>(Float_Spread,defaultValue_14189,i);
              
              T defaultValue_14190;
              
              witness.CreateDefault(out defaultValue_14190);
              
              
              int Increment_14196 = 1;
              
              bool condition_14192 = true;
              int addResult_14198;
              
              if (condition_14192)
              {
                // Index of the next sample. On the last pass it equals the sample count, so that
                // value comes from GetSlice's handling of an index one past the end.
                int addResult_14203 = i + Increment_14196;
                
                addResult_14198 = addResult_14203;
              }
              else
              {
                addResult_14198 = i;
              }
              
              var result_14191 = VL.Lib.Collections.SpreadNodes.GetSlice<T>(Float_Spread,defaultValue_14190,addResult_14198);
              
              
              bool condition_14199 = true;
              T result_14200;
              
              if (condition_14199)
              {
                // Difference between sample i and sample i+1; its Length is the straight-line
                // length of this step.
                var __singleResult_14208 = witness.OperatorMinus(result_14186,result_14191);
                
                result_14200 = __singleResult_14208;
              }
              else
              {
                result_14200 = result_14186;
              }
              
              
              var singleResult_14202 = witness.Length(result_14200);
              
              
              bool condition_14210 = true;
              float accConditional_14212;
              
              if (condition_14210)
              {
                // Running total including this step, stored back into the accumulator at the end
                // of the pass.
                float addResult_14217 = singleResult_14202 + acc_In1_In2_14194;
                
                accConditional_14212 = addResult_14217;
              }
              else
              {
                accConditional_14212 = singleResult_14202;
              }
              
              
              // The list keeps each step's own length, not the running total. Example in 1D with
              // Length as absolute value: samples 0, 1, 3 give steps 1 and 2 for the first two
              // passes.
              accumulator_14187.Add(singleResult_14202);
              
              
              // Hands this pass's state back to the iterator so it is kept for the next call.
              it.Update(slicerState_14188);
              
              
              acc_In1_In2_14194 = accConditional_14212;
            }
        }
        finally
        {
            // Both commits run in finally, so the lifetime manager and the step list are finalised
            // even if a pass throws.
            slicer_14184 = it.Commit();
            
            Partial_Lengths = accumulator_14187.Commit();
        }
        
        
        bool condition_14222 = true;
        
        VL.Lib.Collections.Spread<float> if_ConcatLists_0_00014223;
        
        if (condition_14222)
        {
            { 
                int i_14224 = 0;
                float f_14225 = 0.0f;
                
                // Inserts 0 at index 0, so Partial_Lengths_Out has one more entry than there are
                // samples and begins with 0.
                VL.Lib.Collections.Spread<float> __insertSliceResult_14226 = VL.Lib.Collections.SpreadNodes.InsertSlice<float>(Partial_Lengths,i_14224,f_14225);
                
                
                if_ConcatLists_0_00014223 = __insertSliceResult_14226;
            }
        }
        else
        {
            if_ConcatLists_0_00014223 = Partial_Lengths;
        }
        
        Partial_Lengths_Out = if_ConcatLists_0_00014223;
        
        // Sum of every step length added to the list, the step from the last pass included.
        Total_Length_Out = acc_In1_In2_14194;
        
        
        // The samples are returned unchanged, so callers get the points and their step lengths
        // from one call.
        return Float_Spread;
    }
    
    /// <summary>
    /// Gets the closest Position, Bezier-Segment and Slider-Position on a Spread of Bezier-Segments
    ///<para>Category: Spread</para>
    /// </summary>
    public static T1 NearestPointOnBezierSegment<TWitness, T2, T1>(T2 BezierSegment_In, T1 Point_In, System.Int32 Iteration_Count_In, out Single Position_on_BezierSegment_Out, out BezierSegment_R<T1> BezierSegment_Out) 
		where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveLerp<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveLength<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T1>>
		where T2 : System.Collections.Generic.IEnumerable<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T1>>
    {
        // Brute-force search: each segment is sampled Iteration_Count_In times, and the sample
        // closest to Point_In by Length of the difference wins across all segments.
        var witness = default(TWitness);
        
        BezierSegment_R<T1> result_228_14238;
        // Default segment returned when no sample is ever tested.
        witness.CreateDefault(out result_228_14238);
        
        T1 result_229_14240;
        // Default point returned in the same case, with position 0.
        witness.CreateDefault(out result_229_14240);
        
        // Divides by the count, not count - 1, so t runs from 0 up to (Iteration_Count_In - 1) /
        // Iteration_Count_In and does not reach 1.
        float divisor_14248 = Iteration_Count_In;
        
        float maxValue_14241 = float.MaxValue;
        
        // Starting at float.MaxValue means the first finite distance found is accepted.
        float nearestDistance_14242 = maxValue_14241;
        T1 nearestPoint_14240 = result_229_14240;
        float nearestPosition_14243 = 0.0f;
        BezierSegment_R<T1> nearestSegment_14244 = result_228_14238;
        
        /* for_14250 */
        foreach (var item_14250 in BezierSegment_In) { 
            /* ScanBody */
            float distance_14251 = nearestDistance_14242;
            // Per-segment copies start from the best found so far and are written back after the
            // inner loop, so the search carries across segments.
            T1 point_14253 = nearestPoint_14240;
            float position_14254 = nearestPosition_14243;
            BezierSegment_R<T1> segment_14255 = nearestSegment_14244;
            
            // With Iteration_Count_In of zero or less this loop does not run and the outputs stay
            // at their defaults.
            for (int i = 0; i < Iteration_Count_In; i++)
            {
                float Value_14297 = i;
                
                bool condition_14252 = true;
                float clampParameter_000000147;
                
                if (condition_14252)
                {
                    // Example Iteration_Count_In = 4: t = 0, 0.25, 0.5, 0.75.
                    float iDivCount_14314 = (float)Value_14297 / divisor_14248;
                    
                    clampParameter_000000147 = iDivCount_14314;
                }
                else
                {
                    clampParameter_000000147 = Value_14297;
                }
                
                
                // Curve point at t on the current segment, computed by Sample.
                var __singleResult_14311 = Sample<TWitness,T1>(item_14250,clampParameter_000000147);
                
                bool condition_14316 = true;
                T1 difference_14317;
                
                if (condition_14316)
                {
                    // Distance vector from the sample to the query point; only its Length is used.
                    var __singleResult_14318 = witness.OperatorMinus(Point_In,__singleResult_14311);
                    
                    difference_14317 = __singleResult_14318;
                }
                else
                {
                    difference_14317 = Point_In;
                }
                
                var __singleResult_14319 = witness.Length(difference_14317);
                
                // Strict less-than: on a tie the earlier sample or segment is kept.
                bool __switch_14332 = __singleResult_14319 < distance_14251;
                
                if (__switch_14332)
                {
                    // All four best values update together, so point, distance, t and segment
                    // always describe the same sample.
                    segment_14255 = item_14250;
                    point_14253 = __singleResult_14311;
                    distance_14251 = __singleResult_14319;
                    position_14254 = clampParameter_000000147;
                }
            }
            
            nearestDistance_14242 = distance_14251;
            nearestPoint_14240 = point_14253;
            nearestPosition_14243 = position_14254;
            nearestSegment_14244 = segment_14255;
        }
        
        // The t of the winning sample, between 0 and just under 1, or 0 if nothing was sampled.
        Position_on_BezierSegment_Out = nearestPosition_14243;
        BezierSegment_Out = nearestSegment_14244;
        
        
        // The nearest sampled point, not an exact projection; accuracy depends on
        // Iteration_Count_In.
        return nearestPoint_14240;
    }
    
    /// <summary>
    /// Sample Bezier-Segments directly from a BezierKnot_Spread
    ///<para>Category: Spread</para>
    /// </summary>
    public static Spread<BezierSegment_R<T>> BezierSegmentsFromBezierKnots<TWitness, T>(Spread<BezierKnot_R<T>> BezierKnots_In, out System.Int32 Segment_Count_Out) where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<VL.Lib.Collections.Spread<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<_VL_Bezier_Cubic_.Math.BezierSegment.BezierSegment_R<T>>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
    {
        // Turns a spread of knots into one segment per adjacent pair, giving knot count - 1
        // segments.
        var witness = default(TWitness);
        
        int count_14338 = BezierKnots_In.Count;
        
        int divisor_14350 = 1;
        
        bool condition_14335 = true;
        int denominator_14351;
        
        if (condition_14335)
        {
            // Number of segments = knot count - 1.
            int denominator_14360 = count_14338 - divisor_14350;
            
            denominator_14351 = denominator_14360;
        }
        else
        {
            denominator_14351 = count_14338;
        }
        
        
        int zero_14352 = 0;
        
        // At least two knots are needed; with zero or one knot the branch is skipped and the
        // default spread is returned.
        bool hasSegments_14353 = denominator_14351 > zero_14352;
        
        
        Spread<BezierSegment_R<T>> ControlPoint_Structur_Spread;
        
        // Default spread from CreateDefault, used as the result when hasSegments is false.
        witness.CreateDefault(out ControlPoint_Structur_Spread);
        
        
        // Manager holding the If_10_1 state for this branch between calls.
        var slicer_14362 = VL.Lib.Primitive.IfRegion.ImmutableManager<If_10_1<T>>.Default;
        
        var it_14366 = slicer_14362;
        
        Spread<BezierSegment_R<T>> spreadSwitchResult;
        
        if (hasSegments_14353)
        {
            If_10_1<T> slicerState_14367;
            
            // On the first call there is no stored state, so one is created seeded with an empty
            // segment spread.
            if (!it_14366.GetState(out slicerState_14367))
            {
                slicerState_14367 = new If_10_1<T>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), _VL_Collections_.Collections.Spread._Operations_.CreateDefault<BezierSegment_R<T>>());
            }
            
            VL.Core.NodeContext incrementContext_14419 = VL.Core.NodeContext.Default.CreateSubContext(14419);
            
            // Fallback knot for FirstOrDefault, built in a sub-context of the default node
            // context.
            var defaultKnot_14421 = BezierKnot_R<T>.Create<TWitness>(incrementContext_14419);
            
            
            // Result_14438 receives the first knot, which starts the pairing as the previous knot.
            var __singleResult_14437 = VL.Lib.Collections.EnumerableNodes.FirstOrDefault<_VL_Bezier_Cubic_.Math.Advanced.BezierKnot_R<T>, VL.Lib.Collections.Spread<_VL_Bezier_Cubic_.Math.Advanced.BezierKnot_R<T>>>(BezierKnots_In,defaultKnot_14421,out BezierKnot_R<T> Result_14438);
            
            
            int skipCount_14405 = 1;
            
            bool condition_14346 = true;
            Spread<BezierKnot_R<T>> rest_14347;
            
            if (condition_14346)
            {
                // Remaining knots after the first; each one closes a segment that opened at the
                // knot before it.
                Spread<BezierKnot_R<T>> bracketSkip_14422 = VL.Lib.Collections.SpreadNodes.Skip<BezierKnot_R<T>>(BezierKnots_In,skipCount_14405);
                
                rest_14347 = bracketSkip_14422;
            }
            else
            {
                rest_14347 = BezierKnots_In;
            }
            
            
            BezierKnot_R<T> previous_14359 = Result_14438;
            
            // List builder seeded with the spread kept in the branch state, with 16 slots
            // reserved.
            var pooledObjectListBuilder_14370 = VL.Core.CompilerServices.CollectionBuilders.GetBuilder<BezierSegment_R<T>>(slicerState_14367.__splicer_BezierSegment_14426,16);
            
            Spread<BezierSegment_R<T>> newList_14404;
            try
            {
                int count_14340 = rest_14347.Count;
                
                // Holds when there are at least as many remaining knots as segments; rest_14347 is
                // the knots after the first, so rest is indexed directly by i in that case.
                bool isSingleton_14375 = count_14340 >= denominator_14351;
                
                /* for_14342 */
                for (int i_14372 = 0; i_14372 < denominator_14351; i_14372++)
                {
                    // Otherwise the index wraps modulo the count, and an empty rest gives null.
                    BezierKnot_R<T> item_14343 = isSingleton_14375 ? rest_14347[i_14372] : count_14340 > 0 ? rest_14347[i_14372 % count_14340] : null;
                    
                    BezierSegment_R<T> defaultResult_14355;
                    
                    witness.CreateDefault(out defaultResult_14355);
                    
                    // Split order for a knot as used below: the first output is its position, the
                    // second the handle toward the knot before it, the third the handle toward the
                    // knot after it.
                    var __assign_NestedResult_In_14345 = item_14343.Split(out var Control_1_In_14348, out var Control_2_In_14352, out var Joint_erste_Position_in_14356, out var Position_Aufgabe_In_14357);
                    
                    
                    // Same split on the previous knot; its first and third outputs start the
                    // segment.
                    var __assign_NestedResult_In_14361 = previous_14359.Split(out var Control_1_In_14363, out var Control_2_In_14364, out var Joint_erste_Position_in_14370, out var Position_Aufgabe_In_14374);
                    
                    
                    bool condition_14354 = true;
                    BezierSegment_R<T> __segmentCreation_14371;
                    
                    if (condition_14354)
                    {
                        // Segment = (previous position, previous outgoing handle, current incoming
                        // handle, current position). Example with knots k0, k1, k2: segments k0→k1
                        // and k1→k2.
                        var __singleResult_14383 = defaultResult_14355.Join(Control_1_In_14363,Joint_erste_Position_in_14370,Control_2_In_14352,Control_1_In_14348);
                        
                        __segmentCreation_14371 = __singleResult_14383;
                    }
                    else
                    {
                        __segmentCreation_14371 = defaultResult_14355;
                    }
                    
                    
                    // Segments are added in knot order, so segment i runs from knot i to knot i+1.
                    pooledObjectListBuilder_14370.Add(__segmentCreation_14371);
                    
                    
                    // The current knot becomes the start of the next segment.
                    previous_14359 = item_14343;
                }
            }
            finally
            {
                // Committed in finally, so the list is finalised even if a pass throws.
                newList_14404 = pooledObjectListBuilder_14370.Commit();
            }
            
            spreadSwitchResult = newList_14404;
            
            // Stores the state back into the manager; the returned manager goes to it_14366.
            it_14366 = it_14366.Update(slicerState_14367);
        }
        else
        {
            // Zero or one knot: the default spread from CreateDefault is returned.
            spreadSwitchResult = ControlPoint_Structur_Spread;
        }
        
        
        // Equals knot count - 1 in both branches, so it is 0 for one knot and -1 for an empty
        // spread.
        Segment_Count_Out = denominator_14351;
        
        return spreadSwitchResult;
    }
    
    
}
