using System;
using System.Collections.Generic;
using VL.Core;
using VL.Lang.Symbols;
using VL.Lib.Reactive;
using VL.Model;
using static VL.Lang.Symbols.SymbolRendering;

namespace VL.Lang.PublicAPI
{
    /// <summary>
    /// Read-only information about one document element, shared by the more specific data hub and
    /// node infos.
    /// </summary>
    public interface IElementInfo : IInfo
    {
        /// <summary>
        /// The unique ID of the represented element - unique per document.
        /// </summary>
        uint? ElementID { get; }

        /// <summary>
        /// A string describing the symbols represented by the issue.
        /// This information is created by a special visitor which is derived from <see cref="SymbolRendering.SymbolVisitor"/>.
        /// </summary>
        string SymbolInfoString { get; }

        /// <summary>
        /// The compiler messages attached to the element and all it's (recursive) children.
        /// </summary>
        IEnumerable<VL.Lang.Message> CompilerMessages { get; }

        /// <summary>
        /// A value indicating whether the element is unused.
        /// Might be within a deactivated if-branch.
        /// Or might be unused because it was depended on an unused PinDef.
        /// </summary>
        bool IsUnused { get; }

        /// <summary>
        /// A collection of moment meta data.
        /// </summary>
        IEnumerable<IMomentInfo> Moments { get; }

        /// <summary>
        /// Returns the collection of tags.
        /// </summary>
        IEnumerable<string> Tags { get; }

        /// <summary>
        /// Returns the name of the element in case it has a name.
        /// </summary>
        string ElementName { get; }
    }

    /// <summary>
    /// Live view of a pin or control point while the program runs.
    /// </summary>
    public interface ILiveDataHub : ILiveElement
    {
        /// <summary>
        /// The underlying VL data hub element (pin or control point).
        /// </summary>
        VL.Model.DataHub Element { get; }

        /// <summary>
        /// Additional information about an element.
        /// </summary>
        IDataHubInfo Info { get; }

        /// <summary>
        /// The shape of the element.
        /// </summary>
        VL.Lang.Symbols.SymbolRendering.ElementPart Part { get; }

        /// <summary>
        /// A value indicating whether the element is visible.
        /// </summary>
        IChannel<bool> IsVisible { get; }

        /// <summary>
        /// True if it is unused at the moment.
        /// </summary>
        bool IsCurrentlyUnused { get; }

        /// <summary>
        /// True if the element - i.e. the pin value type or a control point type - was modified for one or more observed symbols.
        /// </summary>
        bool IsModified { get; }

        /// <summary>
        /// True if the data hub is part of a VL link.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Creates a channel with the runtime data - if it's currently unused it will emit default() values all the time.
        /// </summary>
        /// <returns></returns>
        IChannel CreateDataChannel();

        /// <summary>
        /// Returns the fragment name if it is a pin of a fragment.
        /// </summary>
        string FragmentName { get; }

        /// <summary>
        /// Clears the data hub's live state.
        /// </summary>
        void Reset();

        /// <summary>
        /// Returns the associated property in case this data hub represents one.
        /// </summary>
        ILiveProperty AssociatedProperty { get; }

        /// <summary>
        /// Checks if the data hub belongs to a pin group.
        /// </summary>
        bool IsPartOfPinGroup { get; }

        /// <summary>
        /// Checks if the pin is wrapped in an anonymous pad.
        /// This is the case when a pin group is opened and the pin no longer has a corresponding slot in the patch.
        /// </summary>
        bool CanBeRemovedFromPinGroup { get; }

        /// <summary>
        /// Removes the pin from a pin group.
        /// The pin has to be wrapped in an anonymous pad (<see cref="CanBeRemovedFromPinGroup"/>).
        /// </summary>
        void RemoveFromPinGroup();
    }

    /// <summary>
    /// Base for all live views; once IsAttached is false, accessing members may throw, so check it
    /// first.
    /// </summary>
    public interface ILiveElement
    {
        /// <summary>
        /// The underlying VL element.
        /// </summary>
        VL.Model.Element Element { get; }

        /// <summary>
        /// Additional information about an element.
        /// </summary>
        IElementInfo Info { get; }

        /// <summary>
        /// Provides all data streams of individual symbols the given VL element translated to.
        /// </summary>
        IObservable<object> DataStream { get; }

        /// <summary>
        /// The info of all symbol messages that where associated with the element.
        /// </summary>
        IEnumerable<VL.Lang.Message> Messages { get; }

        /// <summary>
        /// A value indicating if the element is attached to an element or not. An element could be no longer be attached once an element has been removed.
        /// When no longer attached, but the queried element is accessed somehow the access will cause exception.
        /// </summary>
        bool IsAttached { get; }

        /// <summary>
        /// Detaches the element from compilation, but allows query information before detaching.
        /// Do not call unless you know what you need.
        /// </summary>
        void DetachFromInstance();

        /// <summary>
        /// Get a list of types derived from the search string.
        /// </summary>
        /// <param name="subString">An optional search string.</param>
        /// <returns>A .Net enumerable of strings.</returns>
        IEnumerable<string> GetTypeList(string subString);
    }

