/*
 * Describes an imported .NET assembly and its types, stored as indented JSON through Json.NET.
 * SaveAsFile uses a contract resolver that drops Attribute.TypeId, leaves out null values, and
 * writes IsGAC only when it is true. LoadFromFile reads the JSON back and then sets FileName,
 * which is never serialized. Types are looked up afterwards by their .NET name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace VL.TypeImporter
{
	public abstract class TIBaseClass
	{
		public string DotNetName { get; set; }
	}

	[DebuggerDisplay("{DotNetName}")]
	public class TIAssembly : TIBaseClass
	{
		public int Version;
		public bool IsGAC;

		[JsonIgnore]
		public string FileName;

		/// <summary>
		/// Json.NET calls ShouldSerialize followed by a member name before writing that member, so
		/// a false IsGAC is left out of the file.
		/// </summary>
		public bool ShouldSerializeIsGAC()
		{
			return this.IsGAC;
		}

		public class IgnorableSerializerContractResolver : DefaultContractResolver
		{
			protected readonly Dictionary<Type, HashSet<string>> Ignores;

			public IgnorableSerializerContractResolver Ignore<TModel>(System.Linq.Expressions.Expression<Func<TModel, object>> selector)
			{
				System.Linq.Expressions.MemberExpression memberExpression = selector.Body as System.Linq.Expressions.MemberExpression;
				// When the selected member is a value type, the lambda body is a conversion to
				// object, so the member is taken from the UnaryExpression's operand instead.
				if (memberExpression == null)
				{
					memberExpression = ((System.Linq.Expressions.UnaryExpression)selector.Body).Operand as System.Linq.Expressions.MemberExpression;
					if (memberExpression == null)
					{
						throw new ArgumentException("Could not get property name", "selector");
					}
				}
				string propertyName = memberExpression.Member.Name;
				this.Ignore(typeof(TModel), new string[] { propertyName });
				return this;
			}

			public IgnorableSerializerContractResolver()
			{
				this.Ignores = new Dictionary<Type, HashSet<string>>();
			}

			public void Ignore(Type type, params string[] propertyName)
			{
				if (!this.Ignores.ContainsKey(type))
					this.Ignores[type] = new HashSet<string>();

				foreach (var prop in propertyName)
					this.Ignores[type].Add(prop);
			}

			public bool IsIgnored(Type type, string propertyName)
			{
				// A type that was never registered ignores nothing.
				if (!this.Ignores.ContainsKey(type)) return false;

				// if no properties were specified then ignore the type entirely
				if (this.Ignores[type].Count == 0)
					return true;

				return this.Ignores[type].Contains(propertyName);
			}

			protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);

				// Checks only the declaring type and its direct base type. An entry for Attribute
				// therefore covers members declared on Attribute or on a class deriving straight
				// from it, but not on classes further down.
				if (this.IsIgnored(property.DeclaringType, property.PropertyName) || this.IsIgnored(property.DeclaringType.BaseType, property.PropertyName))
				{
					property.ShouldSerialize = instance => false;
				}

				return property;
			}
		}

		public void SaveAsFile(string filename)
		{
			var resolver = new IgnorableSerializerContractResolver();
			resolver.Ignore<Attribute>(attr => attr.TypeId);

			var str = JsonConvert.SerializeObject(this, Formatting.Indented, new JsonSerializerSettings
			{
				NullValueHandling = NullValueHandling.Ignore,
				DefaultValueHandling = DefaultValueHandling.Include,
				ContractResolver = resolver,
			});
			File.WriteAllText(filename, str);
		}

		public static TIAssembly LoadFromFile(string filename)
		{
			TIAssembly ret = null;

			using (StreamReader sr = File.OpenText(filename))
			{
				JsonSerializer serializer = new JsonSerializer();
				ret = (TIAssembly)serializer.Deserialize(sr, typeof(TIAssembly));
				// FileName is marked JsonIgnore, so it is filled in here from the path that was
				// read.
				ret.FileName = filename;
			}

			return ret;
		}

		public List<TIType> Types = new List<TIType>();

		public TIType FindType(string dotNetName)
		{
			// Returns the first type with exactly that name, or null when none matches.
			return Types.FirstOrDefault(type => type.DotNetName == dotNetName);
		}
	}
}
