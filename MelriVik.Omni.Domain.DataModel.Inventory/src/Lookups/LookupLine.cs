/*
 * A title/description pair that forms one line of a customer, item or vendor lookup; the
 * parameterless constructor leaves both null.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Lookups
{
    public class LookupLine
    {
        public string Title { get; set; }
        public string Description { get; set; }

        public LookupLine() {}

        public LookupLine(string title, string description)
        {
            Title = title;
            Description = description;
        }
    }
}
