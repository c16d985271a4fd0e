/*
 * A single filter condition made of a property name, an operator and an object value, so a value
 * of any type can be compared. OperatorSql turns the operator into SQL comparison text; for IsNull
 * and IsNotNull that text needs no value after it, and a caller building SQL has to leave Value
 * out for those two.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.QueryModel
{
    public class Criterion
    {
        public string PropertyName { get; set; }
        public CriteriaOperator Operator { get; set; }
        public object Value { get; set; }

        /// <summary>
        /// The SQL comparison for Operator; Contains and BeginsWith compare with like, so the caller
        /// adds the wildcards to the value.
        /// </summary>
        public string OperatorSql
        {
            get
            {
                switch (Operator)
                {
                    case CriteriaOperator.EqualTo: return "=";
                    case CriteriaOperator.NotEqual: return "<>";
                    case CriteriaOperator.GreaterThan: return ">";
                    case CriteriaOperator.LesserThan: return "<";
                    case CriteriaOperator.GreaterThanOrEqual: return ">=";
                    case CriteriaOperator.LesserThanOrEqual: return "<=";
                    case CriteriaOperator.NotLike: return "not like";
                    case CriteriaOperator.IsNull: return "is null";
                    case CriteriaOperator.IsNotNull: return "is not null";
                    // Any other operator, including a value cast to the enum that it does not
                    // define, falls through to here and compares with like.
                    default: return "like";
                }
            }
        }

        /// <summary>
        /// Leaves every member unset, so Operator holds the enum's zero value and Value stays null
        /// until assigned.
        /// </summary>
        public Criterion()
        {
        }

        public Criterion(string propertyName, CriteriaOperator criteriaOperator, object value)
        {
            PropertyName = propertyName;
            Operator = criteriaOperator;
            Value = value;
        }
    }
}
