/*
 * The replicated form of one menu line: seventeen string properties with no logic. It matches
 * MenuLine member for member, except that it has LineType and CardViewId where MenuLine has
 * OriginalCodeType and CardView, so a copy between the two cannot match those members by name.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Replication
{
    public class ReplInvMenuLine
    {
        public string MenuId { get; set; }
        public string LineId { get; set; }
        public string Text { get; set; }
        public string LineType { get; set; }
        public string CodeType { get; set; }
        public string Code { get; set; }
        public string Bitmap { get; set; }
        public string Status { get; set; }
        public string MaskType { get; set; }
        public string MaskGroupId { get; set; }
        public string MaskId { get; set; }
        public string VendorId { get; set; }
        public string CustomerId { get; set; }
        public string LocationCode { get; set; }
        public string CardViewId { get; set; }
        public string ItemNo { get; set; }
        public string WebViewUrl { get; set; }
    }
}
