/*
 * Declares a visitor that returns a T for a document, a property or an identified list, each in
 * editable and viewable forms.
 */
using VL.Core.Model;

namespace VL.Core
{
	public interface IVisitor<out T>
	{
		T Visit(IDocument document);

		T Visit<TValue>(IEditableProperty<TValue> property);

		T Visit<TValue>(IViewableProperty<TValue> property);

		T Visit<TIdItem>(IEditableIDList<TIdItem> list) where TIdItem : IIDItem;

		T Visit<TIdItem>(IViewableIDList<TIdItem> list) where TIdItem : IIDItem;
	}
}
