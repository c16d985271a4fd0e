/*
 * Mask is the aggregate for one inventory task: its group, terminal, journal, vendor, unit and
 * entry options, serialized as a data contract that can also carry the UnknownMask subtype.
 * GetMaskType maps a stored integer type code to the shared MaskType enum, reading that code
 * through a different table depending on whether the terminal is in store-inventory mode. Clear
 * empties the attached journal's lines in place.
 */
using System;
using System.Runtime.Serialization;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    [DataContract(Namespace = "http://omni.example/OmniService/Inv/2017")]
    [KnownType(typeof(SpecialCase.UnknownMask))]
    public class Mask : Entity, IAggregateRoot
	{
		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public int Type { get; set; }

		[DataMember]
		public MaskGroup Group { get; set; }

		[DataMember]
		public Terminal Terminal { get; set; }

		[DataMember]
		public Journal Journal { get; set; }

		[DataMember]
		public MaskUnit Unit { get; set; }

		[DataMember]
		public Vendor Vendor { get; set; }

		[DataMember]
		public bool UseArea { get; set; }

		[DataMember]
		public MaskEntryType EntryType { get; set; }

		[DataMember]
		public QuantityMethod QuantityMethod { get; set; }

		[DataMember]
		public string TransactionId { get; set; }

		[DataMember]
		public MaskSearchForItemBy SearchForItemBy { get; set; }

		[DataMember]
		public string ProductGroupFilter { get; set; }

		[DataMember]
		public bool UseBarcodeUom { get; set; }

		[DataMember]
		public bool LoadItemSalesInfo { get; set; }

		[DataMember]
		public bool AllowImageUpload { get; set; }

		[DataMember]
		public bool AllowAddingLines { get; set; }

		[DataMember]
		public bool ShouldGetTemplate { get; set; }

		[DataMember]
		public MaskLineField MaskLineFields { get; set; }

		[DataMember]
		public int MaxLinesToSend { get; set; }

		[DataMember]
		public bool CycleCounting { get; set; }

		/// <summary>
		/// Leaves every member at its type default, unlike the id constructor, which sets
		/// UseBarcodeUom and AllowAddingLines to true.
		/// </summary>
		public Mask() {}

		public Mask(string id) : base(id)
		{
			Description = string.Empty;
			Type = 0;
			Group = null;
			Terminal = null;
			Journal = null;
			Unit = MaskUnit.BaseUnit;
			Vendor = null;
			UseArea = false;
			EntryType = MaskEntryType.AddNewItem;
			// QuantityMethod starts null, so callers must check it before reading QuickScanQty or
			// the method.
			QuantityMethod = null;
			TransactionId = string.Empty;
			SearchForItemBy = MaskSearchForItemBy.None;
			ProductGroupFilter = string.Empty;
		    UseBarcodeUom = true;
		    AllowImageUpload = false;
		    ShouldGetTemplate = false;
            AllowAddingLines = true;
		}

		/// <summary>
		/// The same integer means different things per mode: it is cast to StoreInventoryMaskType
		/// when terminal.StoreInventory is true, otherwise to InStoreManagementMaskType, and the
		/// matching case picks the MaskType. A null terminal throws when StoreInventory is read.
		/// </summary>
		public static MaskType GetMaskType(int maskType, Terminal terminal)
		{
			if (terminal.StoreInventory)
			{
				// This branch never yields Sale, Transfer, Receiving, Return or Picking; only the
				// in-store management table maps to those.
				switch ((StoreInventoryMaskType)maskType)
				{
					case StoreInventoryMaskType.Purchase:
						return MaskType.Purchase;
					case StoreInventoryMaskType.PositiveAdjustment:
						return MaskType.Positive;
					case StoreInventoryMaskType.NegativeAdjustment:
						return MaskType.Negative;
					case StoreInventoryMaskType.Counting:
						return MaskType.Counting;
					case StoreInventoryMaskType.PriceCheck:
						return MaskType.PriceCheck;
					case StoreInventoryMaskType.Labels:
						return MaskType.Labels;
					case StoreInventoryMaskType.PurchaseReturn:
						return MaskType.PurchaseReturn;
                    case StoreInventoryMaskType.StockRequest:
                        return MaskType.StockRequest;
                    case StoreInventoryMaskType.Prepack:
                        return MaskType.Prepack;
                }
			}
			else
			{
				switch ((InStoreManagementMaskType)maskType)
				{
					case InStoreManagementMaskType.Purchase:
						return MaskType.Purchase;
					case InStoreManagementMaskType.Sale:
						return MaskType.Sale;
					case InStoreManagementMaskType.Positive:
						return MaskType.Positive;
					case InStoreManagementMaskType.Negative:
						return MaskType.Negative;
					case InStoreManagementMaskType.Transfer:
						return MaskType.Transfer;
					case InStoreManagementMaskType.Counting:
						return MaskType.Counting;
					case InStoreManagementMaskType.PriceCheck:
						return MaskType.PriceCheck;
					case InStoreManagementMaskType.Labels:
						return MaskType.Labels;
					case InStoreManagementMaskType.Receiving:
						return MaskType.Receiving;
					case InStoreManagementMaskType.Return:
						return MaskType.Return;
					case InStoreManagementMaskType.Picking:
						return MaskType.Picking;
					case InStoreManagementMaskType.PurchaseReturn:
						return MaskType.PurchaseReturn;
                    case InStoreManagementMaskType.StockRequest:
                        return MaskType.StockRequest;
                    case InStoreManagementMaskType.Prepack:
                        return MaskType.Prepack;
				}
			}

			// Any code with no matching case in either branch ends here as Purchase, so an unknown
			// code is not reported as an error.
			return MaskType.Purchase;
		}

		public void Clear()
		{
			// With no journal nothing happens; when a journal is set, its JournalLines must be
			// non-null for the next line.
			if (Journal == null) return;
			// Clears the list in place, so anything else holding the same journal or list sees it
			// empty too.
			Journal.JournalLines.Clear();
		}

	    /// <summary>
	    /// Returns Description, so a list bound to masks shows their descriptions.
	    /// </summary>
	    public override string ToString()
	    {
	        return Description;
	    }
	}
}
