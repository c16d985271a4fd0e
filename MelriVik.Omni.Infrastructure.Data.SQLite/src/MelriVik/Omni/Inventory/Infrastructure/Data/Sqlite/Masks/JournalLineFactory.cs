/*
 * Maps one journal-line row from a data reader to a JournalLine. The item, and any variant, are
 * fetched through ItemRepository, so each row costs extra lookups. Nullable columns are checked
 * for DBNull before use, and the others are converted directly.
 */
using System;
using System.Data;
using System.Globalization;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory;

namespace MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Masks
{
	class JournalLineFactory
	{
		#region FieldName Constants

		internal static class FieldNames
		{
			public const string Id = "TRANSACTIONID";
			public const string LineNum = "LINENUM";
			public const string StoreId = "STOREID";
			public const string ItemId = "ITEMID";
			public const string Description = "DESCRIPTION";
			public const string Qty = "QTY";
			public const string VariantId = "VARIANTID";
			public const string AreaId = "AREAID";
			public const string LotNumber = "LOTNUMBER";
			public const string SerialNumber = "SERIALNUMBER";
			public const string ExpirationDate = "EXPIRATIONDATE";
			public const string Voided = "VOIDED";
			public const string UnitOfMeasureCode = "UNITOFMEASURECODE";
			public const string QtyPerUnitOfMeasure = "QTYPERUNITOFMEASURE";
			public const string Barcode = "BARCODE";
			public const string Picture = "PICTURE";
			public const string PictureComment = "PICTURECOMMENT";
			public const string UnitOfMeasureDescription = "UNITOFMEASUREDESCRIPTION";
		}

		#endregion

		public JournalLine BuildEntity(IDataReader reader)
		{
			var result = new JournalLine(reader[FieldNames.LineNum].ToString());
			var itemRep = new ItemRepository();
			// The item must be loaded first, because the variant and barcode steps below assign
			// onto result.Item.
			result.Item = itemRep.ItemGetById(reader[FieldNames.ItemId].ToString(), true);

			// Both this quantity and QtyPerUnitOfMeasure are parsed from text in the current
			// culture. An empty or DBNull value throws.
			result.Qty = Convert.ToDecimal(reader[FieldNames.Qty].ToString());
			result.Voided = SqlMobileHelper.ToBool(reader[FieldNames.Voided]); 

			// When AREAID is DBNull, AreaId keeps its default.
			if (reader[FieldNames.AreaId] != DBNull.Value) result.AreaId = reader[FieldNames.AreaId].ToString();

			// These direct string casts throw InvalidCastException on DBNull, so these columns and
			// EXPIRATIONDATE must hold text, which may be empty.
			result.LotNumber = (string)reader[FieldNames.LotNumber];
			result.SerialNumber = (string)reader[FieldNames.SerialNumber];

			var expirationDate = (string)reader[FieldNames.ExpirationDate];
			// An empty expiration leaves ExpirationDate unset. Other text is parsed with the
			// invariant culture, so the result does not depend on device settings.
			if (!string.IsNullOrEmpty(expirationDate))
			{
				result.ExpirationDate = Convert.ToDateTime(expirationDate, CultureInfo.InvariantCulture);
			}

			if (reader[FieldNames.VariantId] != DBNull.Value)
			{
				result.Item.Variant = itemRep.VariantGetById(reader[FieldNames.VariantId].ToString(), result.Item.Id);
			}

			result.UnitOfMeasure = new Domain.DataModel.Base.Retail.UnitOfMeasure(reader[FieldNames.UnitOfMeasureCode].ToString(),
																		Convert.ToDecimal(reader[FieldNames.QtyPerUnitOfMeasure].ToString()));

			result.UnitOfMeasure.ShortDescription = reader[FieldNames.UnitOfMeasureDescription].ToString();

			if (reader[FieldNames.Barcode] != DBNull.Value)
				result.Item.Barcode = new Domain.DataModel.Base.Retail.Barcode(reader[FieldNames.Barcode].ToString());

			// One PictureInfo is added for every row. When the picture columns are DBNull, both
			// fields become empty strings.
			result.PictureInfos.Add(new PictureInfo { Base64 = Convert.ToString(reader[FieldNames.Picture].ToString()), TextComment = Convert.ToString(reader[FieldNames.PictureComment].ToString()) });

			return result;
		}
	}
}
