/*
 * A menu action carrying the location code and vendor number it was built with, kept as plain
 * settable properties on an ActionItem.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class ReceiveAsnDocumentList : ActionItem
    {
        public string LocationCode { get; set; }
        public string VendorNo { get; set; }

        public ReceiveAsnDocumentList(string locationCode, string vendorNo)
        {
            LocationCode = locationCode;
            VendorNo = vendorNo;
        }
    }
}
