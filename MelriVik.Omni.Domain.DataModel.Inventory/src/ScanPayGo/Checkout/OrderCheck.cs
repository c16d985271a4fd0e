/*
 * A class with no members or behaviour of its own.
 */
namespace MelriVik.Omni.Domain.DataModel.ScanPayGo.Checkout
{
    public class OrderCheck
    {
    }
}
