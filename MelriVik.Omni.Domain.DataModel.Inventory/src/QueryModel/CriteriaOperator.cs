/*
 * Enum of comparison operators for query criteria, numbered 0 (EqualTo) to 11 (Contains) in
 * declaration order.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.QueryModel
{
    public enum CriteriaOperator
    {
        EqualTo,
        NotEqual,
        GreaterThan,
        LesserThan,
        GreaterThanOrEqual,
        LesserThanOrEqual,
        Like,
        NotLike,
        IsNull,
        IsNotNull,
        BeginsWith,
        Contains
    }
}
