/*
 * Builds a MenuHeader from one menu row, copying the id, title and bitmap columns as text, so a
 * NULL column ends up as an empty string.
 */
using System.Data;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Menus
{
    class MenuHeaderFactory
    {
        internal static class FieldNames
        {
            public const string Id = "MENUID";
            public const string Title = "TITLE";
            public const string Bitmap = "BITMAP";
        }

        public MenuHeader BuildEntity(IDataReader reader)
        {
            var menu = new MenuHeader(reader[FieldNames.Id].ToString());

            menu.Title = reader[FieldNames.Title].ToString();
            menu.Bitmap = reader[FieldNames.Bitmap].ToString();

            return menu;
        }
    }
}
