/*
 * Replication record for an item's price in a store. It has fields for variant, unit of measure,
 * customer discount group, loyalty scheme and currency, plus the unit price including VAT and a
 * deletion flag.
 */
namespace MelriVik.Omni.Domain.DataModel.Base.Replication
{
    public class ReplPrice
    {
        public string StoreId { get; set; }
        public string ItemId { get; set; }
        public string VariantId { get; set; }
        public string UnitOfMeasure { get; set; }
        public string CustomerDiscountGroup { get; set; }
        public string LoyaltySchemeCode { get; set; }
        public string CurrencyCode { get; set; }
        public decimal UnitPriceInclVat { get; set; }
        public bool IsDeleted { get; set; }
    }
}
