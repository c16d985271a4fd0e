/*
 * LookUp that also stores a LocationCode; the first three arguments go to LookUp's constructor,
 * and the fourth is kept here.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class ItemLookup : LookUp
    {
        public string LocationCode { get; set; }

        public ItemLookup(string lookUpId, string cardView, string entityId, string locationCode)
            : base(lookUpId, cardView, entityId)
        {
            LocationCode = locationCode;
        }
    }
}
