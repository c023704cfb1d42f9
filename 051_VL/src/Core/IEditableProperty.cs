/*
 * Declares properties that can be set without recording history, with a bool check on a proposed
 * value and a predicate delegate taking the property and that value.
 */
using VL.Core;

namespace VL.Core
{
	public delegate bool PropertyPredicate<T>(IEditableProperty<T> property, T newValue);

	public interface IEditableProperty : IViewableProperty, IIDItem
	{
		void SetValueNoHistoryUngeneric(object value);

		bool AcceptValueObject(object newValue);
	}
	
	public interface IEditableProperty<T> : IViewableProperty<T>, IIDItem
	{
		void SetValueNoHistory(T value);

		bool AcceptValue(T newValue);
	}
}
