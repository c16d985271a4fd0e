/*
 * Enum of logical operators for queries: And is 0, Or is 1.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.QueryModel
{
    public enum QueryOperator
    {
        And,
        Or
    }
}
