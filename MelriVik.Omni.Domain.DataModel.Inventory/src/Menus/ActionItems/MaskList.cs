using MelriVik.Omni.Domain.DataModel.Inventory.Masks;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    /// <summary>
    /// Action item with a mask type number, a MaskGroup and a caption, all set by its constructor
    /// and still settable afterwards.
    /// </summary>
    public class MaskList : ActionItem
    {
        public int MaskType { get; set; }
        public MaskGroup MaskGroup { get; set; }
        public string Caption { get; set; }

        public MaskList(int maskType, MaskGroup maskGroup, string caption)
        {
            MaskType = maskType;
            MaskGroup = maskGroup;
            Caption = caption;
        }
    }
}
