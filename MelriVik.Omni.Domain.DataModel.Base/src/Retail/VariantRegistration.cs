/*
 * Variant registration with a framework code and six dimension texts; its text form joins the id
 * with the non-empty dimensions.
 */
using System.Linq;

namespace MelriVik.Omni.Domain.DataModel.Base.Retail
{
    public class VariantRegistration : Variant
    {
        public string FrameworkCode { get; set; }
        public string Dimension1 { get; set; }
        public string Dimension2 { get; set; }
        public string Dimension3 { get; set; }
        public string Dimension4 { get; set; }
        public string Dimension5 { get; set; }
        public string Dimension6 { get; set; }

        public VariantRegistration()
        {
        }

        public VariantRegistration(string id) : base(id, string.Empty)
        {
        }

        // What the variant lists and line views show: the variant code and its dimensions.
        public override string ToString()
        {
            // Null and empty parts are dropped before joining, so no double spaces appear: Id
            // "V1", Dimension1 "Red", Dimension2 "" and Dimension3 "L" give "V1 Red L".
            return string.Join(" ", new[] { Id, Dimension1, Dimension2, Dimension3, Dimension4, Dimension5, Dimension6 }.Where(d => !string.IsNullOrEmpty(d)));
        }
    }
}
