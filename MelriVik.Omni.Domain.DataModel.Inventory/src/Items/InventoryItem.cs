/*
 * Describes a stock item sent over the data contract and picks which unit of measure applies to
 * it. One GetCurrentUom overload is driven by a Mask and the barcode's unit, the other by the
 * static InventoryAppSettings.UnitOfMeasureDocumentMode plus the barcode and ItemUOMs. Both start
 * from an UnknownUnitOfMeasure and return it when no branch picks a unit.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Base.Retail.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Items.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Utils;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Items
{
    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2017")]
    [KnownType(typeof(UnknownInventoryItem))]
    [KnownType(typeof(UnknownUnitOfMeasure))]
    public class InventoryItem : Entity, IAggregateRoot
    {
        [DataMember]
        public Base.Retail.Barcode Barcode { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Description2 { get; set; }

        [DataMember]
        public string ProductGroupCode { get; set; }

        [DataMember]
        public string VendorId { get; set; }

        [DataMember]
        public string VendorItemId { get; set; }

        [DataMember]
        public UnitOfMeasure BaseUOM { get; set; }

        [DataMember]
        public UnitOfMeasure PurchaseUOM { get; set; }

        [DataMember]
        public UnitOfMeasure SalesUOM { get; set; }

        [DataMember]
        public VariantRegistration Variant { get; set; }

        [DataMember]
        public bool ScaleItem { get; set; }

        [DataMember]
        public List<UnitOfMeasure> ItemUOMs { get; set; }

        [DataMember]
        public bool HasVariants { get; set; }

        [DataMember]
        public bool Blocked { get; set; }

        [DataMember]
        public bool BlockNegativeAdjustment { get; set; }

        [DataMember]
        public bool BlockPositiveAdjustment { get; set; }

        [DataMember]
        public bool BlockPurchaseReturn { get; set; }

        /// <summary>
        /// Not serialized, so an item received over the contract has a null ItemTrackingCode until
        /// it is set on that side.
        /// </summary>
        [IgnoreDataMember]
        public ItemTrackingCode ItemTrackingCode { get; set; }

        public InventoryItem() { }

        public InventoryItem(string itemId) : base(itemId)
        {
            Barcode = null;
            Description = string.Empty;
            Description2 = string.Empty;
            ProductGroupCode = string.Empty;
            VendorId = string.Empty;
            BaseUOM = null;
            PurchaseUOM = null;
            SalesUOM = null;
            Variant = null;
            ScaleItem = false;
            Blocked = false;
            BlockNegativeAdjustment = false;
            BlockPositiveAdjustment = false;
            BlockPurchaseReturn = false;
            HasVariants = false;
            // An empty list rather than null, so the FirstOrDefault lookup in the document
            // overload finds nothing instead of throwing. VendorItemId is not assigned here and
            // stays null.
            ItemUOMs = new List<UnitOfMeasure>();
        }

        
        /// <summary>
        /// The barcode path runs only when the mask asks for it and the barcode has a non-empty
        /// unit id. A null Barcode or an empty unit id falls through to the mask's Unit choice.
        /// </summary>
        public UnitOfMeasure GetCurrentUom(Mask mask)
        {
            UnitOfMeasure UOM = new UnknownUnitOfMeasure();
            if (mask.UseBarcodeUom && !string.IsNullOrEmpty(Barcode?.UnitOfMeasureId))
            {
                // Checked base, purchase, sales in that order, so if two share an id the first
                // wins; the item's own instance is returned, not a copy.
                if (Barcode.UnitOfMeasureId == BaseUOM.Id)
                {
                    UOM = BaseUOM;
                }
                else if (Barcode.UnitOfMeasureId == PurchaseUOM.Id)
                {
                    UOM = PurchaseUOM;
                }
                else if (Barcode.UnitOfMeasureId == SalesUOM.Id)
                {
                    UOM = SalesUOM;
                }
                else
                {
                    // A barcode unit not among the three gets a new UnitOfMeasure built from its
                    // id and the item Id. ItemUOMs is not consulted, so its QtyPerUom is whatever
                    // that constructor sets.
                    UOM = new UnitOfMeasure(Barcode.UnitOfMeasureId, Id);//UOM not in UOM table
                }
            }
            else
            {
                if (mask.Unit == MaskUnit.BaseUnit)
                {
                    UOM = BaseUOM;
                }
                else if (mask.Unit == MaskUnit.SalesUnit)
                {
                    UOM = SalesUOM;
                }
                else if (mask.Unit == MaskUnit.PurchaseUnit)
                {
                    UOM = PurchaseUOM;
                }
            }

            return UOM;
        }

        
        /// <summary>
        /// The result depends on the static app-wide mode, so the same item can yield different
        /// units as that setting changes.
        /// </summary>
        public UnitOfMeasure GetCurrentUom(Document document = null)
        {
            UnitOfMeasure UOM = new UnknownUnitOfMeasure();
            if (InventoryAppSettings.UnitOfMeasureDocumentMode == InventoryAppSettings.DocumentUomMode.FromBarcodeThenBaseUnitOfMeasure ||
                InventoryAppSettings.UnitOfMeasureDocumentMode == InventoryAppSettings.DocumentUomMode.FromBarcodeThenPurchaseUnitOfMeasure ||
                InventoryAppSettings.UnitOfMeasureDocumentMode == InventoryAppSettings.DocumentUomMode.FromBarcodeThenSalesUnitOfMeasure)
            {
                // With no barcode, the three FromBarcodeThen modes fall back to the base, purchase
                // or sales unit named in the mode.
                if (Barcode == null)
                {
                    if (InventoryAppSettings.UnitOfMeasureDocumentMode == InventoryAppSettings.DocumentUomMode.FromBarcodeThenBaseUnitOfMeasure)
                    {
                        UOM = BaseUOM;
                    }
                    else if (InventoryAppSettings.UnitOfMeasureDocumentMode == InventoryAppSettings.DocumentUomMode.FromBarcodeThenPurchaseUnitOfMeasure)
                    {
                        UOM = PurchaseUOM;
                    }
                    else if (InventoryAppSettings.UnitOfMeasureDocumentMode == InventoryAppSettings.DocumentUomMode.FromBarcodeThenSalesUnitOfMeasure)
                    {
                        UOM = SalesUOM;
                    }
                }
                else
                {
                    // A fresh UnitOfMeasure is built below carrying only an id and QtyPerUom. The
                    // starting 1 is overwritten by every branch.
                    decimal qtyPerUom = 1;
                    string id = Barcode.UnitOfMeasureId;
                    // Order here is purchase, sales, base, unlike the mask overload, which tries
                    // base first.
                    if (Barcode.UnitOfMeasureId == PurchaseUOM.Id)
                    {
                        qtyPerUom = PurchaseUOM.QtyPerUom;
                    }
                    else if (Barcode.UnitOfMeasureId == SalesUOM.Id)
                    {
                        qtyPerUom = SalesUOM.QtyPerUom;
                    }
                    else if (Barcode.UnitOfMeasureId == BaseUOM.Id)
                    {
                        qtyPerUom = BaseUOM.QtyPerUom;
                    }
                    else
                    {
                        // Example: barcode unit BOX matches none of the three and ItemUOMs holds
                        // BOX with QtyPerUom 12, so the result is BOX with 12. If BOX is absent,
                        // both id and QtyPerUom switch to the base unit's.
                        UnitOfMeasure itemUOM = ItemUOMs.FirstOrDefault(x => x.Id == Barcode.UnitOfMeasureId);
                        if (itemUOM == null)
                        {
                            qtyPerUom = BaseUOM.QtyPerUom;
                            id = BaseUOM.Id;
                        }
                        else
                        {
                            qtyPerUom = itemUOM.QtyPerUom;
                        }
                    }

                    // The second constructor argument is empty here, not the item Id used in the
                    // mask overload.
                    UOM = new UnitOfMeasure(id, string.Empty);
                    UOM.QtyPerUom = qtyPerUom;
                }
            }
            else if (InventoryAppSettings.UnitOfMeasureDocumentMode == InventoryAppSettings.DocumentUomMode.FromBaseUnitOfMeasure)
            {
                // The non-barcode modes return the item's own unit object, so changing the result
                // changes the item.
                UOM = BaseUOM;
            }
            else if (InventoryAppSettings.UnitOfMeasureDocumentMode == InventoryAppSettings.DocumentUomMode.FromPurchaseUnitOfMeasure)
            {
                UOM = PurchaseUOM;
            }
            else if (InventoryAppSettings.UnitOfMeasureDocumentMode == InventoryAppSettings.DocumentUomMode.FromSalesOfMeasure)
            {
                UOM = SalesUOM;
            }

            // If the mode matches none of the listed values, the UnknownUnitOfMeasure created at
            // the start is returned.
            return UOM;
        }

        
        /// <summary>
        /// Asymmetric: an item without a Variant matches any item with the same Id. An item with
        /// one needs the other's Variant id to be equal, and a null other Variant gives false
        /// unless Variant.Id is itself null.
        /// </summary>
        public bool Compare(InventoryItem item)
        {
            return Id == item.Id &&
                   (Variant == null || Variant.Id == item.Variant?.Id);
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
