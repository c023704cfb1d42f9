#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;
using VL.Core;
using VL.Core.Utils;
using VL.Model.Serialization;
using IWriteContext = VL.Model.Serialization.ObjectWriter;
using ReadContext = VL.Model.Serialization.ObjectReader;
using VL.Lang.Symbols;
using Microsoft.Extensions.Logging;
using ImmutableObjectGraph;
namespace VL.Model.Internal
{
    using ImmutableObjectGraph;
	using VL.Model;
	internal abstract class NodeOrPatch : Compound, VL.Core.ITaggedInfo, VL.Core.IInfo
	{
		readonly string summary;
		readonly string remarks;
		readonly ImmutableArray<string> tags;

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeOrPatch" /> class.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		protected NodeOrPatch(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, ImmutableArray<Element> children, string summary, string remarks, ImmutableArray<string> tags, Boolean skipValidation, Optional<ImmutableDictionary<uint, KeyValuePair<Element, uint>>> lookupTable)
			: base(identity, serializedId, mergeId, touchCount, attributes, children, skipValidation, lookupTable)
		{
			this.summary = summary;
			this.remarks = remarks;
			this.tags = tags;
		}

		/// <summary>
		/// Copies all values of <see cref="NodeOrPatch"/> optionally replacing some.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		protected abstract NodeOrPatch WithCore(
			Optional<string> serializedId = default(Optional<string>),
			Optional<uint> mergeId = default(Optional<uint>),
			Optional<uint> touchCount = default(Optional<uint>),
			Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>));

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeOrPatch" /> class.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch(ReadContext reader)
			: base(reader)
		{
			// The reader yields the base element's fields first and then summary, remarks and
			// tags, so this must stay after the base constructor. WriteTo has to write in the same
			// order.
			InfoHelpers.ReadTaggedInfo(reader, out summary, out remarks, out tags);
		}

		/// <summary>
		/// Saves this object to the specified stream.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override void WriteTo(IWriteContext writer)
		{
			// The base fields are written before the tagged info because the reading constructor
			// consumes them in that order. Swapping these two calls would make saved documents
			// unreadable.
			base.WriteTo(writer);
			InfoHelpers.WriteTaggedInfo(this, writer);
		}

		/// <summary>
		/// Gets the remarks of the element.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public string Remarks => remarks;

		/// <summary>
		/// Gets the description of the element.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public string Summary => summary;

		/// <summary>
		/// Gets the tags of the element.
		/// </summary>
		/// <value>
		/// List of strings.
		/// </value>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public ImmutableArray<string> Tags => tags;

		private ImmutableArray<Pin> FPins;

		/// <summary>
		/// A default (uninitialized) ImmutableArray marks "not yet computed". This works because
		/// ComputePins always returns an initialized array, even when there are no children. Two
		/// threads may both compute it, but Children is immutable, so each stores an array with the
		/// same contents.
		/// </summary>
		public ImmutableArray<Pin> Pins => FPins.IsDefault ? this.FPins = this.ComputePins() : FPins;

		/// <summary>
		/// All input pins come first, then all output pins, each group in child order. For children
		/// [out A, in B, out C] the result is [B, A, C]. A pin for which both IsInput and IsOutput
		/// are true appears twice.
		/// </summary>
		private ImmutableArray<Pin> ComputePins()
		{
			// The builder is pooled. ToImmutableAndFree returns it to the pool, so it must not be
			// used after the return statement.
			var result = Pooled.GetArrayBuilder<Pin>();
			foreach (var item in Children)
				if (item is Pin pin && pin.IsInput)
					result.Value.Add(pin);

			foreach (var item in Children)
				if (item is Pin pin && pin.IsOutput)
					result.Value.Add(pin);
			return Pooled.ToImmutableAndFree(result);
		}

		private ImmutableArray<Pin> FInputs;

		/// <summary>
		/// The cache works the same way as Pins, with the default array as the "not computed"
		/// marker.
		/// </summary>
		public ImmutableArray<Pin> Inputs => FInputs.IsDefault ? this.FInputs = this.ComputeInputs() : FInputs;

		/// <summary>
		/// Input pins keep the order in which they appear among the children. Non-pin children are
		/// skipped.
		/// </summary>
		private ImmutableArray<Pin> ComputeInputs()
		{
			var result = Pooled.GetArrayBuilder<Pin>();
			foreach (var item in Children)
				if (item is Pin pin && pin.IsInput)
					result.Value.Add(pin);
			return Pooled.ToImmutableAndFree(result);
		}

		private ImmutableArray<Pin> FOutputs;

		/// <summary>
		/// The cache works the same way as Pins, with the default array as the "not computed"
		/// marker.
		/// </summary>
		public ImmutableArray<Pin> Outputs => FOutputs.IsDefault ? this.FOutputs = this.ComputeOutputs() : FOutputs;

		/// <summary>
		/// Output pins keep the order in which they appear among the children. A pin that is also
		/// an input is listed here as well.
		/// </summary>
		private ImmutableArray<Pin> ComputeOutputs()
		{
			var result = Pooled.GetArrayBuilder<Pin>();
			foreach (var item in Children)
				if (item is Pin pin && pin.IsOutput)
					result.Value.Add(pin);
			return Pooled.ToImmutableAndFree(result);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given an additional attribute at the end of the existing list of objects.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch AddAttribute(AttributeData value)
		{
			return (NodeOrPatch)base.AddAttribute(value);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given an additional set of attributes at the end of the existing list of objects.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch AddAttributes(IEnumerable<AttributeData> values)
		{
			return (NodeOrPatch)base.AddAttributes(values);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given an additional set of attributes at the end of the existing list of objects.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch AddAttributes(params AttributeData[] values)
		{
			return (NodeOrPatch)base.AddAttributes(values);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given an additional child at the end of the existing list of objects.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch AddChild(Element value)
		{
			return (NodeOrPatch)base.AddChild(value);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given an additional set of children at the end of the existing list of objects.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch AddChildren(IEnumerable<Element> values)
		{
			return (NodeOrPatch)base.AddChildren(values);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given an additional set of children at the end of the existing list of objects.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch AddChildren(params Element[] values)
		{
			return (NodeOrPatch)base.AddChildren(values);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given an additional element at the end of the existing list of objects.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch AddTag(string value)
		{
			// The tag is appended even if it is already present, so duplicates are kept.
			Optional<ImmutableArray<string>> newTags = this.tags.Add(value);
			return this.With(tags: newTags);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given a set of additional elements at the end of the existing list of objects.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch AddTags(params string[] values)
		{
			Optional<ImmutableArray<string>> newTags = this.tags.AddRange(values);
			return this.With(tags: newTags);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given a set of additional elements at the end of the existing list of objects.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch AddTags(IEnumerable<string> values)
		{
			Optional<ImmutableArray<string>> newTags = this.tags.AddRange(values);
			return this.With(tags: newTags);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance where all instances of the given value were removed from the list.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch RemoveAttribute(AttributeData value)
		{
			return (NodeOrPatch)base.RemoveAttribute(value);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with the items at the removed from the list.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch RemoveAttributes(params AttributeData[] values)
		{
			return (NodeOrPatch)base.RemoveAttributes(values);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with the items at the removed from the list.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch RemoveAttributes()
		{
			return (NodeOrPatch)base.RemoveAttributes();
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with the items at the removed from the list.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch RemoveAttributes(IEnumerable<AttributeData> values)
		{
			return (NodeOrPatch)base.RemoveAttributes(values);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance where all instances of the given value were removed from the list.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch RemoveChild(Element value)
		{
			return (NodeOrPatch)base.RemoveChild(value);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with the items at the removed from the list.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch RemoveChildren(params Element[] values)
		{
			return (NodeOrPatch)base.RemoveChildren(values);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with the items at the removed from the list.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch RemoveChildren()
		{
			return (NodeOrPatch)base.RemoveChildren();
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with the items at the removed from the list.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch RemoveChildren(IEnumerable<Element> values)
		{
			return (NodeOrPatch)base.RemoveChildren(values);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance where all instances of the given value were removed from the list.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch RemoveTag(string value)
		{
			// ImmutableArray.Remove drops only the first matching tag. Any later duplicates
			// remain.
			Optional<ImmutableArray<string>> newTags = this.tags.Remove(value);
			return this.With(tags: newTags);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with the items at the removed from the list.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch RemoveTags(IEnumerable<string> values)
		{
			Optional<ImmutableArray<string>> newTags = this.tags.RemoveRange(values);
			return this.With(tags: newTags);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with the items at the removed from the list.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch RemoveTags(params string[] values)
		{
			Optional<ImmutableArray<string>> newTags = this.tags.RemoveRange(values);
			return this.With(tags: newTags);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with the items at the removed from the list.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch RemoveTags()
		{
			Optional<ImmutableArray<string>> newTags = this.tags.Clear();
			return this.With(tags: newTags);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Node" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public virtual Node ToNode(Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<Rectangle2? > explicitBounds = default(Optional<Rectangle2? >), Optional<bool> autoConnect = default(Optional<bool>), Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>), Optional<NameAndVersion? > name = default(Optional<NameAndVersion? >), Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>), Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>), Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>), Optional<bool? > showCategoryOfNodeDefinition = default(Optional<bool? >), Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>), Optional<bool? > forwardAllNodesOfTypeDefinition = default(Optional<bool? >), Optional<HelpPriority? > helpFocus = default(Optional<HelpPriority? >))
		{
			// The existing instance is reused only when its runtime type is exactly Node. A
			// subclass of Node is always rebuilt as a plain Node, so it loses any subclass-only
			// state.
			var __this = this as Node;
			if (__this != null && GetType().Equals(typeof(Node)))
			{
				// An undefined Optional means "keep the current value", so it never forces a
				// rebuild. ImmutableArray-valued arguments such as interfaces compare by
				// underlying array reference. An array with equal contents but a different backing
				// store counts as a change and produces a new instance.
				if (!nodeReference.IsDefined || nodeReference.Value == __this.NodeReference)
				{
					if (!bounds.IsDefined || bounds.Value == __this.Bounds)
					{
						if (!explicitBounds.IsDefined || explicitBounds.Value == __this.ExplicitBounds)
						{
							if (!autoConnect.IsDefined || autoConnect.Value == __this.AutoConnect)
							{
								if (!typeAnnotation.IsDefined || typeAnnotation.Value == __this.TypeAnnotation)
								{
									if (!name.IsDefined || name.Value == __this.Name)
									{
										if (!category.IsDefined || category.Value == __this.Category)
										{
											if (!aspects.IsDefined || aspects.Value == __this.Aspects)
											{
												if (!structureOfTypeDefinition.IsDefined || structureOfTypeDefinition.Value == __this.StructureOfTypeDefinition)
												{
													if (!showCategoryOfNodeDefinition.IsDefined || showCategoryOfNodeDefinition.Value == __this.ShowCategoryOfNodeDefinition)
													{
														if (!interfaces.IsDefined || interfaces.Value == __this.Interfaces)
														{
															if (!forwardAllNodesOfTypeDefinition.IsDefined || forwardAllNodesOfTypeDefinition.Value == __this.ForwardAllNodesOfTypeDefinition)
															{
																if (!helpFocus.IsDefined || helpFocus.Value == __this.HelpFocus)
																{
																	return __this;
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Every shared field is carried over and the current Identity is passed along. The
			// converted object therefore keeps this element's identity, and the graph still treats
			// it as the same element.
			return Node.CreateWithIdentity(
				ImmutableObjectGraph.Optional.For<string>(SerializedId),
				ImmutableObjectGraph.Optional.For<uint>(MergeId),
				ImmutableObjectGraph.Optional.For<uint>(TouchCount),
				ImmutableObjectGraph.Optional.For<ImmutableArray<AttributeData>>(Attributes),
				ImmutableObjectGraph.Optional.For<ImmutableArray<Element>>(Children),
				ImmutableObjectGraph.Optional.For<string>(Summary),
				ImmutableObjectGraph.Optional.For<string>(Remarks),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(Tags),
				nodeReference,
				bounds,
				explicitBounds,
				autoConnect,
				typeAnnotation,
				name,
				category,
				aspects,
				structureOfTypeDefinition,
				showCategoryOfNodeDefinition,
				interfaces,
				forwardAllNodesOfTypeDefinition,
				helpFocus,
				ImmutableObjectGraph.Optional.For<uint>((uint)this.Identity)
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Node" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override Node ToNode(
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>),
			Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
			Optional<Rectangle2? > explicitBounds = default(Optional<Rectangle2? >),
			Optional<bool> autoConnect = default(Optional<bool>),
			Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>),
			Optional<NameAndVersion? > name = default(Optional<NameAndVersion? >),
			Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>),
			Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>),
			Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>),
			Optional<bool? > showCategoryOfNodeDefinition = default(Optional<bool? >),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>),
			Optional<bool? > forwardAllNodesOfTypeDefinition = default(Optional<bool? >),
			Optional<HelpPriority? > helpFocus = default(Optional<HelpPriority? >)
		)
		{
			// Fields the caller left undefined are filled with the current values. The base
			// overload then sees defined values that equal the current ones, so it can still
			// return this instance unchanged.
			return base.ToNode(
				ImmutableObjectGraph.Optional.For<string>(summary.GetValueOrDefault(Summary)),
				ImmutableObjectGraph.Optional.For<string>(remarks.GetValueOrDefault(Remarks)),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(tags.GetValueOrDefault(Tags)),
				nodeReference,
				bounds,
				explicitBounds,
				autoConnect,
				typeAnnotation,
				name,
				category,
				aspects,
				structureOfTypeDefinition,
				showCategoryOfNodeDefinition,
				interfaces,
				forwardAllNodesOfTypeDefinition,
				helpFocus
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Node" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override Node ToNode(
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>),
			Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
			Optional<Rectangle2? > explicitBounds = default(Optional<Rectangle2? >),
			Optional<bool> autoConnect = default(Optional<bool>),
			Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>),
			Optional<NameAndVersion? > name = default(Optional<NameAndVersion? >),
			Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>),
			Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>),
			Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>),
			Optional<bool? > showCategoryOfNodeDefinition = default(Optional<bool? >),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>),
			Optional<bool? > forwardAllNodesOfTypeDefinition = default(Optional<bool? >),
			Optional<HelpPriority? > helpFocus = default(Optional<HelpPriority? >)
		)
		{
			// This does the same as the overload above, and also defaults children to the current
			// Children.
			return base.ToNode(
				ImmutableObjectGraph.Optional.For<ImmutableArray<Element>>(children.GetValueOrDefault(Children)),
				ImmutableObjectGraph.Optional.For<string>(summary.GetValueOrDefault(Summary)),
				ImmutableObjectGraph.Optional.For<string>(remarks.GetValueOrDefault(Remarks)),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(tags.GetValueOrDefault(Tags)),
				nodeReference,
				bounds,
				explicitBounds,
				autoConnect,
				typeAnnotation,
				name,
				category,
				aspects,
				structureOfTypeDefinition,
				showCategoryOfNodeDefinition,
				interfaces,
				forwardAllNodesOfTypeDefinition,
				helpFocus
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Node47" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override Node47 ToNode47(
			ChoiceBasedNodeReference nodeReference,
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
			Optional<bool> exposePins = default(Optional<bool>)
		)
		{
			// nodeReference is required here, so unlike the other optional fields it is always
			// passed through and compared.
			return base.ToNode47(
				nodeReference,
				ImmutableObjectGraph.Optional.For<string>(summary.GetValueOrDefault(Summary)),
				ImmutableObjectGraph.Optional.For<string>(remarks.GetValueOrDefault(Remarks)),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(tags.GetValueOrDefault(Tags)),
				bounds,
				exposePins
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Node47" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override Node47 ToNode47(
			ChoiceBasedNodeReference nodeReference,
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
			Optional<bool> exposePins = default(Optional<bool>)
		)
		{
			// Undefined children, summary, remarks and tags fall back to the current values before
			// delegating.
			return base.ToNode47(
				nodeReference,
				ImmutableObjectGraph.Optional.For<ImmutableArray<Element>>(children.GetValueOrDefault(Children)),
				ImmutableObjectGraph.Optional.For<string>(summary.GetValueOrDefault(Summary)),
				ImmutableObjectGraph.Optional.For<string>(remarks.GetValueOrDefault(Remarks)),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(tags.GetValueOrDefault(Tags)),
				bounds,
				exposePins
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Node47" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public virtual Node47 ToNode47(ChoiceBasedNodeReference nodeReference, Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<bool> exposePins = default(Optional<bool>))
		{
			// The instance is reused only when its runtime type is exactly Node47.
			var __this = this as Node47;
			if (__this != null && GetType().Equals(typeof(Node47)))
			{
				// nodeReference is not optional in this overload, so it is always compared. A
				// different reference always yields a new Node47.
				if (nodeReference == __this.NodeReference)
				{
					if (!bounds.IsDefined || bounds.Value == __this.Bounds)
					{
						if (!exposePins.IsDefined || exposePins.Value == __this.ExposePins)
						{
							return __this;
						}
					}
				}
			}
			// Here nodeReference comes first in the argument list, unlike the other
			// CreateWithIdentity calls. The current Identity is carried over.
			return Node47.CreateWithIdentity(
				nodeReference,
				ImmutableObjectGraph.Optional.For<string>(SerializedId),
				ImmutableObjectGraph.Optional.For<uint>(MergeId),
				ImmutableObjectGraph.Optional.For<uint>(TouchCount),
				ImmutableObjectGraph.Optional.For<ImmutableArray<AttributeData>>(Attributes),
				ImmutableObjectGraph.Optional.For<ImmutableArray<Element>>(Children),
				ImmutableObjectGraph.Optional.For<string>(Summary),
				ImmutableObjectGraph.Optional.For<string>(Remarks),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(Tags),
				bounds,
				exposePins,
				ImmutableObjectGraph.Optional.For<uint>((uint)this.Identity)
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Patch" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public virtual Patch ToPatch(Optional<ImmutableHashSet<uint> > participatingElements = default(Optional<ImmutableHashSet<uint> >), Optional<bool> isGeneric = default(Optional<bool>), Optional<ImmutableArray<string>> explicitTypeParameters = default(Optional<ImmutableArray<string>>), Optional<bool> sortPinsByX = default(Optional<bool>), Optional<bool> isDebug = default(Optional<bool>), Optional<NameAndVersion> name = default(Optional<NameAndVersion>))
		{
			// The instance is reused only for an exact Patch. Subclasses are converted into a new
			// plain Patch.
			var __this = this as Patch;
			if (__this != null && GetType().Equals(typeof(Patch)))
			{
				// participatingElements is compared by reference. A new set with the same members
				// still produces a new instance.
				if (!participatingElements.IsDefined || participatingElements.Value == __this.ParticipatingElements)
				{
					if (!isGeneric.IsDefined || isGeneric.Value == __this.IsGeneric)
					{
						if (!explicitTypeParameters.IsDefined || explicitTypeParameters.Value == __this.ExplicitTypeParameters)
						{
							if (!sortPinsByX.IsDefined || sortPinsByX.Value == __this.SortPinsByX)
							{
								if (!isDebug.IsDefined || isDebug.Value == __this.IsDebug)
								{
									if (!name.IsDefined || name.Value == __this.Name)
									{
										return __this;
									}
								}
							}
						}
					}
				}
			}
			// Shared fields and Identity are copied from this element. Only the Patch-specific
			// arguments come from the caller.
			return Patch.CreateWithIdentity(
				ImmutableObjectGraph.Optional.For<string>(SerializedId),
				ImmutableObjectGraph.Optional.For<uint>(MergeId),
				ImmutableObjectGraph.Optional.For<uint>(TouchCount),
				ImmutableObjectGraph.Optional.For<ImmutableArray<AttributeData>>(Attributes),
				ImmutableObjectGraph.Optional.For<ImmutableArray<Element>>(Children),
				ImmutableObjectGraph.Optional.For<string>(Summary),
				ImmutableObjectGraph.Optional.For<string>(Remarks),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(Tags),
				participatingElements,
				isGeneric,
				explicitTypeParameters,
				sortPinsByX,
				isDebug,
				name,
				ImmutableObjectGraph.Optional.For<uint>((uint)this.Identity)
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Patch" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override Patch ToPatch(
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<ImmutableHashSet<uint> > participatingElements = default(Optional<ImmutableHashSet<uint> >),
			Optional<bool> isGeneric = default(Optional<bool>),
			Optional<ImmutableArray<string>> explicitTypeParameters = default(Optional<ImmutableArray<string>>),
			Optional<bool> sortPinsByX = default(Optional<bool>),
			Optional<bool> isDebug = default(Optional<bool>),
			Optional<NameAndVersion> name = default(Optional<NameAndVersion>)
		)
		{
			// Undefined summary, remarks and tags default to the current values, so the reuse
			// check in the base can still succeed.
			return base.ToPatch(
				ImmutableObjectGraph.Optional.For<string>(summary.GetValueOrDefault(Summary)),
				ImmutableObjectGraph.Optional.For<string>(remarks.GetValueOrDefault(Remarks)),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(tags.GetValueOrDefault(Tags)),
				participatingElements,
				isGeneric,
				explicitTypeParameters,
				sortPinsByX,
				isDebug,
				name
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Patch" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override Patch ToPatch(
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<ImmutableHashSet<uint> > participatingElements = default(Optional<ImmutableHashSet<uint> >),
			Optional<bool> isGeneric = default(Optional<bool>),
			Optional<ImmutableArray<string>> explicitTypeParameters = default(Optional<ImmutableArray<string>>),
			Optional<bool> sortPinsByX = default(Optional<bool>),
			Optional<bool> isDebug = default(Optional<bool>),
			Optional<NameAndVersion> name = default(Optional<NameAndVersion>)
		)
		{
			// Children also default to the current value before delegating.
			return base.ToPatch(
				ImmutableObjectGraph.Optional.For<ImmutableArray<Element>>(children.GetValueOrDefault(Children)),
				ImmutableObjectGraph.Optional.For<string>(summary.GetValueOrDefault(Summary)),
				ImmutableObjectGraph.Optional.For<string>(remarks.GetValueOrDefault(Remarks)),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(tags.GetValueOrDefault(Tags)),
				participatingElements,
				isGeneric,
				explicitTypeParameters,
				sortPinsByX,
				isDebug,
				name
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Patch38" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override Patch38 ToPatch38(
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<NameAndVersion> name = default(Optional<NameAndVersion>),
			Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>),
			Optional<TaggedInfo55> info = default(Optional<TaggedInfo55>),
			Optional<ImmutableHashSet<uint> > participatingElements = default(Optional<ImmutableHashSet<uint> >),
			Optional<bool> isGeneric = default(Optional<bool>),
			Optional<bool> isFragment = default(Optional<bool>),
			Optional<bool> hasStateOutput = default(Optional<bool>),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>)
		)
		{
			// Undefined tagged-info fields are replaced with the current values before delegating.
			return base.ToPatch38(
				ImmutableObjectGraph.Optional.For<string>(summary.GetValueOrDefault(Summary)),
				ImmutableObjectGraph.Optional.For<string>(remarks.GetValueOrDefault(Remarks)),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(tags.GetValueOrDefault(Tags)),
				name,
				category,
				info,
				participatingElements,
				isGeneric,
				isFragment,
				hasStateOutput,
				interfaces
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Patch38" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override Patch38 ToPatch38(
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<NameAndVersion> name = default(Optional<NameAndVersion>),
			Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>),
			Optional<TaggedInfo55> info = default(Optional<TaggedInfo55>),
			Optional<ImmutableHashSet<uint> > participatingElements = default(Optional<ImmutableHashSet<uint> >),
			Optional<bool> isGeneric = default(Optional<bool>),
			Optional<bool> isFragment = default(Optional<bool>),
			Optional<bool> hasStateOutput = default(Optional<bool>),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>)
		)
		{
			// Children, summary, remarks and tags default to the current values.
			return base.ToPatch38(
				ImmutableObjectGraph.Optional.For<ImmutableArray<Element>>(children.GetValueOrDefault(Children)),
				ImmutableObjectGraph.Optional.For<string>(summary.GetValueOrDefault(Summary)),
				ImmutableObjectGraph.Optional.For<string>(remarks.GetValueOrDefault(Remarks)),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(tags.GetValueOrDefault(Tags)),
				name,
				category,
				info,
				participatingElements,
				isGeneric,
				isFragment,
				hasStateOutput,
				interfaces
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Patch38" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public virtual Patch38 ToPatch38(Optional<NameAndVersion> name = default(Optional<NameAndVersion>), Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>), Optional<TaggedInfo55> info = default(Optional<TaggedInfo55>), Optional<ImmutableHashSet<uint> > participatingElements = default(Optional<ImmutableHashSet<uint> >), Optional<bool> isGeneric = default(Optional<bool>), Optional<bool> isFragment = default(Optional<bool>), Optional<bool> hasStateOutput = default(Optional<bool>), Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>))
		{
			// The instance is reused only when its runtime type is exactly Patch38.
			var __this = this as Patch38;
			if (__this != null && GetType().Equals(typeof(Patch38)))
			{
				if (!name.IsDefined || name.Value == __this.Name)
				{
					if (!category.IsDefined || category.Value == __this.Category)
					{
						// info is compared with ==, which may be reference equality depending on
						// how TaggedInfo55 defines it.
						if (!info.IsDefined || info.Value == __this.Info)
						{
							if (!participatingElements.IsDefined || participatingElements.Value == __this.ParticipatingElements)
							{
								if (!isGeneric.IsDefined || isGeneric.Value == __this.IsGeneric)
								{
									if (!isFragment.IsDefined || isFragment.Value == __this.IsFragment)
									{
										if (!hasStateOutput.IsDefined || hasStateOutput.Value == __this.HasStateOutput)
										{
											if (!interfaces.IsDefined || interfaces.Value == __this.Interfaces)
											{
												return __this;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// The current Identity is kept, so the rebuilt Patch38 stands in for this element.
			return Patch38.CreateWithIdentity(
				ImmutableObjectGraph.Optional.For<string>(SerializedId),
				ImmutableObjectGraph.Optional.For<uint>(MergeId),
				ImmutableObjectGraph.Optional.For<uint>(TouchCount),
				ImmutableObjectGraph.Optional.For<ImmutableArray<AttributeData>>(Attributes),
				ImmutableObjectGraph.Optional.For<ImmutableArray<Element>>(Children),
				ImmutableObjectGraph.Optional.For<string>(Summary),
				ImmutableObjectGraph.Optional.For<string>(Remarks),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(Tags),
				name,
				category,
				info,
				participatingElements,
				isGeneric,
				isFragment,
				hasStateOutput,
				interfaces,
				ImmutableObjectGraph.Optional.For<uint>((uint)this.Identity)
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Patch47" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public virtual Patch47 ToPatch47(Optional<NameAndVersion> name = default(Optional<NameAndVersion>), Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>), Optional<TaggedInfo55> info = default(Optional<TaggedInfo55>), Optional<ImmutableHashSet<uint> > participatingElements = default(Optional<ImmutableHashSet<uint> >), Optional<bool> isGeneric = default(Optional<bool>), Optional<bool> sortPinsByX = default(Optional<bool>), Optional<bool> isExplicitlyHidden = default(Optional<bool>), Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>))
		{
			// The instance is reused only when its runtime type is exactly Patch47.
			var __this = this as Patch47;
			if (__this != null && GetType().Equals(typeof(Patch47)))
			{
				if (!name.IsDefined || name.Value == __this.Name)
				{
					if (!category.IsDefined || category.Value == __this.Category)
					{
						if (!info.IsDefined || info.Value == __this.Info)
						{
							if (!participatingElements.IsDefined || participatingElements.Value == __this.ParticipatingElements)
							{
								if (!isGeneric.IsDefined || isGeneric.Value == __this.IsGeneric)
								{
									if (!sortPinsByX.IsDefined || sortPinsByX.Value == __this.SortPinsByX)
									{
										if (!isExplicitlyHidden.IsDefined || isExplicitlyHidden.Value == __this.IsExplicitlyHidden)
										{
											if (!interfaces.IsDefined || interfaces.Value == __this.Interfaces)
											{
												return __this;
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// All shared fields and Identity are carried over from this instance.
			return Patch47.CreateWithIdentity(
				ImmutableObjectGraph.Optional.For<string>(SerializedId),
				ImmutableObjectGraph.Optional.For<uint>(MergeId),
				ImmutableObjectGraph.Optional.For<uint>(TouchCount),
				ImmutableObjectGraph.Optional.For<ImmutableArray<AttributeData>>(Attributes),
				ImmutableObjectGraph.Optional.For<ImmutableArray<Element>>(Children),
				ImmutableObjectGraph.Optional.For<string>(Summary),
				ImmutableObjectGraph.Optional.For<string>(Remarks),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(Tags),
				name,
				category,
				info,
				participatingElements,
				isGeneric,
				sortPinsByX,
				isExplicitlyHidden,
				interfaces,
				ImmutableObjectGraph.Optional.For<uint>((uint)this.Identity)
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Patch47" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override Patch47 ToPatch47(
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<NameAndVersion> name = default(Optional<NameAndVersion>),
			Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>),
			Optional<TaggedInfo55> info = default(Optional<TaggedInfo55>),
			Optional<ImmutableHashSet<uint> > participatingElements = default(Optional<ImmutableHashSet<uint> >),
			Optional<bool> isGeneric = default(Optional<bool>),
			Optional<bool> sortPinsByX = default(Optional<bool>),
			Optional<bool> isExplicitlyHidden = default(Optional<bool>),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>)
		)
		{
			// Children and the tagged-info fields default to the current values.
			return base.ToPatch47(
				ImmutableObjectGraph.Optional.For<ImmutableArray<Element>>(children.GetValueOrDefault(Children)),
				ImmutableObjectGraph.Optional.For<string>(summary.GetValueOrDefault(Summary)),
				ImmutableObjectGraph.Optional.For<string>(remarks.GetValueOrDefault(Remarks)),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(tags.GetValueOrDefault(Tags)),
				name,
				category,
				info,
				participatingElements,
				isGeneric,
				sortPinsByX,
				isExplicitlyHidden,
				interfaces
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Patch47" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override Patch47 ToPatch47(
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<NameAndVersion> name = default(Optional<NameAndVersion>),
			Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>),
			Optional<TaggedInfo55> info = default(Optional<TaggedInfo55>),
			Optional<ImmutableHashSet<uint> > participatingElements = default(Optional<ImmutableHashSet<uint> >),
			Optional<bool> isGeneric = default(Optional<bool>),
			Optional<bool> sortPinsByX = default(Optional<bool>),
			Optional<bool> isExplicitlyHidden = default(Optional<bool>),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>)
		)
		{
			// Undefined summary, remarks and tags default to the current values before delegating.
			return base.ToPatch47(
				ImmutableObjectGraph.Optional.For<string>(summary.GetValueOrDefault(Summary)),
				ImmutableObjectGraph.Optional.For<string>(remarks.GetValueOrDefault(Remarks)),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(tags.GetValueOrDefault(Tags)),
				name,
				category,
				info,
				participatingElements,
				isGeneric,
				sortPinsByX,
				isExplicitlyHidden,
				interfaces
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="ProcessDefinition" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override ProcessDefinition ToProcessDefinition(
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>),
			Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
			Optional<Rectangle2? > explicitBounds = default(Optional<Rectangle2? >),
			Optional<bool> autoConnect = default(Optional<bool>),
			Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>),
			Optional<NameAndVersion? > name = default(Optional<NameAndVersion? >),
			Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>),
			Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>),
			Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>),
			Optional<bool? > showCategoryOfNodeDefinition = default(Optional<bool? >),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>),
			Optional<bool? > forwardAllNodesOfTypeDefinition = default(Optional<bool? >),
			Optional<HelpPriority? > helpFocus = default(Optional<HelpPriority? >),
			Optional<bool> hasStateOut = default(Optional<bool>),
			Optional<bool> isHidden = default(Optional<bool>)
		)
		{
			// Children, summary, remarks and tags default to the current values. All other
			// arguments pass through unchanged.
			return base.ToProcessDefinition(
				ImmutableObjectGraph.Optional.For<ImmutableArray<Element>>(children.GetValueOrDefault(Children)),
				ImmutableObjectGraph.Optional.For<string>(summary.GetValueOrDefault(Summary)),
				ImmutableObjectGraph.Optional.For<string>(remarks.GetValueOrDefault(Remarks)),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(tags.GetValueOrDefault(Tags)),
				nodeReference,
				bounds,
				explicitBounds,
				autoConnect,
				typeAnnotation,
				name,
				category,
				aspects,
				structureOfTypeDefinition,
				showCategoryOfNodeDefinition,
				interfaces,
				forwardAllNodesOfTypeDefinition,
				helpFocus,
				hasStateOut,
				isHidden
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="ProcessDefinition" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override ProcessDefinition ToProcessDefinition(
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>),
			Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
			Optional<Rectangle2? > explicitBounds = default(Optional<Rectangle2? >),
			Optional<bool> autoConnect = default(Optional<bool>),
			Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>),
			Optional<NameAndVersion? > name = default(Optional<NameAndVersion? >),
			Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>),
			Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>),
			Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>),
			Optional<bool? > showCategoryOfNodeDefinition = default(Optional<bool? >),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>),
			Optional<bool? > forwardAllNodesOfTypeDefinition = default(Optional<bool? >),
			Optional<HelpPriority? > helpFocus = default(Optional<HelpPriority? >),
			Optional<bool> hasStateOut = default(Optional<bool>),
			Optional<bool> isHidden = default(Optional<bool>)
		)
		{
			// Undefined summary, remarks and tags default to the current values before delegating.
			return base.ToProcessDefinition(
				ImmutableObjectGraph.Optional.For<string>(summary.GetValueOrDefault(Summary)),
				ImmutableObjectGraph.Optional.For<string>(remarks.GetValueOrDefault(Remarks)),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(tags.GetValueOrDefault(Tags)),
				nodeReference,
				bounds,
				explicitBounds,
				autoConnect,
				typeAnnotation,
				name,
				category,
				aspects,
				structureOfTypeDefinition,
				showCategoryOfNodeDefinition,
				interfaces,
				forwardAllNodesOfTypeDefinition,
				helpFocus,
				hasStateOut,
				isHidden
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="ProcessDefinition" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public virtual ProcessDefinition ToProcessDefinition(Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<Rectangle2? > explicitBounds = default(Optional<Rectangle2? >), Optional<bool> autoConnect = default(Optional<bool>), Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>), Optional<NameAndVersion? > name = default(Optional<NameAndVersion? >), Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>), Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>), Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>), Optional<bool? > showCategoryOfNodeDefinition = default(Optional<bool? >), Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>), Optional<bool? > forwardAllNodesOfTypeDefinition = default(Optional<bool? >), Optional<HelpPriority? > helpFocus = default(Optional<HelpPriority? >), Optional<bool> hasStateOut = default(Optional<bool>), Optional<bool> isHidden = default(Optional<bool>))
		{
			// The instance is reused only for an exact ProcessDefinition. Every defined argument
			// must equal the current value.
			var __this = this as ProcessDefinition;
			if (__this != null && GetType().Equals(typeof(ProcessDefinition)))
			{
				if (!nodeReference.IsDefined || nodeReference.Value == __this.NodeReference)
				{
					if (!bounds.IsDefined || bounds.Value == __this.Bounds)
					{
						if (!explicitBounds.IsDefined || explicitBounds.Value == __this.ExplicitBounds)
						{
							if (!autoConnect.IsDefined || autoConnect.Value == __this.AutoConnect)
							{
								if (!typeAnnotation.IsDefined || typeAnnotation.Value == __this.TypeAnnotation)
								{
									if (!name.IsDefined || name.Value == __this.Name)
									{
										if (!category.IsDefined || category.Value == __this.Category)
										{
											if (!aspects.IsDefined || aspects.Value == __this.Aspects)
											{
												if (!structureOfTypeDefinition.IsDefined || structureOfTypeDefinition.Value == __this.StructureOfTypeDefinition)
												{
													if (!showCategoryOfNodeDefinition.IsDefined || showCategoryOfNodeDefinition.Value == __this.ShowCategoryOfNodeDefinition)
													{
														if (!interfaces.IsDefined || interfaces.Value == __this.Interfaces)
														{
															if (!forwardAllNodesOfTypeDefinition.IsDefined || forwardAllNodesOfTypeDefinition.Value == __this.ForwardAllNodesOfTypeDefinition)
															{
																if (!helpFocus.IsDefined || helpFocus.Value == __this.HelpFocus)
																{
																	if (!hasStateOut.IsDefined || hasStateOut.Value == __this.HasStateOut)
																	{
																		if (!isHidden.IsDefined || isHidden.Value == __this.IsHidden)
																		{
																			return __this;
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// The current Identity is carried over, and hasStateOut and isHidden are passed as
			// given.
			return ProcessDefinition.CreateWithIdentity(
				ImmutableObjectGraph.Optional.For<string>(SerializedId),
				ImmutableObjectGraph.Optional.For<uint>(MergeId),
				ImmutableObjectGraph.Optional.For<uint>(TouchCount),
				ImmutableObjectGraph.Optional.For<ImmutableArray<AttributeData>>(Attributes),
				ImmutableObjectGraph.Optional.For<ImmutableArray<Element>>(Children),
				ImmutableObjectGraph.Optional.For<string>(Summary),
				ImmutableObjectGraph.Optional.For<string>(Remarks),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(Tags),
				nodeReference,
				bounds,
				explicitBounds,
				autoConnect,
				typeAnnotation,
				name,
				category,
				aspects,
				structureOfTypeDefinition,
				showCategoryOfNodeDefinition,
				interfaces,
				forwardAllNodesOfTypeDefinition,
				helpFocus,
				hasStateOut,
				isHidden,
				ImmutableObjectGraph.Optional.For<uint>((uint)this.Identity)
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Solution" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public virtual Solution ToSolution(Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<Rectangle2? > explicitBounds = default(Optional<Rectangle2? >), Optional<bool> autoConnect = default(Optional<bool>), Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>), Optional<NameAndVersion? > name = default(Optional<NameAndVersion? >), Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>), Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>), Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>), Optional<bool? > showCategoryOfNodeDefinition = default(Optional<bool? >), Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>), Optional<bool? > forwardAllNodesOfTypeDefinition = default(Optional<bool? >), Optional<HelpPriority? > helpFocus = default(Optional<HelpPriority? >), Optional<VL.Lang.LockFileResolver> lockFileResolver = default(Optional<VL.Lang.LockFileResolver>), Optional<ImmutableHashSet<string> > packageIds = default(Optional<ImmutableHashSet<string> >), Optional<VL.Lang.Packages.PackageCompiler> packageCompiler = default(Optional<VL.Lang.Packages.PackageCompiler>))
		{
			// The instance is reused only for an exact Solution. lockFileResolver and
			// packageCompiler compare with ==, which is reference equality unless those types
			// overload it.
			var __this = this as Solution;
			if (__this != null && GetType().Equals(typeof(Solution)))
			{
				if (!nodeReference.IsDefined || nodeReference.Value == __this.NodeReference)
				{
					if (!bounds.IsDefined || bounds.Value == __this.Bounds)
					{
						if (!explicitBounds.IsDefined || explicitBounds.Value == __this.ExplicitBounds)
						{
							if (!autoConnect.IsDefined || autoConnect.Value == __this.AutoConnect)
							{
								if (!typeAnnotation.IsDefined || typeAnnotation.Value == __this.TypeAnnotation)
								{
									if (!name.IsDefined || name.Value == __this.Name)
									{
										if (!category.IsDefined || category.Value == __this.Category)
										{
											if (!aspects.IsDefined || aspects.Value == __this.Aspects)
											{
												if (!structureOfTypeDefinition.IsDefined || structureOfTypeDefinition.Value == __this.StructureOfTypeDefinition)
												{
													if (!showCategoryOfNodeDefinition.IsDefined || showCategoryOfNodeDefinition.Value == __this.ShowCategoryOfNodeDefinition)
													{
														if (!interfaces.IsDefined || interfaces.Value == __this.Interfaces)
														{
															if (!forwardAllNodesOfTypeDefinition.IsDefined || forwardAllNodesOfTypeDefinition.Value == __this.ForwardAllNodesOfTypeDefinition)
															{
																if (!helpFocus.IsDefined || helpFocus.Value == __this.HelpFocus)
																{
																	if (!lockFileResolver.IsDefined || lockFileResolver.Value == __this.LockFileResolver)
																	{
																		// packageIds is an immutable set compared by
																		// reference. A rebuilt set with the same ids counts
																		// as a change.
																		if (!packageIds.IsDefined || packageIds.Value == __this.PackageIds)
																		{
																			if (!packageCompiler.IsDefined || packageCompiler.Value == __this.PackageCompiler)
																			{
																				return __this;
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// The current Identity is carried over into the new Solution.
			return Solution.CreateWithIdentity(
				ImmutableObjectGraph.Optional.For<string>(SerializedId),
				ImmutableObjectGraph.Optional.For<uint>(MergeId),
				ImmutableObjectGraph.Optional.For<uint>(TouchCount),
				ImmutableObjectGraph.Optional.For<ImmutableArray<AttributeData>>(Attributes),
				ImmutableObjectGraph.Optional.For<ImmutableArray<Element>>(Children),
				ImmutableObjectGraph.Optional.For<string>(Summary),
				ImmutableObjectGraph.Optional.For<string>(Remarks),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(Tags),
				nodeReference,
				bounds,
				explicitBounds,
				autoConnect,
				typeAnnotation,
				name,
				category,
				aspects,
				structureOfTypeDefinition,
				showCategoryOfNodeDefinition,
				interfaces,
				forwardAllNodesOfTypeDefinition,
				helpFocus,
				lockFileResolver,
				packageIds,
				packageCompiler,
				ImmutableObjectGraph.Optional.For<uint>((uint)this.Identity)
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Solution" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override Solution ToSolution(
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>),
			Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
			Optional<Rectangle2? > explicitBounds = default(Optional<Rectangle2? >),
			Optional<bool> autoConnect = default(Optional<bool>),
			Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>),
			Optional<NameAndVersion? > name = default(Optional<NameAndVersion? >),
			Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>),
			Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>),
			Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>),
			Optional<bool? > showCategoryOfNodeDefinition = default(Optional<bool? >),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>),
			Optional<bool? > forwardAllNodesOfTypeDefinition = default(Optional<bool? >),
			Optional<HelpPriority? > helpFocus = default(Optional<HelpPriority? >),
			Optional<VL.Lang.LockFileResolver> lockFileResolver = default(Optional<VL.Lang.LockFileResolver>),
			Optional<ImmutableHashSet<string> > packageIds = default(Optional<ImmutableHashSet<string> >),
			Optional<VL.Lang.Packages.PackageCompiler> packageCompiler = default(Optional<VL.Lang.Packages.PackageCompiler>)
		)
		{
			// Undefined summary, remarks and tags default to the current values before delegating.
			return base.ToSolution(
				ImmutableObjectGraph.Optional.For<string>(summary.GetValueOrDefault(Summary)),
				ImmutableObjectGraph.Optional.For<string>(remarks.GetValueOrDefault(Remarks)),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(tags.GetValueOrDefault(Tags)),
				nodeReference,
				bounds,
				explicitBounds,
				autoConnect,
				typeAnnotation,
				name,
				category,
				aspects,
				structureOfTypeDefinition,
				showCategoryOfNodeDefinition,
				interfaces,
				forwardAllNodesOfTypeDefinition,
				helpFocus,
				lockFileResolver,
				packageIds,
				packageCompiler
			);
		}

		/// <summary>
		/// Produces a new instance of the <see cref="Solution" /> class possibly with different values for some of the properties.
		/// </summary>
		/// <remarks>
		/// If all the provided values are already the same as the ones in this instance, then this instance is returned.
		/// </remarks>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public override Solution ToSolution(
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>),
			Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
			Optional<Rectangle2? > explicitBounds = default(Optional<Rectangle2? >),
			Optional<bool> autoConnect = default(Optional<bool>),
			Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>),
			Optional<NameAndVersion? > name = default(Optional<NameAndVersion? >),
			Optional<VL.Lang.Symbols.Category> category = default(Optional<VL.Lang.Symbols.Category>),
			Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>),
			Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>),
			Optional<bool? > showCategoryOfNodeDefinition = default(Optional<bool? >),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>),
			Optional<bool? > forwardAllNodesOfTypeDefinition = default(Optional<bool? >),
			Optional<HelpPriority? > helpFocus = default(Optional<HelpPriority? >),
			Optional<VL.Lang.LockFileResolver> lockFileResolver = default(Optional<VL.Lang.LockFileResolver>),
			Optional<ImmutableHashSet<string> > packageIds = default(Optional<ImmutableHashSet<string> >),
			Optional<VL.Lang.Packages.PackageCompiler> packageCompiler = default(Optional<VL.Lang.Packages.PackageCompiler>)
		)
		{
			// Children and the tagged-info fields default to the current values.
			return base.ToSolution(
				ImmutableObjectGraph.Optional.For<ImmutableArray<Element>>(children.GetValueOrDefault(Children)),
				ImmutableObjectGraph.Optional.For<string>(summary.GetValueOrDefault(Summary)),
				ImmutableObjectGraph.Optional.For<string>(remarks.GetValueOrDefault(Remarks)),
				ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(tags.GetValueOrDefault(Tags)),
				nodeReference,
				bounds,
				explicitBounds,
				autoConnect,
				typeAnnotation,
				name,
				category,
				aspects,
				structureOfTypeDefinition,
				showCategoryOfNodeDefinition,
				interfaces,
				forwardAllNodesOfTypeDefinition,
				helpFocus,
				lockFileResolver,
				packageIds,
				packageCompiler
			);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with some of the values replaced.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch With(
			Optional<string> serializedId = default(Optional<string>),
			Optional<uint> mergeId = default(Optional<uint>),
			Optional<uint> touchCount = default(Optional<uint>),
			Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>))
		{
			// WithCore is implemented by the concrete subclass, so the result keeps this object's
			// runtime type.
			return WithCore(serializedId, mergeId, touchCount, attributes, children, summary, remarks, tags);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given a new list to use instead of the existing one.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch WithAttributes(ImmutableArray<AttributeData> value)
		{
			return (NodeOrPatch)base.WithAttributes(value);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given a new list to use instead of the existing one.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch WithAttributes(IEnumerable<AttributeData> values)
		{
			return (NodeOrPatch)base.WithAttributes(values);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given a new list to use instead of the existing one.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch WithAttributes(params AttributeData[] values)
		{
			return (NodeOrPatch)base.WithAttributes(values);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given a new list to use instead of the existing one.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch WithChildren(ImmutableArray<Element> value)
		{
			return (NodeOrPatch)base.WithChildren(value);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given a new list to use instead of the existing one.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch WithChildren(IEnumerable<Element> values)
		{
			return (NodeOrPatch)base.WithChildren(values);
		}

		/// <summary>
		/// Provides a new <see cref="NodeOrPatch" /> given a new list to use instead of the existing one.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch WithChildren(params Element[] values)
		{
			return (NodeOrPatch)base.WithChildren(values);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance given an alternative value expected to be provided during serialization scenarios.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch WithMergeId(uint value)
		{
			return (NodeOrPatch)base.WithMergeId(value);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with the given remarks.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch WithRemarks(string value)
		{
			// String == compares contents, so setting equal text returns this instance. Two nulls
			// also count as equal.
			if (value == this.remarks)
				return this;
			var newTags = ImmutableObjectGraph.Optional.For<string>(value);
			return this.With(remarks: newTags);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance given an alternative value expected to be provided during serialization scenarios.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch WithSerializedId(string value)
		{
			return (NodeOrPatch)base.WithSerializedId(value);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with the given summary.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch WithSummary(string value)
		{
			// String == compares contents, so an unchanged summary returns this instance without
			// allocating.
			if (value == this.summary)
				return this;
			var newTags = ImmutableObjectGraph.Optional.For<string>(value);
			return this.With(summary: newTags);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with the given tags.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch WithTags(params string[] values)
		{
			// ResetContents replaces the whole tag list with values, rather than appending to it.
			var newTags = this.tags.ResetContents(values);
			return this.With(tags: newTags);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with the given tags.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch WithTags(IEnumerable<string> values)
		{
			var newTags = this.tags.ResetContents(values);
			return this.With(tags: newTags);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance with the given tags.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch WithTags(ImmutableArray<string> value)
		{
			// ImmutableArray == compares the backing array, not the contents. An equal list in a
			// different array still produces a new instance.
			if (value == this.tags)
				return this;
			var newTags = ImmutableObjectGraph.Optional.For<ImmutableArray<string>>(value);
			return this.With(tags: newTags);
		}

		/// <summary>
		/// Returns a new <see cref="NodeOrPatch" /> instance given an alternative value expected to be provided during serialization scenarios.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		public NodeOrPatch WithTouchCount(uint value)
		{
			return (NodeOrPatch)base.WithTouchCount(value);
		}

		/// <summary>
		/// Gets a value indicating which properties are different from this object.
		/// </summary>
		[System.Runtime.CompilerServices.CompilerGenerated, DebuggerNonUserCode, ExcludeFromCodeCoverage]
		protected override ElementChangedProperties DiffProperties(Element other)
		{
			var result = base.DiffProperties(other);
			var that = other as NodeOrPatch;
			// Comparing an element with itself skips the extra checks. An element that is not a
			// NodeOrPatch gets only the base differences.
			if (that != null && other != this)
			{
				if (this.summary != that.summary) result |= ElementChangedProperties.Summary;
				if (this.remarks != that.remarks) result |= ElementChangedProperties.Remarks;
				// Tags are compared by backing array. Equal contents in a different array are
				// still reported as a Tags change.
				if (this.tags != that.tags) result |= ElementChangedProperties.Tags;
			}
			return result;
		}
	}
}
#pragma warning restore
