/*
 * Action item carrying only a MaskId string, which is given at construction.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class MaskProcess : ActionItem
    {
        public string MaskId { get; set; }

        public MaskProcess(string maskId)
        {
            MaskId = maskId;
        }
    }
}
