/*
 * Provides two stateful helper nodes. SelectChanged takes a collection of collections and, on each
 * call, returns the outer entries in which some item differs from the previous call at the same
 * position, or every non-empty entry while Reset is true. It does this by keeping one Changed node
 * per item position, stored in nested loop state. DelayedBang passes Set straight through while
 * disabled; while enabled it runs Set through a MonoFlop and a TogEdge, so the output fires on the
 * MonoFlop's falling edge. Both nodes are built by Create or CreateDefault and then called through
 * Update again and again. In an immutable context, changed state comes back as a fresh copy and
 * the current instance is not written to.
 */
using System;
using System.Collections.Generic;
using VL.Core.Import;
using VL.Core.CompilerServices;


namespace _VL_IO_Firmata_.IO.Firmata
{
	namespace Helper
	{
		/// <summary>
		/// Generic node in which each T2 is an enumerable of T, and T is the item type each Changed
		/// node compares. Its state is two fields: the outer loop's lifetime manager, holding one
		/// record per entry, and the bool spread of flags from the last Update.
		/// </summary>
		[System.Serializable]
		[VL.AppServices.CompilerServices.Element(DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "FTJreLPl3MfO7ZsGHESlPt", Name = "SelectChanged")]
		[VL.Core.CompilerServices.Name("SelectChanged")]
		[VL.Core.Import.Smell(VL.Core.SymbolSmell.Advanced)]
		public sealed class SelectChanged_P<T2, T> : VL.Core.PatchedObject<SelectChanged_P<T2, T>>, System.IDisposable  where T2 : IEnumerable<T>
		{
			/// <summary>
			/// Stamps the given node context with this definition's ids and makes a new identity.
			/// It then runs __Create__ to set up the loop state and the empty bool spread.
			/// </summary>
			[VL.Core.CompilerServices.CreateNew]
			[VL.AppServices.CompilerServices.Element(Name = "Create", DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "HBEFYmfORXvOawCK9yRweQ")]
			[VL.Core.CompilerServices.ShowCategory(true)]
			[VL.Core.Import.Smell(VL.Core.SymbolSmell.Advanced | VL.Core.SymbolSmell.Hidden)]
			[return: VL.Core.Import.Pin(IsState = true)]
			public static SelectChanged_P<T2, T> Create([VL.Core.Import.Pin(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
			{
				Node_Context = Node_Context.WithDefinitionId("VP7aKTwG3SbLh5H5AzSmkc", "FTJreLPl3MfO7ZsGHESlPt");
				var instance = new SelectChanged_P<T2, T>(Node_Context, VL.Core.PatchedObject.NewIdentity());
				return instance.__Create__(Node_Context);
			}
			
			/// <summary>
			/// Uses the current root context instead of a passed one. The thread-static marker
			/// catches re-entry: if this type's default is requested again on the same thread while
			/// one is being built, the recursion is reported instead of followed. The finally block
			/// clears the marker even when construction throws.
			/// </summary>
			[VL.Core.CompilerServices.CreateDefault]
			[VL.AppServices.CompilerServices.Element(Name = "CreateDefault")]
			[VL.Core.CompilerServices.ShowCategory(true)]
			[VL.Core.Import.Smell(VL.Core.SymbolSmell.Advanced | VL.Core.SymbolSmell.Hidden)]
			[return: VL.Core.Import.Pin(IsState = true)]
			public static SelectChanged_P<T2, T> CreateDefault()
			{
				if (__instanceBeingConstructed__ != null)
					return VL.AppServices.CompilationHelper.ReportRecursive<SelectChanged_P<T2, T>>(__instanceBeingConstructed__);
				try
				{
					return (__instanceBeingConstructed__ = new SelectChanged_P<T2, T>(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("VP7aKTwG3SbLh5H5AzSmkc", "FTJreLPl3MfO7ZsGHESlPt"), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
				}
				finally
				{
					__instanceBeingConstructed__ = null;
				}
			}
			
			/// <summary>
			/// Leaves both state fields at their defaults. Update treats a default lifetime manager
			/// as empty and creates a real one on its first call.
			/// </summary>
			public SelectChanged_P()
			{}
			
			[VL.Core.Import.Smell(VL.Core.SymbolSmell.Advanced | VL.Core.SymbolSmell.Hidden)]
			[return: VL.Core.Import.Pin(IsState = true)]
			public SelectChanged_P<T2, T> __Create__([VL.Core.Import.Pin(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
			{
				// Throws InsufficientExecutionStackException when little stack remains, so deeply
				// nested node creation fails early instead of overflowing the stack.
				System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
				// A default LifetimeManager means no loop state exists yet. Update checks
				// IsDefault and builds a real manager when needed.
				this.__loop_KBtVH6M7kYAQT4RpAoJTyz = default(VL.AppServices.CompilerServices.Intrinsics.LifetimeManager);
				this.__cp_Qb4WRvbvyxKMN3gvMDsvru = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<bool>();
				return this;
			}
			
			[VL.Core.Import.Smell(VL.Core.SymbolSmell.Advanced | VL.Core.SymbolSmell.Hidden)]
			[return: VL.Core.Import.Pin(IsState = true)]
			public SelectChanged_P<T2, T> __CreateDefault__()
			{
				// Same initial state as __Create__, but without the stack check or a node context.
				this.__loop_KBtVH6M7kYAQT4RpAoJTyz = default(VL.AppServices.CompilerServices.Intrinsics.LifetimeManager);
				this.__cp_Qb4WRvbvyxKMN3gvMDsvru = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<bool>();
				return this;
			}

			/// <summary>
			/// Walks Values_In once. For each outer entry, the record at that position is taken
			/// from the outer iterator, or created and appended. Its inner loop feeds each item to
			/// that position's Changed node. The entry's flag becomes true as soon as one item
			/// reports a change or Reset is true. The flags are collected into a bool spread, and
			/// Select keeps the entries whose flag is true. Example: previous call [[1,2],[3]],
			/// this call [[1,5],[3]] with Reset false gives flags [true,false] and Result [[1,5]].
			/// </summary>
			[VL.AppServices.CompilerServices.Element(Name = "Update", DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "BPVdvZaPmzJNYDYUyCAOJ1")]
			[VL.Core.CompilerServices.ShowCategory(true)]
			[VL.Core.Import.Smell(VL.Core.SymbolSmell.Advanced | VL.Core.SymbolSmell.Hidden)]
			[return: VL.Core.Import.Pin(IsState = true)]
			public SelectChanged_P<T2, T> Update<T3, AdM>([VL.Core.Import.Pin(Name = "Values")] T3 Values_In, [VL.Core.Import.Pin(Name = "Reset")] bool Reset_In, [VL.Core.Import.Pin(Name = "Result")] out VL.Lib.Collections.Spread<T2> Result_Out) where T3 : IEnumerable<T2> where AdM : struct, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<T>
			{
				var context = this.__GetContext__();
				var input0 = Values_In;
				var input1 = Reset_In;
				
				// Reuses the stored outer manager, or starts one with an empty list when none
				// exists yet. Its iterator returns the per-entry records in the order they were
				// added.
				var __loop_KBtVH6M7kYAQT4RpAoJTyz = this.__loop_KBtVH6M7kYAQT4RpAoJTyz.IsDefault ? new VL.AppServices.CompilerServices.Intrinsics.LifetimeManager(new System.Collections.Generic.List<object>()) : this.__loop_KBtVH6M7kYAQT4RpAoJTyz;
				var __loop_KBtVH6M7kYAQT4RpAoJTyz_Iterator = __loop_KBtVH6M7kYAQT4RpAoJTyz.GetIterator(context);
				// The builder starts from the previous call's bool spread, which is then filled
				// with this call's flags.
				var __cp_Qb4WRvbvyxKMN3gvMDsvru_Builder = VL.Core.Utils.CollectionBuilders.GetBuilder(this.__cp_Qb4WRvbvyxKMN3gvMDsvru, 16);
				VL.Lib.Collections.Spread<bool> __cp_Qb4WRvbvyxKMN3gvMDsvru = default;
				try
				{
					int __cp_Qb4WRvbvyxKMN3gvMDsvru_Index = 0;
					foreach (var __c in input0)
					{
						// MoveNext returns the record stored at this position by earlier calls.
						// When Values_In has more entries than ever before, a new record is
						// created and added, so later calls find it at the same index.
						if (!__loop_KBtVH6M7kYAQT4RpAoJTyz_Iterator.MoveNext<__Mcn2N5am1DsPrf31oJuoPs>(out var __s))
						{
							__s = new __Mcn2N5am1DsPrf31oJuoPs();
							__loop_KBtVH6M7kYAQT4RpAoJTyz_Iterator.Add(__s);
						}
						// Each outer record has its own inner manager with one per-item record, so
						// item positions are tracked separately for every entry.
						var __loop_NBoZfJ2bWiLOq7fhjK8U2e = __s.__loop_NBoZfJ2bWiLOq7fhjK8U2e.IsDefault ? new VL.AppServices.CompilerServices.Intrinsics.LifetimeManager(new System.Collections.Generic.List<object>()) : __s.__loop_NBoZfJ2bWiLOq7fhjK8U2e;
						var __loop_NBoZfJ2bWiLOq7fhjK8U2e_Iterator = __loop_NBoZfJ2bWiLOq7fhjK8U2e.GetIterator(context);
						// Stays false when the inner collection is empty, or when no item changed
						// and Reset is false, so such entries are left out of Result. Reset cannot
						// select an empty entry, because the inner loop never runs for it.
						bool __loop_ResultBoolOut = false;
						try
						{
							int __loop_Index = 0;
							foreach (var __u in __c)
							{
								// A Changed node is created only once per item position and kept
								// in the record. Each call therefore compares an item with what
								// the same position held in earlier calls.
								if (!__loop_NBoZfJ2bWiLOq7fhjK8U2e_Iterator.MoveNext<__KSuPj4hfmePNghSFfIiab7>(out var __t))
								{
									__t = new __KSuPj4hfmePNghSFfIiab7();
									__loop_NBoZfJ2bWiLOq7fhjK8U2e_Iterator.Add(__t);
									__t.__p_HY7IRN9XTFKMmFCT9GQHla = _CoreLibBasics_.Control.Changed_P<T>.Create<AdM>(context.CreateSubContext("VP7aKTwG3SbLh5H5AzSmkc", "HY0AJI8KLEDJwJYW1GZUle"), true);
								}
								var __p_HY7IRN9XTFKMmFCT9GQHla = __t.__p_HY7IRN9XTFKMmFCT9GQHla;
								__p_HY7IRN9XTFKMmFCT9GQHla = __p_HY7IRN9XTFKMmFCT9GQHla.Update(__u, out var __HY7IRN9XTFKMmFCT9GQHla_ValueOut, out var __HY7IRN9XTFKMmFCT9GQHla_RestartOut);
								// The flag is true if the item changed or if Reset is true. With
								// Reset true, the first item reached sets it, so every non-empty
								// entry is selected.
								_CoreLibBasics_.Primitive.Boolean._Operations_.OR(__HY7IRN9XTFKMmFCT9GQHla_ValueOut, input1, out var __HY7IRN9XTFKMmFCT9GQHla);
								
								// In an immutable context the record is not mutated. When the
								// Changed node returns a different state, a copy of the record
								// takes it and the old record stays as it was. Otherwise the
								// record is updated in place.
								if (context.IsImmutable)
								{
									if (!object.Equals(__p_HY7IRN9XTFKMmFCT9GQHla, __t.__p_HY7IRN9XTFKMmFCT9GQHla))
									{
										var __t_copy = new __KSuPj4hfmePNghSFfIiab7(__t);
										__t_copy.__p_HY7IRN9XTFKMmFCT9GQHla = __p_HY7IRN9XTFKMmFCT9GQHla;
										__t = __t_copy;
									}
								}
								else
								{
									__t.__p_HY7IRN9XTFKMmFCT9GQHla = __p_HY7IRN9XTFKMmFCT9GQHla;
								}
								__loop_NBoZfJ2bWiLOq7fhjK8U2e_Iterator.Update(__t);
								// One changed item is enough to select the entry, so the inner
								// loop stops here. Items after it are not passed to their Changed
								// nodes in this call.
								if (__HY7IRN9XTFKMmFCT9GQHla)
								{
									__loop_ResultBoolOut = __HY7IRN9XTFKMmFCT9GQHla;
									break;
								}
								__loop_Index++;
							}
						}
						finally
						{
							// Commit runs in finally, so the inner iterator is closed even if an
							// update throws. It returns the inner manager that is stored back into
							// the record.
							__loop_NBoZfJ2bWiLOq7fhjK8U2e = __loop_NBoZfJ2bWiLOq7fhjK8U2e_Iterator.Commit();
						}
						bool ValueBoolOut = __loop_ResultBoolOut;
						
						// Same copy-on-write rule one level up: a changed inner manager goes into
						// a copy of the outer record when the context is immutable, and into the
						// record itself otherwise.
						if (context.IsImmutable)
						{
							if (__loop_NBoZfJ2bWiLOq7fhjK8U2e != __s.__loop_NBoZfJ2bWiLOq7fhjK8U2e)
							{
								var __s_copy = new __Mcn2N5am1DsPrf31oJuoPs(__s);
								__s_copy.__loop_NBoZfJ2bWiLOq7fhjK8U2e = __loop_NBoZfJ2bWiLOq7fhjK8U2e;
								__s = __s_copy;
							}
						}
						else
						{
							__s.__loop_NBoZfJ2bWiLOq7fhjK8U2e = __loop_NBoZfJ2bWiLOq7fhjK8U2e;
						}
						__loop_KBtVH6M7kYAQT4RpAoJTyz_Iterator.Update(__s);
						// Flags are added in the same order as the entries of Values_In, so flag i
						// belongs to entry i when Select pairs them.
						__cp_Qb4WRvbvyxKMN3gvMDsvru_Builder.Add(ValueBoolOut);
						__cp_Qb4WRvbvyxKMN3gvMDsvru_Index++;
					}
				}
				finally
				{
					// Both commits run even if the loop throws, and their results become the
					// node's new state.
					__loop_KBtVH6M7kYAQT4RpAoJTyz = __loop_KBtVH6M7kYAQT4RpAoJTyz_Iterator.Commit();
					__cp_Qb4WRvbvyxKMN3gvMDsvru = __cp_Qb4WRvbvyxKMN3gvMDsvru_Builder.Commit();
				}
				var __Select_ValueBoolIn = __cp_Qb4WRvbvyxKMN3gvMDsvru;
				// Pairs each entry of the original input with its flag and keeps the entries
				// flagged true, giving the Result spread.
				_VL_Collections_.Collections.Spread._Operations_.Select<T3, T2, VL.Lib.Collections.Spread<bool>>(input0, __Select_ValueBoolIn, out var __Select_ValueSpreadOut);
				
				var ResultSpreadOut = __Select_ValueSpreadOut;
				Result_Out = ResultSpreadOut;
				
				// Keep our state up to date
				var ____state____ = this;
				// Copy-on-write for the node itself. If either state field changed under an
				// immutable context, a copy holding the new fields is returned and this instance
				// is left unchanged. Callers must therefore keep using the returned instance.
				if (context.IsImmutable)
				{
					if (!(__loop_KBtVH6M7kYAQT4RpAoJTyz == this.__loop_KBtVH6M7kYAQT4RpAoJTyz && object.Equals(__cp_Qb4WRvbvyxKMN3gvMDsvru, this.__cp_Qb4WRvbvyxKMN3gvMDsvru)))
					{
						____state____ = new SelectChanged_P<T2, T>(this);
						____state____.__loop_KBtVH6M7kYAQT4RpAoJTyz = __loop_KBtVH6M7kYAQT4RpAoJTyz;
						____state____.__cp_Qb4WRvbvyxKMN3gvMDsvru = __cp_Qb4WRvbvyxKMN3gvMDsvru;
					}
				}
				else
				{
					this.__loop_KBtVH6M7kYAQT4RpAoJTyz = __loop_KBtVH6M7kYAQT4RpAoJTyz;
					this.__cp_Qb4WRvbvyxKMN3gvMDsvru = __cp_Qb4WRvbvyxKMN3gvMDsvru;
				}
				
				return ____state____;
			}
			
			/// <summary>
			/// The disposal work sits in the finally block. The outer lifetime manager goes to
			/// ShieldedDisposeForManagedFields. The record classes below do the same in their own
			/// Dispose for their inner manager and Changed node.
			/// </summary>
			public void Dispose()
			{
				try
				{
				}
				finally
				{
					 VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__loop_KBtVH6M7kYAQT4RpAoJTyz);
				}
			}
			
			/// <summary>
			/// The interface entry point makes the node's app host current when none is current,
			/// for the length of the call, and then runs the public Dispose.
			/// </summary>
			void System.IDisposable.Dispose()
			{
				using (var frame = this.__GetAppHost__().MakeCurrentIfNone())
				{
					this.Dispose();
				}
			}
			
			/// <summary>
			/// Passes the context and identity to the base object. The state fields are set
			/// afterwards by __Create__ or __CreateDefault__.
			/// </summary>
			public SelectChanged_P(VL.Core.NodeContext context, uint identity) : base (context, identity)
			{}
			
			/// <summary>
			/// Copy constructor used by the copy-on-write paths. It takes over both state fields
			/// from other, so the copy starts with the same state before the changed fields are
			/// overwritten.
			/// </summary>
			public SelectChanged_P(SelectChanged_P<T2, T> other) : base (other)
			{
				this.__loop_KBtVH6M7kYAQT4RpAoJTyz = other.__loop_KBtVH6M7kYAQT4RpAoJTyz;
				this.__cp_Qb4WRvbvyxKMN3gvMDsvru = other.__cp_Qb4WRvbvyxKMN3gvMDsvru;
			}
			
			/// <summary>
			/// Applies a map of values keyed by field name. GetValueOrExisting gives the entry
			/// under each field's name when one is present, and the current field otherwise.
			/// __WITH__ then applies the pair with the same copy-on-write rule as Update.
			/// </summary>
			protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values) => __WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting<VL.AppServices.CompilerServices.Intrinsics.LifetimeManager>(values, "__loop_KBtVH6M7kYAQT4RpAoJTyz", ref __loop_KBtVH6M7kYAQT4RpAoJTyz), VL.AppServices.CompilationHelper.GetValueOrExisting<VL.Lib.Collections.Spread<bool>>(values, "__cp_Qb4WRvbvyxKMN3gvMDsvru", ref __cp_Qb4WRvbvyxKMN3gvMDsvru));
			internal SelectChanged_P<T2, T> __WITH__(VL.AppServices.CompilerServices.Intrinsics.LifetimeManager __loop_KBtVH6M7kYAQT4RpAoJTyz, VL.Lib.Collections.Spread<bool> __cp_Qb4WRvbvyxKMN3gvMDsvru)
			{
				var ____state____ = this;
				if (this.__GetContext__().IsImmutable)
				{
					if (!(__loop_KBtVH6M7kYAQT4RpAoJTyz == this.__loop_KBtVH6M7kYAQT4RpAoJTyz && object.Equals(__cp_Qb4WRvbvyxKMN3gvMDsvru, this.__cp_Qb4WRvbvyxKMN3gvMDsvru)))
					{
						____state____ = new SelectChanged_P<T2, T>(this);
						____state____.__loop_KBtVH6M7kYAQT4RpAoJTyz = __loop_KBtVH6M7kYAQT4RpAoJTyz;
						____state____.__cp_Qb4WRvbvyxKMN3gvMDsvru = __cp_Qb4WRvbvyxKMN3gvMDsvru;
					}
				}
				else
				{
					this.__loop_KBtVH6M7kYAQT4RpAoJTyz = __loop_KBtVH6M7kYAQT4RpAoJTyz;
					this.__cp_Qb4WRvbvyxKMN3gvMDsvru = __cp_Qb4WRvbvyxKMN3gvMDsvru;
				}
				
				return ____state____;
			}
			
			/// <summary>
			/// Looks up state by field name, using the same keys that __With__ reads. Any other key
			/// yields null.
			/// </summary>
			protected override object __ReadProperty__(string key)
			{
				if (key == "__loop_KBtVH6M7kYAQT4RpAoJTyz") return this.__loop_KBtVH6M7kYAQT4RpAoJTyz;
				if (key == "__cp_Qb4WRvbvyxKMN3gvMDsvru") return this.__cp_Qb4WRvbvyxKMN3gvMDsvru;
				return null;
			}
			
			/// <summary>
			/// ThreadStatic, so CreateDefault calls running on different threads do not see each
			/// other's marker.
			/// </summary>
			[System.ThreadStatic]
			private static SelectChanged_P<T2, T> __instanceBeingConstructed__;

			/// <summary>
			/// Outer loop state: one record for every entry position of Values_In seen so far.
			/// </summary>
			[VL.AppServices.CompilerServices.Element(IsAutoGenerated = true, IsManaged = true)]
			public VL.AppServices.CompilerServices.Intrinsics.LifetimeManager __loop_KBtVH6M7kYAQT4RpAoJTyz;
			
			/// <summary>
			/// Flags from the last Update, one per entry. The next call's builder starts from this
			/// spread, and the immutable-context check compares against it.
			/// </summary>
			[VL.AppServices.CompilerServices.Element(IsAutoGenerated = true)]
			public VL.Lib.Collections.Spread<bool> __cp_Qb4WRvbvyxKMN3gvMDsvru;
			
			/// <summary>
			/// Record for one outer entry. It holds that entry's inner lifetime manager, which in
			/// turn holds the per-item records.
			/// </summary>
			[System.Serializable]
			private sealed class __Mcn2N5am1DsPrf31oJuoPs : System.IDisposable
			{
				public __Mcn2N5am1DsPrf31oJuoPs()
				{}
				
				/// <summary>
				/// Used when an immutable context needs a modified record while the original stays
				/// unchanged.
				/// </summary>
				public __Mcn2N5am1DsPrf31oJuoPs(__Mcn2N5am1DsPrf31oJuoPs other)
				{
					this.__loop_NBoZfJ2bWiLOq7fhjK8U2e = other.__loop_NBoZfJ2bWiLOq7fhjK8U2e;
				}
				
				[VL.AppServices.CompilerServices.Element(IsManaged = true, IsAutoGenerated = true)]
				public VL.AppServices.CompilerServices.Intrinsics.LifetimeManager __loop_NBoZfJ2bWiLOq7fhjK8U2e;
				void System.IDisposable.Dispose()
				{
					VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__loop_NBoZfJ2bWiLOq7fhjK8U2e);
				}
			}

			/// <summary>
			/// Record for one item position, holding the Changed node for that position.
			/// </summary>
			[System.Serializable]
			private sealed class __KSuPj4hfmePNghSFfIiab7 : System.IDisposable
			{
				public __KSuPj4hfmePNghSFfIiab7()
				{}
				
				public __KSuPj4hfmePNghSFfIiab7(__KSuPj4hfmePNghSFfIiab7 other)
				{
					this.__p_HY7IRN9XTFKMmFCT9GQHla = other.__p_HY7IRN9XTFKMmFCT9GQHla;
				}
				/// <summary>
				/// Disposes the Changed node held by this record.
				/// </summary>
				void System.IDisposable.Dispose()
				{
					VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_HY7IRN9XTFKMmFCT9GQHla);
				}

				[VL.AppServices.CompilerServices.Element(Name = "Changed", DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "HY0AJI8KLEDJwJYW1GZUle", IsManaged = true, IsAutoGenerated = true)]
				public _CoreLibBasics_.Control.Changed_P<T> __p_HY7IRN9XTFKMmFCT9GQHla;
			}
		}
		
		
		/// <summary>
		/// State is one object-typed field holding the record for the Enabled branch. That record
		/// is created on the first Update call with Enabled true.
		/// </summary>
		[System.Serializable]
		[VL.AppServices.CompilerServices.Element(DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "O36U7tG6TRMFZKwrM9r3e6", Name = "DelayedBang")]
		[VL.Core.CompilerServices.Name("DelayedBang")]
		[VL.Core.Import.Smell(VL.Core.SymbolSmell.Advanced)]
		public sealed class DelayedBang_P : VL.Core.PatchedObject<DelayedBang_P>, System.IDisposable 
		{
			[VL.Core.CompilerServices.CreateNew]
			[VL.AppServices.CompilerServices.Element(Name = "Create", DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "LTf74kC98yGLi2wTVyZdnJ")]
			[VL.Core.CompilerServices.ShowCategory(true)]
			[VL.Core.Import.Smell(VL.Core.SymbolSmell.Advanced | VL.Core.SymbolSmell.Hidden)]
			[return: VL.Core.Import.Pin(IsState = true)]
			public static DelayedBang_P Create([VL.Core.Import.Pin(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
			{
				Node_Context = Node_Context.WithDefinitionId("VP7aKTwG3SbLh5H5AzSmkc", "O36U7tG6TRMFZKwrM9r3e6");
				var instance = new DelayedBang_P(Node_Context, VL.Core.PatchedObject.NewIdentity());
				return instance.__Create__(Node_Context);
			}
			
			[VL.Core.CompilerServices.CreateDefault]
			[VL.AppServices.CompilerServices.Element(Name = "CreateDefault")]
			[VL.Core.CompilerServices.ShowCategory(true)]
			[VL.Core.Import.Smell(VL.Core.SymbolSmell.Advanced | VL.Core.SymbolSmell.Hidden)]
			[return: VL.Core.Import.Pin(IsState = true)]
			public static DelayedBang_P CreateDefault()
			{
				// Same re-entry guard as SelectChanged: a nested default request for this type on
				// the same thread is reported instead of built.
				if (__instanceBeingConstructed__ != null)
					return VL.AppServices.CompilationHelper.ReportRecursive<DelayedBang_P>(__instanceBeingConstructed__);
				try
				{
					return (__instanceBeingConstructed__ = new DelayedBang_P(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("VP7aKTwG3SbLh5H5AzSmkc", "O36U7tG6TRMFZKwrM9r3e6"), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
				}
				finally
				{
					__instanceBeingConstructed__ = null;
				}
			}
			
			public DelayedBang_P()
			{}
			
			[VL.Core.Import.Smell(VL.Core.SymbolSmell.Advanced | VL.Core.SymbolSmell.Hidden)]
			[return: VL.Core.Import.Pin(IsState = true)]
			public DelayedBang_P __Create__([VL.Core.Import.Pin(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
			{
				// Only checks the stack. The MonoFlop and TogEdge are created lazily in Update,
				// not here.
				System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
				return this;
			}
			
			[VL.Core.Import.Smell(VL.Core.SymbolSmell.Advanced | VL.Core.SymbolSmell.Hidden)]
			[return: VL.Core.Import.Pin(IsState = true)]
			public DelayedBang_P __CreateDefault__()
			{
				return this;
			}

			/// <summary>
			/// With Enabled false, Output equals Set and the stored record is kept as it is. With
			/// Enabled true, Set drives a MonoFlop with Time (default 1) and Reset, and the
			/// MonoFlop's value goes into a TogEdge. Output is TogEdge's falling edge, so it is
			/// true only on the call where the MonoFlop's value turns from true to false. Example:
			/// Set pulses once and the MonoFlop's value turns true; Output is true on the one later
			/// call where that value drops back to false.
			/// </summary>
			[VL.AppServices.CompilerServices.Element(Name = "Update", DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "Oo9S7faY4wPOBJEaaPheyo")]
			[VL.Core.CompilerServices.ShowCategory(true)]
			[VL.Core.Import.Smell(VL.Core.SymbolSmell.Advanced | VL.Core.SymbolSmell.Hidden)]
			[return: VL.Core.Import.Pin(Name = "State Output", IsState = true)]
			public DelayedBang_P Update([VL.Core.Import.Pin(Name = "Set")] bool Set_In, [VL.Core.Import.Pin(Name = "Time"), VL.AppServices.CompilerServices.SerializedDefaultValue("1", false)] float Time_In, [VL.Core.Import.Pin(Name = "Reset")] bool Reset_In, [VL.Core.Import.Pin(Name = "Enabled")] bool Enabled_In, [VL.Core.Import.Pin(Name = "Output")] out bool Output_Out)
			{
				var context = this.__GetContext__();
				var input0 = Set_In;
				var input1 = Enabled_In;
				var input2 = Time_In;
				var input3 = Reset_In;
				
				bool ValueBoolOut;
				// Restore reads the stored object back as the record type. It is null until the
				// enabled branch has run once.
				var __if_FODK9tiJ5URMEfwsrJJvDN = VL.AppServices.CompilationHelper.Restore<__VPutkRZgvChLXVSSeYFVfp>(this.__if_FODK9tiJ5URMEfwsrJJvDN, context);
				if (input1)
				{
					
					if (__if_FODK9tiJ5URMEfwsrJJvDN == null)
					{
						// Built on the first enabled call. The MonoFlop gets a default clock and
						// its own sub-context, and the TogEdge gets a separate sub-context.
						__if_FODK9tiJ5URMEfwsrJJvDN = new __VPutkRZgvChLXVSSeYFVfp();
						__if_FODK9tiJ5URMEfwsrJJvDN.__p_SFjZRBVfJI8QUHqjPvjw85 = _CoreLibBasics_.Control.MonoFlop_P.Create(context.CreateSubContext("VP7aKTwG3SbLh5H5AzSmkc", "SFoNHORzZE1USKvtCvci81"), _CoreLibBasics_.Animation.IClock._Operations_.CreateDefault());
						__if_FODK9tiJ5URMEfwsrJJvDN.__p_PhAgLPVxbRXO2wxOaWj4DN = _CoreLibBasics_.Control.TogEdge_P.Create(context.CreateSubContext("VP7aKTwG3SbLh5H5AzSmkc", "PhFwMKGtvKXK8oxYdOj6NY"));
					}
					
					var __p_SFjZRBVfJI8QUHqjPvjw85 = __if_FODK9tiJ5URMEfwsrJJvDN.__p_SFjZRBVfJI8QUHqjPvjw85;
					var __MonoFlop_TimeIn = input2;
					// Active is fixed to true, so only Set, Time and Reset steer the MonoFlop.
					var __MonoFlop_ActiveIn = true;
					var __MonoFlop_ResetIn = input3;
					bool ___MonoFlop_ValueOut, ___MonoFlop_DoneBoolOut;
					__p_SFjZRBVfJI8QUHqjPvjw85 = __p_SFjZRBVfJI8QUHqjPvjw85.Update(input0, __MonoFlop_TimeIn, __MonoFlop_ActiveIn, __MonoFlop_ResetIn, out ___MonoFlop_ValueOut, out ___MonoFlop_DoneBoolOut);
					
					var __p_PhAgLPVxbRXO2wxOaWj4DN = __if_FODK9tiJ5URMEfwsrJJvDN.__p_PhAgLPVxbRXO2wxOaWj4DN;
					var __TogEdge_BoolIn = ___MonoFlop_ValueOut;
					bool ___TogEdge_RisingBoolOut, ___TogEdge_FallingBoolOut;
					__p_PhAgLPVxbRXO2wxOaWj4DN = __p_PhAgLPVxbRXO2wxOaWj4DN.Update(__TogEdge_BoolIn, out ___TogEdge_RisingBoolOut, out ___TogEdge_FallingBoolOut);
					
					// Only the falling edge of the MonoFlop's value reaches Output.
					ValueBoolOut = ___TogEdge_FallingBoolOut;
					
					// In an immutable context, updated MonoFlop or TogEdge states go into a copy
					// of the record instead of the record itself.
					if (context.IsImmutable)
					{
						if (!(object.Equals(__p_SFjZRBVfJI8QUHqjPvjw85, __if_FODK9tiJ5URMEfwsrJJvDN.__p_SFjZRBVfJI8QUHqjPvjw85) && object.Equals(__p_PhAgLPVxbRXO2wxOaWj4DN, __if_FODK9tiJ5URMEfwsrJJvDN.__p_PhAgLPVxbRXO2wxOaWj4DN)))
						{
							var __if_FODK9tiJ5URMEfwsrJJvDN_copy = new __VPutkRZgvChLXVSSeYFVfp(__if_FODK9tiJ5URMEfwsrJJvDN);
							__if_FODK9tiJ5URMEfwsrJJvDN_copy.__p_SFjZRBVfJI8QUHqjPvjw85 = __p_SFjZRBVfJI8QUHqjPvjw85;
							__if_FODK9tiJ5URMEfwsrJJvDN_copy.__p_PhAgLPVxbRXO2wxOaWj4DN = __p_PhAgLPVxbRXO2wxOaWj4DN;
							__if_FODK9tiJ5URMEfwsrJJvDN = __if_FODK9tiJ5URMEfwsrJJvDN_copy;
						}
					}
					else
					{
						__if_FODK9tiJ5URMEfwsrJJvDN.__p_SFjZRBVfJI8QUHqjPvjw85 = __p_SFjZRBVfJI8QUHqjPvjw85;
						__if_FODK9tiJ5URMEfwsrJJvDN.__p_PhAgLPVxbRXO2wxOaWj4DN = __p_PhAgLPVxbRXO2wxOaWj4DN;
					}
					
				}
				else
				{
					// Disabled: Set passes through and neither the MonoFlop nor the TogEdge is
					// updated. Their state stays as the last enabled call left it and resumes from
					// there when Enabled turns true again.
					ValueBoolOut = input0;
				}
				
				var ___if_FODK9tiJ5URMEfwsrJJvDN_DefaultOut = ValueBoolOut;
				Output_Out = ___if_FODK9tiJ5URMEfwsrJJvDN_DefaultOut;
				var _____state_______if_FODK9tiJ5URMEfwsrJJvDN______ = this;
				// The node itself is copied only when the record changed under an immutable
				// context. Otherwise the record is written into this instance.
				if (context.IsImmutable)
				{
					if (!object.Equals(__if_FODK9tiJ5URMEfwsrJJvDN, this.__if_FODK9tiJ5URMEfwsrJJvDN))
					{
						_____state_______if_FODK9tiJ5URMEfwsrJJvDN______ = new DelayedBang_P(this);
						_____state_______if_FODK9tiJ5URMEfwsrJJvDN______.__if_FODK9tiJ5URMEfwsrJJvDN = __if_FODK9tiJ5URMEfwsrJJvDN;
					}
				}
				else
				{
					this.__if_FODK9tiJ5URMEfwsrJJvDN = __if_FODK9tiJ5URMEfwsrJJvDN;
				}
				
				return _____state_______if_FODK9tiJ5URMEfwsrJJvDN______;
			}
			
			/// <summary>
			/// Hands the record to ShieldedDisposeForManagedFields inside the finally block. The
			/// record's own Dispose then handles the MonoFlop and the TogEdge.
			/// </summary>
			public void Dispose()
			{
				try
				{
				}
				finally
				{
					 VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__if_FODK9tiJ5URMEfwsrJJvDN);
				}
			}
			
			void System.IDisposable.Dispose()
			{
				using (var frame = this.__GetAppHost__().MakeCurrentIfNone())
				{
					this.Dispose();
				}
			}
			
			public DelayedBang_P(VL.Core.NodeContext context, uint identity) : base (context, identity)
			{}
			
			public DelayedBang_P(DelayedBang_P other) : base (other)
			{
				this.__if_FODK9tiJ5URMEfwsrJJvDN = other.__if_FODK9tiJ5URMEfwsrJJvDN;
			}
			
			/// <summary>
			/// Same key-based update as in SelectChanged, here for the single record field, with
			/// the copy-on-write rule applied in __WITH__.
			/// </summary>
			protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values) => __WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting<object>(values, "__if_FODK9tiJ5URMEfwsrJJvDN", ref __if_FODK9tiJ5URMEfwsrJJvDN));
			internal DelayedBang_P __WITH__(object __if_FODK9tiJ5URMEfwsrJJvDN)
			{
				var ____state____ = this;
				if (this.__GetContext__().IsImmutable)
				{
					if (!object.Equals(__if_FODK9tiJ5URMEfwsrJJvDN, this.__if_FODK9tiJ5URMEfwsrJJvDN))
					{
						____state____ = new DelayedBang_P(this);
						____state____.__if_FODK9tiJ5URMEfwsrJJvDN = __if_FODK9tiJ5URMEfwsrJJvDN;
					}
				}
				else
				{
					this.__if_FODK9tiJ5URMEfwsrJJvDN = __if_FODK9tiJ5URMEfwsrJJvDN;
				}
				
				return ____state____;
			}
			
			protected override object __ReadProperty__(string key)
			{
				if (key == "__if_FODK9tiJ5URMEfwsrJJvDN") return this.__if_FODK9tiJ5URMEfwsrJJvDN;
				return null;
			}
			
			[System.ThreadStatic]
			private static DelayedBang_P __instanceBeingConstructed__;

			/// <summary>
			/// Typed as object. Update reads it through Restore as the record type, and it stays
			/// null until Enabled is first true.
			/// </summary>
			[VL.AppServices.CompilerServices.Element(IsAutoGenerated = true, IsManaged = true)]
			public object __if_FODK9tiJ5URMEfwsrJJvDN;
			/// <summary>
			/// Record for the Enabled branch, holding the MonoFlop and the TogEdge that follows it.
			/// </summary>
			[System.Serializable]
			private sealed class __VPutkRZgvChLXVSSeYFVfp : System.IDisposable
			{
				public __VPutkRZgvChLXVSSeYFVfp()
				{}
				
				public __VPutkRZgvChLXVSSeYFVfp(__VPutkRZgvChLXVSSeYFVfp other)
				{
					this.__p_SFjZRBVfJI8QUHqjPvjw85 = other.__p_SFjZRBVfJI8QUHqjPvjw85;
					this.__p_PhAgLPVxbRXO2wxOaWj4DN = other.__p_PhAgLPVxbRXO2wxOaWj4DN;
				}
				/// <summary>
				/// Disposes the TogEdge first, then the MonoFlop.
				/// </summary>
				void System.IDisposable.Dispose()
				{
					VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_PhAgLPVxbRXO2wxOaWj4DN);
					VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_SFjZRBVfJI8QUHqjPvjw85);
				}

				[VL.AppServices.CompilerServices.Element(Name = "MonoFlop", DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "SFoNHORzZE1USKvtCvci81", IsManaged = true, IsAutoGenerated = true)]
				public _CoreLibBasics_.Control.MonoFlop_P __p_SFjZRBVfJI8QUHqjPvjw85;

				[VL.AppServices.CompilerServices.Element(Name = "TogEdge", DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "PhFwMKGtvKXK8oxYdOj6NY", IsManaged = true, IsAutoGenerated = true)]
				public _CoreLibBasics_.Control.TogEdge_P __p_PhAgLPVxbRXO2wxOaWj4DN;
			}
		}
	}
}
