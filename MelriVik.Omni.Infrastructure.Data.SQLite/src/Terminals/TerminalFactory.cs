/*
 * Builds a Terminal from one terminal row. Plain settings go to properties. The numpad, auto
 * log-off and central login columns are passed to Features.AddFlag as raw text.
 */
using System.Data;
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Terminals
{
    class TerminalFactory
    {
        internal static class FieldNames
        {
            public const string Id = "TERMINALID";
            public const string Description = "DESCRIPTION";
            public const string ShowNumpad = "SHOWNUMPAD";
            public const string LicenseKey = "LICENSEKEY";
            public const string AutoLogOffAfterMin = "AUTOLOGOFFAFTERMIN";
            public const string StoreInventory = "STOREINVENTORY";
            public const string ASNQuantityMethod = "ASNQUANTITYMETHOD";
            /// <summary>
            /// Queries must select the column under the string given here, which does not match the
            /// constant's name.
            /// </summary>
            public const string AllowCentralLogin = "ALLOWFENDATIXLOGIN";
        }

        public Terminal BuildEntity(IDataReader reader)
        {
            var terminal = new Terminal(reader[FieldNames.Id].ToString())
            {
                Description = reader[FieldNames.Description].ToString(),
            };
            terminal.Features.AddFlag(FeatureFlagName.ShowNumpad,reader[FieldNames.ShowNumpad].ToString());
            terminal.LicenseKey = reader[FieldNames.LicenseKey].ToString();
            terminal.Features.AddFlag(FeatureFlagName.AutoLogOffAfterMin, reader[FieldNames.AutoLogOffAfterMin].ToString());
            terminal.StoreInventory = reader[FieldNames.StoreInventory].ToString().ToBool();
            // Unlike the other columns, this converts the raw object, so a SQLite integer such as
            // 2L becomes 2 and a NULL throws InvalidCastException. The enum cast does not check
            // that the value is defined.
            terminal.AsnQuantityMethod = (AsnQuantityMethod)System.Convert.ToInt32(reader[FieldNames.ASNQuantityMethod]);
            terminal.Features.AddFlag(FeatureFlagName.AllowCentralLogin, reader[FieldNames.AllowCentralLogin].ToString());

            return terminal;
        }
    }
}
