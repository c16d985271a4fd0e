/*
 * Action item holding a lookup id, a card view and an entity id. All three are taken by its only
 * constructor, which every subclass must call.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class LookUp : ActionItem
    {
        public string LookUpId { get; set; }
        public string CardView { get; set; }
        public string EntityId { get; set; }

        public LookUp(string lookUpId, string cardView, string entityId)
        {
            LookUpId = lookUpId;
            CardView = cardView;
            EntityId = entityId;
        }
    }
}
