/*
 * Copies one menu line row into a MenuLine, one property per column in FieldNames. Every value is
 * taken as text through ToString with no parsing, so a NULL column becomes an empty string and no
 * conversion can fail here. Codes, status and mask fields are not interpreted in this file.
 */
using System.Data;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Menus
{
    class MenuLineFactory
    {
        /// <summary>
        /// The query must return all of these columns, because BuildEntity reads each one on every
        /// call.
        /// </summary>
        internal static class FieldNames
        {
            public const string Id = "MENUID";
            public const string LineId = "LINEID";
            public const string Text = "TEXT";
            public const string CodeType = "CODETYPE";
            public const string Code = "CODE";
            public const string Bitmap = "BITMAP";
            public const string Status = "STATUS";
            public const string OriginalCodeType = "ORIGINALCODETYPE";
            public const string MaskType = "MASKTYPE";
            public const string MaskGroupId = "MASKGROUPID";
            public const string MaskId = "MASKID";
            public const string VendorId = "VENDORID";
            public const string CustomerId = "CUSTOMERID";            
            public const string LocationCode = "LOCATIONCODE";
            public const string CardView = "CARDVIEW";
            public const string ItemId = "ITEMID";
            public const string WebViewUrl = "WEBVIEWURL";
        }

        public MenuLine BuildEntity(IDataReader reader)
        {
            // The line is built with the parameterless constructor and filled property by
            // property, unlike the header, whose id goes to its constructor.
            var menuLine = new MenuLine();

            menuLine.MenuId = reader[FieldNames.Id].ToString();
            menuLine.LineId = reader[FieldNames.LineId].ToString();
            menuLine.Text = reader[FieldNames.Text].ToString();
         
            // CodeType and OriginalCodeType are two separate columns kept as given; neither is
            // derived from the other here.
            menuLine.CodeType = reader[FieldNames.CodeType].ToString();
            menuLine.Code = reader[FieldNames.Code].ToString();
            menuLine.Bitmap = reader[FieldNames.Bitmap].ToString();
            menuLine.Status = reader[FieldNames.Status].ToString();
            menuLine.OriginalCodeType = reader[FieldNames.OriginalCodeType].ToString();
            menuLine.MaskType = reader[FieldNames.MaskType].ToString();
            menuLine.MaskGroupId = reader[FieldNames.MaskGroupId].ToString();
            menuLine.MaskId = reader[FieldNames.MaskId].ToString();
            menuLine.VendorId = reader[FieldNames.VendorId].ToString();
            menuLine.CustomerId = reader[FieldNames.CustomerId].ToString();
            menuLine.LocationCode = reader[FieldNames.LocationCode].ToString();
            menuLine.CardView = reader[FieldNames.CardView].ToString();
            // The ITEMID column is stored in the ItemNo property.
            menuLine.ItemNo = reader[FieldNames.ItemId].ToString();
            menuLine.WebViewUrl = reader[FieldNames.WebViewUrl].ToString();
            return menuLine;
        }     
    }
}
