/*
 * Holds a customer record keyed by the id passed to the base entity, with a name that starts empty
 * and doubles as its text form.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Customers
{
    public class Customer : Entity, IAggregateRoot
    {
        public string Name { get; set; }

        public Customer(string customerId)
            : base(customerId)
        {
            Name = string.Empty;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
