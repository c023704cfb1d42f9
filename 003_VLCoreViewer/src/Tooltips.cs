/*
 * Holds the fixed texts shown to the user as tooltips, labels and hints. Each is a static
 * read-only property, except the two version warnings, which are methods that put a version string
 * into the message. Toggle texts come in On/Off pairs, and each text describes what a click does
 * from that state, so the caller must pick the one that matches the current state. The only stored
 * value is the newline string used by the version warnings, so the members can be read in any
 * order.
 */
using System;
using System.Linq;

namespace VL.Core.Viewer
{
    public static class Tooltips
    {
        /// <summary>
        /// This is read from Environment.NewLine when the class is initialised, so on Windows it is
        /// \r\n. Only DocNewerThanHDE and DocOlderThanHDE use it. CannotSetHelpFlag and
        /// NoHelpPatchAvailable put \r\n into their literals directly.
        /// </summary>
        static string NL = Environment.NewLine;

        /// <summary>
        /// This text describes the setting, while the pair that follows describes what a click will
        /// change.
        /// </summary>
        public static string GenericLabel
        {
            get {
                return "Defines whether generic inputs/outputs are allowed in this definition or not";
            }
        }

        /// <summary>
        /// This text is shown while generic inputs/outputs are allowed and offers the opposite
        /// state. Swapping it with GenericToggleIsOff would make the hint describe the wrong
        /// action.
        /// </summary>
        public static string GenericToggleIsOn
        {
            get
            {
                return "Click to disallow generic inputs/outputs in this definition";
            }            
        }


        public static string GenericToggleIsOff
        {
            get
            {
                return "Click to allow generic inputs/outputs in this definition";
            }
        }

        /// <summary>
        /// Same pattern as the generic pair: the On text is meant for something that is currently
        /// mutable and offers making it immutable.
        /// </summary>
        public static string MutableToggleIsOn
        {
            get {
                return "Click to make this immutable";
            }            
        }
        
        public static string MutableToggleIsOff
        {
            get
            {
                return "Click to make this mutable";
            }
        }

        /// <summary>
        /// Unlike most pairs, the On text states what already happens and asks for no click, while
        /// the Off text offers one.
        /// </summary>
        public static string ForwardAllNodesOn
        {
            get
            {
                
                return "All nodes of the type get forwarded automatically";
            }
        }

        public static string ForwardAllNodesOff
        {
            get
            {
                return "Click to forward all nodes of the type automatically";
            }

        }

 

        /// <summary>
        /// This is a single action text with no On/Off partner.
        /// </summary>
        public static string ForwardTypeAnnotation
        {
            get
            {
                return "Click to set a type-annotation";
            }

        }
 

        /// <summary>
        /// TypeAspects and ProcessAspects differ only in their last noun and list the same four
        /// aspect names in the same order. A change to the set of aspects therefore needs both
        /// texts edited.
        /// </summary>
        public static string TypeAspects
        {
            get
            {
                return "Doubleclick to set aspects (Advanced, Internal, Experimental, Obsolete) for the type";
            }
        }

        public static string ProcessAspects
        {
            get
            {
                return "Doubleclick to set aspects (Advanced, Internal, Experimental, Obsolete) for the process";
            }
        }


        /// <summary>
        /// RemoveEntry and the Add texts below describe a single click with no state to pair with.
        /// </summary>
        public static string RemoveEntry
        {
            get
            {
                return "Click to remove this entry";
            }
        }

        public static string AddOperation
        {
            get
            {
                return "Click to add an operation";
            }            
        }

        public static string AddProperty
        {
            get
            {
                return "Click to add a property";
            }
        }

        public static string AddInterface
        {
            get
            {
                return "Click to add an interface";
            }            
        }

        /// <summary>
        /// The On text is meant for an enabled process node and offers disabling it.
        /// </summary>
        public static string ProcessToggleIsOn
        {
            get
            {
                return "Click to disable the process node";
            }            
        }

        public static string ProcessToggleIsOff
        {
            get
            {
                return "Click to enable the process node";
            }
        }

        /// <summary>
        /// This pair describes one operation's membership in the process node, not the process node
        /// itself.
        /// </summary>
        public static string ProcessParticipationToggleIsOn
        {
            get
            {
                return "Click to remove this operation from being part of the process node";
            }
        }


        public static string ProcessParticipationToggleIsOff
        {
            get
            {
                return "Click to make this operation part of the process node";
            }
        }


        /// <summary>
        /// Unlike the plain-click toggles around it, this pair asks for a Ctrl click. The wording
        /// is the only place in this class where that modifier is named.
        /// </summary>
        public static string FragmentIsDefaultToggleIsOn
        {
            get {
                return "Ctrl click to no longer mark it as a default operation";
            }
        }

