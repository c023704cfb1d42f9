using System;
using VL.Core;

namespace VL.Core
{
	// interface for a distinguishable part of a model
	public interface IIDItem : INamed
	{
		new string UniqueName { get; set; }

		IIDContainer Owner { get; set; }

        IServiceProvider ServiceProvider { get; }

        event RootingChangedEventHandler RootingChanged;

		bool IsRooted { get; }

		// marks the item as changed
		void MarkChanged();
		/// <summary>
		/// Resets the changed state that MarkChanged sets.
		/// </summary>
		void AcknowledgeChanges();
		bool IsChanged { get; }
	}
}
