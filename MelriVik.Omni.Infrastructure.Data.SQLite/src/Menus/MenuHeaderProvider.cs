/*
 * Loads a single menu header by its id from MENUHEADERTABLE, using the shared GetList of
 * DataProvider with a populator that copies the id, title and bitmap columns.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using System.Data;
using System.Linq;
using Microsoft.Data.Sqlite;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Menus
{
    public class MenuHeaderProvider : DataProvider
    {
        const string TableName = "MENUHEADERTABLE";

        private static MenuHeader MenuHeaderPopulator(IDataReader dr)
        {
            MenuHeader item = new MenuHeader(dr["MENUID"].ToString());
            item.Title = dr["TITLE"].ToString();
            item.Bitmap = dr["BITMAP"].ToString();

            return item;
        }

        public MenuHeader GetById(Connection connection, string menuHeaderId)
        {
            using (Microsoft.Data.Sqlite.SqliteCommand cmd = connection.CreateCommand("Select * From MENUHEADERTABLE where MENUID=@MENUID"))
            {
                cmd.Parameters.Add(new Microsoft.Data.Sqlite.SqliteParameter("@MENUID", SqliteType.Text) { Value = menuHeaderId });
                // FirstOrDefault yields null when no header has this id. If several rows match,
                // which one comes first is left to SQLite, since the query has no ORDER BY.
                return GetList<MenuHeader>(connection, cmd, MenuHeaderPopulator).FirstOrDefault();

            }
        }
    }
}