        public static string FragmentIsDefaultToggleIsOff
        {
            get
            {
                return "Ctrl click to mark it as a default operation";
            }
        }

        /// <summary>
        /// The pin name 'State' appears quoted inside both texts of this pair as fixed text.
        /// </summary>
        public static string ProcessStateOutToggleIsOn {
            get {
                return "Click to hide the 'State' output pin on the process node";
            }
        }
        
        public static string ProcessStateOutToggleIsOff
        {
            get
            {
                return "Click to show a 'State' output pin on the process node";
            }
        }

        /// <summary>
        /// The On text is meant for an operation that is currently listed in the nodebrowser, and
        /// the click hides it.
        /// </summary>
        public static string MemberPublicToggleIsOn
        {
            get
            {
                return "Click to hide this operation from the nodebrowser";
            }
        }


        public static string MemberPublicToggleIsOff
        {
            get
            {
                return "Click to show this operation in the nodebrowser";
            }
        }

        public static string SignatureIsShowing
        {
            get
            {
                return "Click to hide the signature";
            }
        }

        public static string SignatureIsHidden
        {
            get
            {
                return "Click to show the signature";
            }
        }

        /// <summary>
        /// The Locked text offers manual management and the Unlocked text offers automatic
        /// management.
        /// </summary>
        public static string SignatureIsLocked
        {
            get
            {
                return "Click to manually manage the signature";
            }
        }

        public static string SignatureIsUnlocked
        {
            get
            {
                return "Click to have the signature managed automatically";
            }
        }

        public static string PatchExplorerToggleIsOn
        {
            get
            {
                return "Click to hide the patch explorer";
            }
        }

        /// <summary>
        /// This text sits between the two explorer toggle texts but is not part of that pair. It
        /// names Ctrl+F2 as fixed text instead of reading it from Shortcuts, as HelpFlag does.
        /// </summary>
        public static string PatchExplorerError
        {
            get
            {
                return "There are errors! Open Debug Views (Ctrl+F2) to learn more.";
            }
        }


        public static string PatchExplorerToggleIsOff
        {
            get
            {
                return "Click to show the patch explorer";
            }
        }

   

        public static string HelpFlagToggleIsOn
        {
            get
            {
                return "Click to hide help flags in this patch";
            }
        }

        public static string HelpFlagToggleIsOff
        {
            get
            {
                return "Click to show help flags in this patch";
            }
        }

        /// <summary>
        /// The text is rebuilt on every read, because Shortcuts.Help is converted with ToString
        /// each time, so the message follows that value. Ctrl+H stays fixed text.
        /// </summary>
        public static string HelpFlag
        {
            get
            {
                // The string ends with "Current priority: " and no value, so whoever shows it has
                // to append the priority.
                return "When pressing "+  Shortcuts.Help.ToString() + " on this node in any other patch, this document will open. Press Ctrl+H on this node to toggle the priority with which this document will be choosen as help for this node. Current priority: ";
            }
        }

 
        /// <summary>
        /// The On text is meant for a group that currently adds its name to the parent category.
        /// </summary>
        public static string AppendToggleIsOn
        {
            get
            {
                return "Click to not have this group introduce a new subcategory";
            }
        }

        public static string AppendToggleIsOff
        {
            get
            {
                return "Click to introduce a new subcategory by appending this groups name to the parent category";
            }
        }

        public static string PatchTypeChooser
        {
            get {
                return "Click to choose a patch type";
            }
 
        }

        public static string KnownTypeStructureChooser
        {
            get
            {
                return "Click to choose a known structure for this type";
            }

        }



        public static string NameLabel
        {
            get
            {
                return "Doubleclick to change the name";
            }

        }

        public static string CategoryEditableLabel
        {
            get
            {
                return "Doubleclick to change the category";
            }

        }

        /// <summary>
        /// This is the non-editable counterpart of CategoryEditableLabel and gives no doubleclick
        /// hint.
        /// </summary>
        public static string CategoryLabel
        {
            get
            {
                return "The category";
            }

        }

        /// <summary>
        /// MenuIsCollapsed offers showing the entries, and MenuIsUnCollapsed offers hiding them.
        /// </summary>
        public static string MenuIsCollapsed
        {
            get
            {
                return "Click to show entries of this menu";
            }
        }

        public static string MenuIsUnCollapsed
        {
            get
            {
                return "Click to hide entries of this menu";
            }
        }

        /// <summary>
        /// The definition labels below each name one kind of definition. Class and record state
        /// their mutability in parentheses, using the same mutable/immutable wording as the mutable
        /// toggle texts.
        /// </summary>
        public static string ContainerDefinitionLabel
        {
            get
            {
                return "Process definition";
            }
        }

 

