/*
 * Runs XPath queries over LINQ to XML nodes and returns either the matched elements or values
 * parsed into a generic type T1. Each entry point first checks its expression for null, empty or
 * whitespace text and answers with a default instead of evaluating it. Defaults and parsing come
 * from a struct witness TWitness, which is constructed fresh on every call. The attribute variants
 * evaluate the expression, treat the result as a sequence of attribute nodes, split each node into
 * name and value, and parse the value. The plural variant collects its results into Spread
 * builders seeded from an If_24_1 region state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;

namespace _VL_Xml_.System.XML
{
    [Serializable]
    [Element(TracingId = 19803u)]
    public static class _Operations_
    {
        /// <summary>
        /// Returns the elements that the expression selects from Input_In, or the default sequence
        /// for blank text. XPathGetValues relies on this method for its own handling of blank
        /// paths.
        /// </summary>
        public static IEnumerable<global::System.Xml.Linq.XElement> XPathSelectElements(global::System.Xml.Linq.XNode Input_In, string Expression_In)
        {
            IEnumerable<global::System.Xml.Linq.XElement> _;
            if ((!string.IsNullOrWhiteSpace(Expression_In))) 
            {
                var selected = Input_In.XPathSelectElements(Expression_In);
                _ = selected;
            }
            else
            {
                _ = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<global::System.Xml.Linq.XElement>();
            }

            return _;
        }
        
        /// <summary>
        /// Converts the first element that matches Path_In through XElement.GetValue and passes
        /// that call's success flag straight out.
        /// </summary>
        public static T1 XPathGetValue<TWitness, T2, T1>(T2 Input_In, string Path_In, out bool Success_Out) where TWitness:struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.System.Conversion.Adaptive.IAdaptiveTryParse<T1> where T2:global::System.Xml.Linq.XNode
        {
            var witness = new TWitness();
            // Like XPathSelectElements, a blank path never reaches the XPath parser.
            if (string.IsNullOrWhiteSpace(Path_In))
            {
                witness.CreateDefault(out var defaultValue);
                Success_Out = false;
                return defaultValue;
            }
            // XPathSelectElement returns only the first match in document order, or null when
            // nothing matches. A null result is passed on to GetValue unchanged.
            var element = Input_In.XPathSelectElement(Path_In);
            var value = _VL_Xml_.System.XML.XElement._Operations_.GetValue<TWitness, T1>(element, out var success);
            Success_Out = success;
            return value;
        }
        
        /// <summary>
        /// Plural counterpart of XPathGetValue: every selected element is converted, and
        /// Success_Out is whatever spread XElement.GetValues produces.
        /// </summary>
        public static Spread<T1> XPathGetValues<TWitness, T2, T1>(T2 Input_In, string Path_In, out Spread<bool> Success_Out) where TWitness:struct, _CoreLibBasics_.System.Conversion.Adaptive.IAdaptiveTryParse<T1> where T2:global::System.Xml.Linq.XNode
        {
            var witness = new TWitness();
            // Because the call goes through XPathSelectElements, a blank Path_In gets the default
            // sequence and is never evaluated as XPath.
            var elements = XPathSelectElements(Input_In, Path_In);
            var values = _VL_Xml_.System.XML.XElement._Operations_.GetValues<TWitness, IEnumerable<global::System.Xml.Linq.XElement>, T1>(elements, out var success);
            Success_Out = success;
            return values;
        }
        
        /// <summary>
        /// Parses the values of the attribute nodes that the expression yields. It returns the
        /// parsed values and their success flags as two spreads built side by side.
        /// </summary>
        public static Spread<T1> XPathGetAttributeValues<TWitness, T2, T1>(T2 Input_In, string Expression_In, out Spread<bool> Success_Out) where TWitness:struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<Spread<T1>>, _CoreLibBasics_.System.Conversion.Adaptive.IAdaptiveTryParse<T1> where T2:global::System.Xml.Linq.XNode
        {
            var witness = new TWitness();
            object evaluated;
            if ((!string.IsNullOrWhiteSpace(Expression_In))) 
            {
                // XPathEvaluate returns an object whose runtime type depends on the expression. A
                // node-set comes back as an enumerable of nodes, while numeric, string or boolean
                // expressions come back as scalars.
                var result = Input_In.XPathEvaluate(Expression_In);
                evaluated = result;
            }
            else
            {
                // For a blank expression the object default is used instead, and the IsAssigned
                // test below decides whether any parsing happens.
                evaluated = _CoreLibBasics_.Primitive.Object.Advanced._Operations_.CreateDefault();
            }

            VL.Lib.Primitive.Object.ObjectHelpers.IsAssigned(evaluated, out var isAssigned, out _);
            witness.CreateDefault(out var defaultOutput);
            var manager = VL.Lib.Primitive.IfRegion.ImmutableManager<_Operations_.If_24_1<T1>>.Default;
            Spread<T1> output;
            Spread<bool> success;
            if (isAssigned) 
            {
                // The region state carries the spreads from an earlier run, which seed the
                // builders. A new state starts both builders from default spreads.
                if (!manager.GetState(out var state))
                {
                    state = new _Operations_.If_24_1<T1>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), _VL_Collections_.Collections.Spread._Operations_.CreateDefault<bool>(), _VL_Collections_.Collections.Spread._Operations_.CreateDefault<T1>());
                }
                
                var fallback = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<object>();
                // A scalar result, such as the double from count(//@id), is not an
                // IEnumerable<object>, so the loop runs over the fallback sequence instead.
                VL.Lib.Primitive.Object.ObjectHelpers.CastAs<IEnumerable<object>>(evaluated, fallback, out var items, out _);
                // Each item adds exactly one entry to each builder, so index i of the success
                // spread always describes index i of the value spread.
                var successBuilder = CollectionBuilders.GetBuilder<bool>(state.__splicer__23287, 16);
                var outputBuilder = CollectionBuilders.GetBuilder<T1>(state.__splicer__23288, 16);
                Spread<bool> successes;
                Spread<T1> outputs;
                // Commit is placed in finally so that both builders are closed even when
                // enumeration, casting or parsing throws. The exception still propagates.
                try
                {
                    foreach (var item in items)
                    {
                        var attributeDefault = _VL_Xml_.System.XML.XAttribute._Operations_.CreateDefault();
                        // A node that is not an XAttribute, for example an element selected by
                        // //item, is replaced by the default attribute and still adds an entry to
                        // both spreads.
                        VL.Lib.Primitive.Object.ObjectHelpers.CastAs<global::System.Xml.Linq.XAttribute>(item, attributeDefault, out var attribute, out _);
                        VL.Lib.Xml.XmlNodes.SplitXAttribute(attribute, out string name, out string value);
                        // A failed parse still appends a value and a false flag, so both spreads
                        // stay the same length.
                        witness.TryParse(value, out var parsed, out var parsedSuccess);
                        successBuilder.Add(parsedSuccess);
                        outputBuilder.Add(parsed);
                    }
                }
                finally
                {
                    successes = successBuilder.Commit();
                    outputs = outputBuilder.Commit();
                }

                output = outputs;
                success = successes;
                manager = manager.Update(state);
            }
            else
            {
                // An unassigned evaluation result returns the witness's default spread together
                // with a default success spread.
                output = defaultOutput;
                success = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<bool>();
            }

            Success_Out = success;
            return output;
        }
        
        /// <summary>
        /// Single-value counterpart of XPathGetAttributeValues: only the first item of the
        /// evaluated result is parsed, and Success_Out is the flag from TryParse.
        /// </summary>
        public static T1 XPathGetAttributeValue<TWitness, T2, T1>(T2 Input_In, string Expression_In, out bool Success_Out) where TWitness:struct, _CoreLibBasics_.System.Conversion.Adaptive.IAdaptiveTryParse<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1> where T2:global::System.Xml.Linq.XNode
        {
            var witness = new TWitness();
            object evaluated;
            if ((!string.IsNullOrWhiteSpace(Expression_In))) 
            {
                var result = Input_In.XPathEvaluate(Expression_In);
                evaluated = result;
            }
            else
            {
                evaluated = _CoreLibBasics_.Primitive.Object.Advanced._Operations_.CreateDefault();
            }

            VL.Lib.Primitive.Object.ObjectHelpers.IsAssigned(evaluated, out var isAssigned, out _);
            witness.CreateDefault(out var defaultOutput);
            var manager = VL.Lib.Primitive.IfRegion.ImmutableManager<_Operations_.If_25_1>.Default;
            T1 output;
            if (isAssigned) 
            {
                if (!manager.GetState(out var state)) state = new _Operations_.If_25_1(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity());
                var fallback = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<object>();
                VL.Lib.Primitive.Object.ObjectHelpers.CastAs<IEnumerable<object>>(evaluated, fallback, out var items, out _);
                var firstDefault = _CoreLibBasics_.Primitive.Object.Advanced._Operations_.CreateDefault();
                // If the sequence is empty, FirstOrDefault yields the object default, and the next
                // cast turns that into the default attribute.
                VL.Lib.Collections.EnumerableNodes.FirstOrDefault<object, IEnumerable<object>>(items, firstDefault, out var first);
                var attributeDefault = _VL_Xml_.System.XML.XAttribute._Operations_.CreateDefault();
                VL.Lib.Primitive.Object.ObjectHelpers.CastAs<global::System.Xml.Linq.XAttribute>(first, attributeDefault, out var attribute, out _);
                VL.Lib.Xml.XmlNodes.SplitXAttribute(attribute, out string name, out string value);
                // When nothing matched, Success_Out still comes from parsing the default
                // attribute's value rather than being set to false.
                witness.TryParse(value, out var parsed, out var parsedSuccess);
                Success_Out = parsedSuccess;
                output = parsed;
                manager = manager.Update(state);
            }
            else
            {
                // Only an unassigned evaluation result forces Success_Out to false and returns the
                // witness default.
                Success_Out = false;
                output = defaultOutput;
            }

            return output;
        }
        
        /// <summary>
        /// Immutable region state for XPathGetAttributeValues. It holds the success and value
        /// spreads that seed the next call's builders.
        /// </summary>
        [Serializable]
        [Element(TracingId = 23228u, IsImmutable = true)]
        public class If_24_1<T1> : VLObject
        {
            [Element(TracingId = 23287u, PersistentId = "Gk4AekUhDxkM8jaMN94KCC", IsAutoGenerated = true)]
            public Spread<bool> __splicer__23287;
            [Element(TracingId = 23288u, PersistentId = "CYHzX6414bHOA3w5gb7aAM", IsAutoGenerated = true)]
            public Spread<T1> __splicer__23288;
        
            /// <summary>
            /// The base context is forced to immutable, so __With__ on these instances takes the
            /// copy-on-change branch.
            /// </summary>
            public If_24_1(VL.Core.NodeContext context, uint identity, Spread<bool> __splicer__23287, Spread<T1> __splicer__23288) : base(context.WithIsImmutable(true), identity)
            {
                this.__splicer__23287 = __splicer__23287;
                this.__splicer__23288 = __splicer__23288;
            }
        
            public If_24_1<T1> __With__(Spread<bool> __splicer__23287, Spread<T1> __splicer__23288)
            {
                if (Context.IsImmutable)
                {
                  // A new instance is created only when either spread differs by reference.
                  // Otherwise this is returned, so identity comparison shows whether anything
                  // changed.
                  return !(ReferenceEquals(__splicer__23287, this.__splicer__23287) && ReferenceEquals(__splicer__23288, this.__splicer__23288)) ? new If_24_1<T1>(Context, Identity, __splicer__23287, __splicer__23288) : this;
                }
                else
                {
                    this.__splicer__23287 = __splicer__23287;
                    this.__splicer__23288 = __splicer__23288;
                }
        
                return this;
            }
            [Element(TracingId = 23289u, PersistentId = "BHDxDuwsvvLQX5pNEH7YF8")]
            public static IEnumerable<object> __slot_BHDxDuwsvvLQX5pNEH7YF8 = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<object>();
        }
        /// <summary>
        /// Field-less region state for XPathGetAttributeValue. Because it holds nothing, __With__
        /// returns the same instance in both branches.
        /// </summary>
        [Serializable]
        [Element(TracingId = 23400u, IsImmutable = true)]
        public class If_25_1 : VLObject
        {
            public If_25_1(VL.Core.NodeContext context, uint identity) : base(context.WithIsImmutable(true), identity)
            {
            }
        
            public If_25_1 __With__()
            {
                if (Context.IsImmutable)
                {
                  return this;
                }
                else
                {
                  return this;
                }
            }
            [Element(TracingId = 23413u, PersistentId = "K00pbhLlE38M0c40d9BsYH")]
            public static IEnumerable<object> __slot_K00pbhLlE38M0c40d9BsYH = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<object>();
        }
    }
}
