// Stand-in for the back-office web service's database: the tables of the data file named on the
// command line, read into the app's own model classes, and what the app has sent since the start.
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;

namespace OmniServer
{
    public class Data
    {
        // When set, every request must carry it in the LsKey header (the key typed in the app's settings).
        public string ServiceKey { get; set; }
        public List<ReplStore> Stores { get; set; } = new List<ReplStore>();
        public List<Terminal> Terminals { get; set; } = new List<Terminal>();
        public List<ReplStaff> Staff { get; set; } = new List<ReplStaff>();
        public List<ReplInvLocation> Locations { get; set; } = new List<ReplInvLocation>();
        public List<ReplItem> Items { get; set; } = new List<ReplItem>();
        public List<ReplBarcode> Barcodes { get; set; } = new List<ReplBarcode>();
        public List<ReplItemVariantRegistration> Variants { get; set; } = new List<ReplItemVariantRegistration>();
        public List<ReplExtendedVariantValue> VariantValues { get; set; } = new List<ReplExtendedVariantValue>();
        public List<ReplItemUnitOfMeasure> Units { get; set; } = new List<ReplItemUnitOfMeasure>();
        public List<ReplPrice> Prices { get; set; } = new List<ReplPrice>();
        public List<ReplItemTrackingCode> TrackingCodes { get; set; } = new List<ReplItemTrackingCode>();
        public List<ReplBarcodeMask> BarcodeMasks { get; set; } = new List<ReplBarcodeMask>();
        public List<ReplBarcodeMaskSegment> BarcodeMaskSegments { get; set; } = new List<ReplBarcodeMaskSegment>();
        public List<ReplGS1BarcodeSetup> Gs1Setups { get; set; } = new List<ReplGS1BarcodeSetup>();
        public List<ReplInvOrderQty> OrderQuantities { get; set; } = new List<ReplInvOrderQty>();
        public List<ReplVendor> Vendors { get; set; } = new List<ReplVendor>();
        public List<ReplCustomer> Customers { get; set; } = new List<ReplCustomer>();
        public List<ReplInvMenu> Menus { get; set; } = new List<ReplInvMenu>();
        public List<ReplInvMask> Masks { get; set; } = new List<ReplInvMask>();
        public List<Stock> Stock { get; set; } = new List<Stock>();
        public List<Document> Documents { get; set; } = new List<Document>();
        public List<AsnDocument> AsnDocuments { get; set; } = new List<AsnDocument>();
        public List<CustomerOrderPickHeader> CustomerOrders { get; set; } = new List<CustomerOrderPickHeader>();
        public List<ScanPayGoOrder> ScanPayGoOrders { get; set; } = new List<ScanPayGoOrder>();

        // Sent by the app.
        public List<SentDocument> SentDocuments { get; } = new List<SentDocument>();
        public List<Mask> Worksheets { get; } = new List<Mask>();
        public List<SentImage> Images { get; } = new List<SentImage>();
        public List<AsnScannedLine> AsnScans { get; } = new List<AsnScannedLine>();
        public List<COPickingLabel> Labels { get; } = new List<COPickingLabel>();
    }

    public class Stock
    {
        public string ItemId { get; set; }
        public string VariantId { get; set; }
        public string Location { get; set; }
        public decimal Qty { get; set; }
    }

    public class ScanPayGoOrder
    {
        public string Id { get; set; }
    }

    public class SentDocument
    {
        public Document Document { get; set; }
        public string Location { get; set; }
    }

    public class SentImage
    {
        public string ItemId { get; set; }
        public string MaskNo { get; set; }
        public string TransactionNo { get; set; }
        public int LineNo { get; set; }
        public string DocNo { get; set; }
        public string Image { get; set; }
        public string Description { get; set; }
    }
}