        public static string ClassDefinitionLabel 
        {
            get
            {
                return "Class definition (mutable)";
            }
        }

        public static string RecordDefinitionLabel
        {
            get
            {
                return "Record definition (not mutable)";
            }
        }


        public static string InterfaceDefinitionLabel 
        {
            get
            {
                return "Interface definition";
            }
        }


        public static string ForwardDefinitionLabel
        {
            get
            {
                return "Forward definition";
            }
        }


        public static string OperationDefinitionLabel
        {
            get
            {
                return "Static Operation definition";
            }
        }



        public static string DelegateLabel
        {
            get
            {
                return "Delegate definition";
            }
        }

        /// <summary>
        /// The literal \r\n\r\n leaves one blank line between the two sentences, whatever
        /// Environment.NewLine is.
        /// </summary>
        public static string CannotSetHelpFlag
        {
            get
            {
                return "You cannot set a help flag on this node in this document!\r\n\r\nYou can only set help flags on nodes in this document that are defined in the package this document belongs to.";
            }
        }
        /// <summary>
        /// This ends with the same sentence as FocusedNode, so a change to that sentence has to be
        /// made in both texts.
        /// </summary>
        public static string NoHelpPatchAvailable
        {
            get
            {
                return "There is no dedicated help patch for this node yet.\r\n\r\nClick this bubble for Node Info.";
            }
        }

        public static string FocusedNode
        {
            get
            {
                return "Click this bubble for Node Info.";
            }
        }

        public static string ResetToXMLDoc
        {
            get
            {
                return "Reset this text to the 'original' XML Documentation coming with this import";
            }
        }

        /// <summary>
        /// The container texts describe what each list shows. ProcessContainer instead says that
        /// its order is the order of execution.
        /// </summary>
        public static string SlotContainer
        {
            get
            {
                return "Lists all properties";
            }
        }

        public static string InterfaceContainer
        {
            get
            {
                return "Lists all interfaces";
            }
        }

        public static string MemberContainer
        {
            get
            {
                return "Lists all member operations";
            }
        }

        public static string UtilityContainer
        {
            get
            {
                return "Lists all nesteded elements";
            }
        }

        public static string ProcessContainer
        {
            get
            {
                return "Defines the order of execution of all operations in the process";
            }
        }

 

        public static string ShowPalette
        {
            get
            {
                return "Click to choose a color from the palette";
            }
        }

        public static string HidePalette
        {
            get
            {
                return "Click to hide the palette";
            }
        }



        /// <summary>
        /// SnapShot and StartRecording both describe a right click as a second action, besides the
        /// left click.
        /// </summary>
        public static string SnapShot
        {
            get
            {
                return "Click to take a screenshot of this region to a .png next to this document and the clipboard. Rightclick to show last snapshot in explorer.";
            }
        }

        public static string StartRecording
        {
            get
            {
                return "Click to start recording this region into an animated .gif. Press ESC to stop recording, Rightclick to show last recording in explorer.";
            }
        }

        public static string StopRecording
        {
            get
            {
                return "Click (or press ESC) to stop recording and save the .gif to a file next to this document";
            }
        }

        /// <summary>
        /// The On text is meant for a screenshot that currently includes the cursor.
        /// </summary>
        public static string UseCursorOn
        {
            get
            {
                return "Click to hide the cursor in the screenshot";
            }
        }

        public static string UseCursorOff
        {
            get
            {
                return "Click to include the cursor in the screenshot at a given position";
            }
        }

        public static string CursorPos
        {
            get
            {
                return "Set the position the cursor will show up in a screenshot";
            }
        }

        /// <summary>
        /// Builds the message around hdeVersion, which the text presents as the running version.
        /// For example, "abc" gives "...you're currently running (abc)." followed by NL and the
        /// second sentence. A null version is joined as an empty string, which gives "()".
        /// </summary>
        public static string DocNewerThanHDE(string hdeVersion)
        {
            return "This document was last saved with a newer version than you're currently running (" + hdeVersion + ")." + NL +
                "Things may not look/work as expected. Consider using a newer version of VL instead!";
        }

        /// <summary>
        /// Built the same way as DocNewerThanHDE, but with three sentences separated by NL. The
        /// result has two line breaks and none at the end.
        /// </summary>
        public static string DocOlderThanHDE(string hdeVersion)
        {
            return "This document was last saved with an earlier version than you're currently running (" + hdeVersion + ")." + NL +
                "If you save the document now it may show errors when you then open it again with an earlier version!" + NL +
                "So this could be a good moment to make sure you have a backup of the document before you simply save it to get rid of this hint.";
        }
    }
}
