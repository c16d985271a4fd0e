/*
 * Action item whose only addition is a settable Url string.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems
{
    public class CentralWebView : ActionItem
    {
        public string Url { get; set; }
    }
}
