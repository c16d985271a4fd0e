/*
 * Loads the lines of one menu from MENULINETABLE, keeping only lines whose STATUS is '0' and
 * ordering them by LINEID. The populator copies each column as text into a MenuLine, so NULL
 * columns become empty strings.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.Sqlite;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Menus
{
    class MenuLineProvider : DataProvider
    {
        const string TableName = "MENULINETABLE";

        private static MenuLine MenuLinePopulator(IDataReader dr)
        {
            MenuLine item = new MenuLine();
            item.MenuId = dr["MENUID"].ToString();
            item.LineId = dr["LINEID"].ToString();
            item.Text = dr["TEXT"].ToString();
            item.CodeType = dr["CODETYPE"].ToString();
            item.Code = dr["CODE"].ToString();
            item.Bitmap = dr["BITMAP"].ToString();
            item.Status = dr["STATUS"].ToString();
            item.OriginalCodeType = dr["ORIGINALCODETYPE"].ToString();
            item.MaskType = dr["MASKTYPE"].ToString();
            item.MaskGroupId = dr["MASKGROUPID"].ToString();
            item.MaskId = dr["MASKID"].ToString();
            item.VendorId = dr["VENDORID"].ToString();
            item.CustomerId = dr["CUSTOMERID"].ToString();
            item.LocationCode = dr["LOCATIONCODE"].ToString();
            item.CardView = dr["CARDVIEW"].ToString();
            // The ITEMID column feeds the ItemNo property, not a property named after the column.
            item.ItemNo = dr["ITEMID"].ToString();
            item.WebViewUrl = dr["WEBVIEWURL"].ToString();

            return item;
        }

        public List<MenuLine> GetListById(Connection connection, string menuId)
        {
            // STATUS is compared to the text '0', so rows with any other status, or a NULL status,
            // are left out of the menu.
            using (Microsoft.Data.Sqlite.SqliteCommand cmd = connection.CreateCommand("Select * From MENULINETABLE where MENUID=@MENUID and STATUS='0' order by LINEID"))
            {
                cmd.Parameters.Add(new Microsoft.Data.Sqlite.SqliteParameter("@MENUID", SqliteType.Text) { Value = menuId });
                return GetList<MenuLine>(connection, cmd, MenuLinePopulator);

            }
        }
    }
}
