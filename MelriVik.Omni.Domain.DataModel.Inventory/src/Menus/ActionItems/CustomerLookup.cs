/*
 * LookUp subclass with no members of its own; it forwards all three strings to LookUp's
 * constructor.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class CustomerLookup : LookUp
    {
        public CustomerLookup(string lookUpId, string cardView, string entityId)
            : base(lookUpId, cardView, entityId)
        {
        }
    }
}
