/*
 * One serializable journal line: an item with its entered and expected quantities, area, unit,
 * serial and lot numbers, optional expiry date and attached pictures.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    [DataContract(Namespace = "http://omni.example/OmniService/Inv/2017")]
    public class JournalLine : Entity
	{
		private List<PictureInfo> pictureInfos;

		[DataMember]
		public InventoryItem Item { get; set; }

		[DataMember]
		public decimal Qty { get; set; }

		[DataMember]
		public decimal ExpectedQty { get; set; }

		[DataMember]
		public string AreaId { get; set; }

		[DataMember]
		public bool Voided { get; set; }

		[DataMember]
		public UnitOfMeasure UnitOfMeasure { get; set; }

		[DataMember]
		public string SerialNumber { get; set; }

		[DataMember]
		public string LotNumber { get; set; }

		/// <summary>
		/// With EmitDefaultValue false, a null ExpirationDate is left out of the serialized
		/// payload.
		/// </summary>
		[DataMember(IsRequired = false, EmitDefaultValue = false)]
		public DateTime? ExpirationDate { get; set; }

		[DataMember]
		public bool EndTransferRecord { get; set; }

		/// <summary>
		/// Counted is excluded from serialization and lives only in memory; Journal's
		/// counted-per-area figure depends on it.
		/// </summary>
		[IgnoreDataMember]
		public bool Counted { get; set; }

		/// <summary>
		/// PictureInfos carries no DataMember attribute, so pictures are not part of the data
		/// contract.
		/// </summary>
		public List<PictureInfo> PictureInfos
		{
			get { return pictureInfos; }
			set { pictureInfos = value; }
		}

		/// <summary>
		/// Leaves pictureInfos and every string null; only the id constructor sets the defaults
		/// below.
		/// </summary>
		public JournalLine()
		{}

		public JournalLine(string journalLineId) : base(journalLineId)
		{
			Item = null;
			Qty = decimal.Zero;
			ExpectedQty = decimal.Zero;
			AreaId = string.Empty;
			Voided = false;
			UnitOfMeasure = null;
            pictureInfos = new List<PictureInfo>();

            SerialNumber = string.Empty;
            LotNumber = string.Empty;

			Counted = false;
		}
    }
}
