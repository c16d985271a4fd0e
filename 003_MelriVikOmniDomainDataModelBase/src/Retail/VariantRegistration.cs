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
    }
}
