// Stand-in for Topten.RichTextKit (package not served): undo/redo of document edits.
using System;
using System.Collections.Generic;

namespace Topten.RichTextKit.Utils
{
    public abstract class UndoUnit<T>
    {
        public abstract void Do(T context);
        public abstract void Undo(T context);
        public virtual void Redo(T context) => Do(context);
    }

    /// <summary>
    /// Units done inside an open group undo and redo together.
    /// </summary>
    public class UndoManager<T>
    {
        readonly T _context;
        readonly List<List<UndoUnit<T>>> _undoStack = new List<List<UndoUnit<T>>>();
        readonly List<List<UndoUnit<T>>> _redoStack = new List<List<UndoUnit<T>>>();
        List<UndoUnit<T>> _openGroup;
        int _groupDepth;

        public UndoManager(T context)
        {
            _context = context;
        }

        public bool CanUndo => _undoStack.Count > 0;
        public bool CanRedo => _redoStack.Count > 0;

        /// <summary>
        /// The name is dropped in this stub, whereas RichTextKit keeps the description on the group
        /// it opens.
        /// </summary>
        public IDisposable OpenGroup(string name)
        {
            if (_groupDepth++ == 0)
                _openGroup = new List<UndoUnit<T>>();
            return new GroupCloser(this);
        }

        void CloseGroup()
        {
            if (--_groupDepth == 0)
            {
                if (_openGroup.Count > 0)
                    _undoStack.Add(_openGroup);
                _openGroup = null;
            }
        }

        public void Do(UndoUnit<T> unit)
        {
            unit.Do(_context);
            _redoStack.Clear();
            if (_openGroup != null)
                _openGroup.Add(unit);
            else
                _undoStack.Add(new List<UndoUnit<T>> { unit });
        }

        public void Undo()
        {
            if (!CanUndo)
                return;
            var group = _undoStack[_undoStack.Count - 1];
            _undoStack.RemoveAt(_undoStack.Count - 1);
            for (int i = group.Count - 1; i >= 0; i--)
                group[i].Undo(_context);
            _redoStack.Add(group);
        }

        public void Redo()
        {
            if (!CanRedo)
                return;
            var group = _redoStack[_redoStack.Count - 1];
            _redoStack.RemoveAt(_redoStack.Count - 1);
            foreach (var unit in group)
                unit.Redo(_context);
            _undoStack.Add(group);
        }

        public void Clear()
        {
            _undoStack.Clear();
            _redoStack.Clear();
        }

        sealed class GroupCloser : IDisposable
        {
            UndoManager<T> _owner;
            public GroupCloser(UndoManager<T> owner) { _owner = owner; }
            public void Dispose()
            {
                _owner?.CloseGroup();
                _owner = null;
            }
        }
    }
}
