/*
 * Internal contract for an explorer entry's view: editable label, owning View, placement, size,
 * active flag and models.
 */
namespace VL.Lang.View
{
    internal interface IExplorerEntryView
    {
        string Label { get; }
        void EditLabel();
        View View { get; }
        System.Drawing.PointF Position { get; set; }
        System.Drawing.SizeF Size { get; }
        object EntryModel { get; set; }
        bool IsActive { get; set; }
        VL.Model.Element Model { get; }
    }
}