    /// <summary>
    /// One fragment (operation) of a process node, with its own inputs and outputs.
    /// </summary>
    public interface ILiveFragment : ILiveElement
    {
        /// <summary>
        /// The name of the fragment.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// True if the fragment is the active one of the node.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// Collection of live input data hubs.
        /// </summary>
        VL.Lib.Collections.Spread<ILiveDataHub> Inputs { get; }

        /// <summary>
        /// Collection of live output data hubs.
        /// </summary>
        VL.Lib.Collections.Spread<ILiveDataHub> Outputs { get; }
    }

    /// <summary>
    /// A link between two live data hubs; Source and Sink are both data hubs.
    /// </summary>
    public interface ILiveLink : ILiveElement
    {
        /// <summary>
        /// The underlying VL link connecting data hubs.
        /// </summary>
        VL.Model.Link Element { get; }

        /// <summary>
        /// Represents the source data hub.
        /// </summary>
        ILiveDataHub Source { get; }

        /// <summary>
        /// Represents the sink data hub.
        /// </summary>
        ILiveDataHub Sink { get; }
    }

    /// <summary>
    /// Live view of a node call; Element, Info and Messages hide the base members with narrower
    /// types.
    /// </summary>
    public interface ILiveNodeApplication : ILiveElement
    {
        /// <summary>
        /// The node that represents the application.
        /// </summary>
        VL.Model.Node Element { get; }

        /// <summary>
        /// Additional information about the application - like the assembly location.
        /// </summary>
        INodeInfo Info { get; }

        /// <summary>
        /// Gets all pins of the application.
        /// Note that if the pins are already attached this method returns the same each time you call it.
        /// </summary>
        VL.Lib.Collections.Spread<ILiveDataHub> Pins { get; }

        /// <summary>
        /// Gets all fragments of the application.
        /// Note that if the fragments are already attached this method returns the same each time you call it.
        /// </summary>
        VL.Lib.Collections.Spread<ILiveFragment> Fragments { get; }

        /// <summary>
        /// Gets the timing information for further analysis.
        /// </summary>
        IObservable<IEnumerable<VL.Lang.Symbols.TimingData>> TimingStream { get; }

        /// <summary>
        /// The compiler messages attached to any potential child.
        /// </summary>
        new IEnumerable<VL.Lang.Message> Messages { get; }

        /// <summary>
        /// True if the application has pins attached.
        /// </summary>
        bool IsApplication { get; }
        
        /// <summary>
        /// Associated "learn-mode" of an application or fragment element, or null in case of an invalid element association.
        /// In case the learn-mode gets replaced (due to recompilation) a new object is published.
        /// </summary>
        /// <returns>An object published when the learn-mode of an element gets updated, or null when the element association is invalid.</returns>
        IObservable<IChannel<bool>> LearnMode { get; }
    }

    /// <summary>
    /// Connects an element to a moment of its containing symbol.
    /// </summary>
    public interface IMomentInfo
    {
        /// <summary>
        /// Moment of the containing symbol (like the application or process symbol).
        /// </summary>
        string Moment { get; }

        /// <summary>
        /// Tint of the containing symbol (like the application or process symbol).
        /// Might be an empty string.
        /// </summary>
        string Tint { get; }

        /// <summary>
        /// Related symbol to code editor symbol.
        /// </summary>
        IPatchSymbol PatchSymbol { get; }
    }

    /// <summary>
    /// Extends the element info with pin-specific type and value details.
    /// </summary>
    public interface IDataHubInfo : IElementInfo
    {
        /// <summary>
        /// The VL pin name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Source symbols can be patch symbols as well as definition symbols for pins or control point symbols.
        /// </summary>
        ITypeSymbol CompiletimeType { get; }

        /// <summary>
        /// The current value.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// The default value.
        /// </summary>
        object DefaultValue { get; }

        /// <summary>
        /// The constant value if any.
        /// </summary>
        IConcreteTypeSymbol ConstantType { get; }

        /// <summary>
        /// True if the input has a default value attached.
        /// </summary>
        bool HasDefaultValue { get; }

        /// <summary>
        /// True if the input has a constant value attached.
        /// </summary>
        bool HasConstantValue { get; }

        /// <summary>
        /// Can have constants.
        /// </summary>
        bool CanHaveConstantValue { get; }

        /// <summary>
        /// Is input data hub.
        /// </summary>
        bool IsInput { get; }

        /// <summary>
        /// True if it is an optional input.
        /// </summary>
        bool IsOptional { get; }
    }

    /// <summary>
    /// Node-level info, including where the definition came from.
    /// </summary>
    public interface INodeInfo : IElementInfo
    {
        /// <summary>
        /// The name and version of the node.
        /// </summary>
        NameAndVersion Name { get; }

        /// <summary>
        /// The category of the node.
        /// </summary>
        string Category { get; }

        /// <summary>
        /// The encountered smells.
        /// </summary>
        IEnumerable<string> Smells { get; }

        /// <summary>
        /// The symbol source where the node definition was found.
        /// </summary>
        string SymbolSource { get; }

        /// <summary>
        /// The package which declared the node.
        /// </summary>
        PackageDescription PackageOfNodeDefinition { get; }
    }
}
