/*
 * Builds a SystemSetting from the current row of a data reader, using the ID column as its key and
 * the VALUE column as its value.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.SystemSettings;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.SystemSettings
{
    class SystemSettingsFactory 
	{
        internal static class FieldNames
        {
            public const string Id = "ID";
            public const string Value = "VALUE";
        }

        public SystemSetting BuildEntity(System.Data.IDataReader reader)
        {
            var systemSetting = new SystemSetting(reader[FieldNames.Id].ToString());            
            // A NULL VALUE arrives as DBNull, whose ToString gives an empty string, so the setting
            // then holds "" rather than null.
            systemSetting.Value = reader[FieldNames.Value].ToString();

            return systemSetting;
        }
    }
}
