/*
 * Declares observable properties in an untyped form, exposing an object value and its Type, and a
 * generic form with a typed Value; both change events pass the new value before the old.
 */
using System;
using VL.Core;

namespace VL.Core
{
	public delegate void PropertyDelegate(IViewableProperty property, Object newValue, Object oldValue);
	public delegate void PropertyDelegate<T>(IViewableProperty<T> property, T newValue, T oldValue);

	public interface IViewableProperty : IIDItem
	{
		object ValueObject { get; }

		Type ValueType { get; }

		event PropertyDelegate ValueObjectChanged;
	}
	
	public interface IViewableProperty<T> : IIDItem
	{
		T Value { get; }

		event PropertyDelegate<T> ValueChanged;
	}
}
