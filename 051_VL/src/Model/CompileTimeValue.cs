/*
 * Holds the serialized form of a value known at compile time (a string, an XElement or null) and
 * converts between it and CLR values. From serializes a CLR value through Values.Serialize under a
 * node context, optionally scoped to a document. GetClrValue deserializes on demand and caches
 * results per app host, per type and per pair of serialized value and document id. Default
 * computes and caches a per-type default for immutable types. Equality and hashing work on the
 * serialized form, using deep XML comparison for XNode values.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using VL.AppServices.Serialization;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lib.Collections;

namespace VL.Model
{
    public class CompileTimeValue : IEquatable<CompileTimeValue>
    {
        /// <summary>
        /// Keyed weakly by type symbol, so an entry lives no longer than its symbol. A null result,
        /// for a mutable type or a failed default, is stored like any other.
        /// </summary>
        private static readonly ConditionalWeakTable<ITypeSymbol, CompileTimeValue> s_defaultValues = new ConditionalWeakTable<ITypeSymbol, CompileTimeValue>();

        /// <summary>
        /// Serializes the clr value.
        /// </summary>
        /// <param name="wrapNull">Whether to wrap null values (e.g. for persiting a pin value)</param>
        public static CompileTimeValue From(object clrValue, bool wrapNull = false, UniqueId documentId = default, System.Type staticType = null)
        {
            // Without wrapNull a null CLR value yields no wrapper at all. With wrapNull the null
            // itself is serialized, so an explicit null can be persisted.
            if (clrValue is null && !wrapNull)
                return null;

            var nodeContext = NodeContext.CurrentRoot;
            // A non-default documentId swaps in a context for that document on the current root's
            // app host.
            if (documentId != default)
                nodeContext = NodeContext.Create(nodeContext.AppHost, documentId);

            var s = Values.Serialize(nodeContext, clrValue, false, false, staticType);
            // The serializer may return null; that result is wrapped only when wrapNull is set.
            if (s is null && !wrapNull)
                return null;

            return new CompileTimeValue(s);
        }

        /// <summary>
        /// Gets a compile-time value representing the default value of the type.
        /// The default value is lazily de-serialized from an ctor/activator-based default value.
        /// </summary>
        public static CompileTimeValue Default(ITypeSymbol type)
        {
            // The factory runs on the first request for a symbol, and its result, including null,
            // is reused afterwards.
            return s_defaultValues.GetValue(type, a =>
            {
                if (!a.IsImmutable())
                    return null;

                var clrType = a.ToClrType();
                try
                {
                    // Any exception while building or serializing the default produces null, which
                    // the table then keeps for this type.
                    var clrDefault = AppHost.Global.GetDefaultValue(clrType);
                    return From(clrDefault, wrapNull: true, staticType: clrType);
                }
                catch
                {
                    return default;
                }
            });
        }


        public CompileTimeValue(object serializedValue)
        {
            // Only null, string and XElement are accepted; the equality, IsEmpty and caching code
            // relies on these three shapes.
            if (serializedValue != null && !(serializedValue is string) && !(serializedValue is XElement))
                throw new ArgumentException("Must be a string or XElement.", nameof(serializedValue));

            SerializedValue = serializedValue;
        }

        #region Properties
        public object SerializedValue { get; }

        public bool HasTypeAttribute
        {
            get
            {
                // A type attribute names the concrete type in the XML, which is what lets
                // DeserializeWillFailAtRuntime accept object or abstract targets.
                return SerializedValue is XElement element &&
                       element.Attribute(SerializationServiceImpl.TypeAttributeName) != null;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return SerializedValue == null ||
                    
                    // A string pin may contain an empty string as its serialized value. That's the same as nothing for us.
                    SerializedValue is string stringValue && string.IsNullOrEmpty(stringValue) ||

                    // An XElement may be marked as empty (but not represent the empty string)
                    SerializedValue is XElement element && element.IsEmpty;
            }
        }
        #endregion

        #region Lifecycle

        /// <summary>
        /// Compares the ToString text of old and new values, so unchanged text returns this
        /// instance without allocating; e.g. "5" replaced by "5" keeps this. A changed value still
        /// passes the constructor's type check.
        /// </summary>
        public CompileTimeValue WithSerializedValue(object? serializedValue)
        {
            var previousSerializedValue = SerializedValue?.ToString();
            if ((serializedValue?.ToString()) != previousSerializedValue)
                return new CompileTimeValue(serializedValue);
            return this;
        }

        /// <summary>
        /// Gets the CLR value based on the specified symbol. The target type must match the symbol.
        /// </summary>
        public object GetClrValue(ITypeSymbol type, AppHost appHost, UniqueId documentId)
        {
            // The key uses the serialized object's own equality: a string matches by content,
            // while an XElement matches only the same instance.
            var cacheKey = (SerializedValue, documentId.DocumentId);
            // The cache has three levels: one weak table service per app host, keyed by the type
            // symbol, then a concurrent dictionary per type keyed by value and document. Failed
            // deserialization yields null, and that null is cached too.
            return appHost.Services.GetOrAddService(_ => new ConditionalWeakTable<object, ConcurrentDictionary<(object, string), object>>())
                .GetValue(type, _ => new ConcurrentDictionary<(object, string), object>())
                .GetOrAdd(cacheKey, (k, a) => DeserializeForType(type, k.Item1, k.Item2, a), appHost);
        }

        // Unsafe because doesn't check at all that the passed type is the right CLR type for this value
        internal object GetClrValue_Unsafe(System.Type type, AppHost appHost, UniqueId documentId)
        {
            // Same three-level cache shape, but keyed by the System.Type and deserialized without
            // consulting a type symbol.
            var cacheKey = (SerializedValue, documentId.DocumentId);
            return appHost.Services.GetOrAddService(_ => new ConditionalWeakTable<object, ConcurrentDictionary<(object, string), object>>())
                .GetValue(type, _ => new ConcurrentDictionary<(object, string), object>())
                .GetOrAdd(cacheKey, (k, a) => DeserializeForClrType(type, k.Item1, k.Item2, a), appHost);
        }

        /// <summary>
        /// Reports only the cases checked below; a false result does not promise that
        /// deserialization will succeed.
        /// </summary>
        public bool DeserializeWillFailAtRuntime(ITypeSymbol type, out string reason)
        {
            reason = null;

            if (SerializedValue is null)
                return false;

            // Unused or open generic types have no concrete CLR type to deserialize into.
            if (type.IsUnused || type.IsOpen())
            {
                reason = $"{GetNotDeserializedMessage()}. {type} is generic.";
                return true;
            }

            if (type.TryGetTypeForValueConsumption(out var cType))
            {
                // Object or abstract target types can be deserialized only when the XML carries a
                // type attribute naming the concrete type.
                if (cType.IsObject() || cType.IsAbstract)
                {
                    if (!this.HasTypeAttribute)
                    {
                        reason = $"{GetNotDeserializedMessage()}. {cType} is too abstract.";
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        #region Spreads

        /// <summary>
        /// Set by the first call to GetAsPrimitiveSpreadForPinGroup and returned by every later
        /// call, whatever type those calls pass.
        /// </summary>
        private VL.Lib.Collections.ISpread spreadValue;

        /// <summary>
        /// Only relevant for spreads of primitive types.
        /// It doesn't make sense for other spreads to be primitive.
        /// </summary>
        internal ISpread GetAsPrimitiveSpreadForPinGroup(ITypeSymbol type, DocSymbols document)
        {
            if (spreadValue != null)
                return spreadValue;

            // Anything other than a concrete spread type caches the empty spread.
            if (type is not IConcreteTypeSymbol cType || !cType.IsSpread())
                return spreadValue = Spread<object>.Empty;

            if (cType.Arguments[0].IsPrimitive() || cType.Arguments[0].IsValueType())
            {
                // Deserializes through the dev environment host's cache. If the result is not an
                // ISpread it becomes null, which leaves the field unset so the next call tries
                // again.
                return spreadValue = GetClrValue(type, document.Platform.DevEnvHost, document.UniqueId) as ISpread;
            }

            return spreadValue = Spread<object>.Empty;
        }
        #endregion

        #region Util
        internal static object DeserializeForType(ITypeSymbol type, object serializedValue, string documentId, AppHost appHost)
        {
            // A symbol with no CLR type cannot be deserialized and yields null.
            var clrType = type.ToClrType();
            if (clrType is null)
                return null;

            var nodeContext = appHost.RootContext;
            // A null documentId keeps the root context; otherwise the id fills both parts of the
            // UniqueId for a document-scoped context.
            if (documentId != null)
                nodeContext = NodeContext.Create(appHost, new UniqueId(documentId, documentId));

            try
            {
                // Exceptions from the serialization service are swallowed as null, and GetClrValue
                // caches that null.
                return appHost.SerializationService.Deserialize(nodeContext, serializedValue, clrType);
            }
            catch
            {
                return null;
            }
        }

        internal static object DeserializeForClrType(System.Type type, object serializedValue, string documentId, AppHost appHost)
        {
            var nodeContext = appHost.RootContext;
            if (documentId != null)
                nodeContext = NodeContext.Create(appHost, new UniqueId(documentId, documentId));

            try
            {
                return appHost.SerializationService.Deserialize(nodeContext, serializedValue, type);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Wraps the value text in quotes for the messages built by DeserializeWillFailAtRuntime.
        /// </summary>
        private string GetNotDeserializedMessage() => "\"" + GetTruncatedValueString() + "\" will not get deserialized";

        private string GetTruncatedValueString()
        {
            var res = this.SerializedValue?.ToString() ?? string.Empty;
            // Text of up to 100 characters is returned whole; a 250-character value becomes its
            // first 100 characters plus "...".
            if (res.Length <= 100)
                return res;
            return res.Substring(0, 100) + "...";
        }
        #endregion

        public override bool Equals(object obj) => Equals(obj as CompileTimeValue);

        /// <summary>
        /// Matches Equals: XML is hashed by XNode's deep comparer so structurally equal trees share
        /// a hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.SerializedValue is null)
                return 0;
            if (this.SerializedValue is XNode xn)
                return XNode.EqualityComparer.GetHashCode(xn);
            return this.SerializedValue.GetHashCode();
        }

        public bool Equals(CompileTimeValue other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            // XML is compared deeply; a string on the other side becomes null through the as cast
            // and so compares unequal.
            if (this.SerializedValue is XNode xn)
                return XNode.EqualityComparer.Equals(xn, other.SerializedValue as XNode);
            return object.Equals(this.SerializedValue, other.SerializedValue);
        }

        /// <summary>
        /// Two nulls are equal, and a single null is unequal to any instance.
        /// </summary>
        public static bool operator ==(CompileTimeValue a, CompileTimeValue b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a is null)
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(CompileTimeValue a, CompileTimeValue b) => !(a == b);
    }
}
