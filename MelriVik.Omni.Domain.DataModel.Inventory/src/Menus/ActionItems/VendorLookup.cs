/*
 * Adds nothing to LookUp; its constructor passes all three arguments straight to the base.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class VendorLookup : LookUp
    {
        public VendorLookup(string lookUpId, string cardView, string entityId)
            : base(lookUpId, cardView, entityId)
        {}
    }
}
