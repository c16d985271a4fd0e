/*
 * Looks up one TERMINALTABLE row by TERMINALID and maps it onto a Terminal. Three of its columns
 * go into the terminal's feature flags as raw strings.
 */
using System;
using System.Data;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Base.Setup.SpecialCase;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Terminals
{
	internal class TerminalProvider : DataProvider
	{
        private const string TableName = "TERMINALTABLE";
        
        private static Terminal TerminalPopulator(IDataReader dr)
        {
            Terminal terminal = new Terminal(dr["TERMINALID"].ToString());
            terminal.Description = dr["DESCRIPTION"].ToString();
            // The flag keeps the column's text as it is; a SHOWNUMPAD of 1 is stored as "1", and
            // reading it back is left to Features.
            terminal.Features.AddFlag(FeatureFlagName.ShowNumpad, dr["SHOWNUMPAD"].ToString());
            terminal.LicenseKey = dr["LICENSEKEY"].ToString();
            terminal.Features.AddFlag(FeatureFlagName.AutoLogOffAfterMin, dr["AUTOLOGOFFAFTERMIN"].ToString());
            terminal.StoreInventory = SqlMobileHelper.ToBool(dr["STOREINVENTORY"].ToString());
                // Convert.ToInt32 throws on DBNull, which the schema's NOT NULL on
                // ASNQUANTITYMETHOD keeps out. The number is cast to the enum without a range
                // check.
                terminal.AsnQuantityMethod = (AsnQuantityMethod)Convert.ToInt32(dr["ASNQUANTITYMETHOD"]);
            // ALLOWFENDATIXLOGIN feeds the AllowCentralLogin flag. A table lacking this column
            // gains it through TerminalRepository.UpdateRepositoryTable1.
            terminal.Features.AddFlag(FeatureFlagName.AllowCentralLogin, dr["ALLOWFENDATIXLOGIN"].ToString());

            return terminal;
        }

		public Terminal GetById(Connection connection, string terminalId)
		{           
            using (var cmd = connection.CreateCommand("Select * From " + TableName + " Where TERMINALID=@TERMINALID"))
            {
                cmd.Parameters.Add(new SqliteParameter("@TERMINALID", SqliteType.Text) { Value = terminalId});
            
                // STOREID-style primary key on TERMINALID with NOCASE allows at most one match;
                // the result is null when none does.
                return GetList<Terminal>(connection, cmd, TerminalPopulator).FirstOrDefault();
            }

        }

    }

}
