/*
 * Reads every row of the local GS1BARCODESETUP table into Gs1BarcodeSetup objects, using one
 * Connection, command and reader that are all disposed afterwards. Integer columns go through
 * Convert.ToInt32, IDENTIFIER goes through ToString, and the two enum columns are cast from their
 * integers.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;
using MelriVik.Omni.Domain.Services.Inventory.Barcode;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using Microsoft.Data.Sqlite;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Barcode
{
    /// <summary>
    /// Reads the replicated GS1 section setups from GS1BARCODESETUP.
    /// </summary>
    public class BarcodeRepository : IBarcodeRepository
    {
        /// <summary>
        /// The setups in their preferred sequence, which is the order they are matched in.
        /// </summary>
        public List<Gs1BarcodeSetup> GetGs1BarcodeSetups()
        {
            var setups = new List<Gs1BarcodeSetup>();
            // ID breaks ties between equal sequences, so the order stays the same between calls.
            // Disposal runs reader first, and it also runs when a row fails to convert; in that
            // case no list is returned.
            using (var connection = new Connection())
            using (SqliteCommand command = connection.CreateCommand("select * from GS1BARCODESETUP order by PREFERREDSEQUENCE, ID"))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // A NULL column arrives as DBNull, so Convert.ToInt32 throws on it, while
                    // IDENTIFIER's ToString gives an empty string. The enum casts accept any
                    // integer.
                    setups.Add(new Gs1BarcodeSetup
                    {
                        Type = Convert.ToInt32(reader["TYPE"]),
                        Identifier = reader["IDENTIFIER"].ToString(),
                        SectionType = (Gs1BarcodeSetup.SectionTypes)Convert.ToInt32(reader["SECTIONTYPE"]),
                        SectionSize = Convert.ToInt32(reader["SECTIONSIZE"]),
                        IdentifierSize = Convert.ToInt32(reader["IDENTIFIERSIZE"]),
                        SectionMapping = (Gs1BarcodeSetup.SectionMappings)Convert.ToInt32(reader["SECTIONMAPPING"]),
                        MappingStartingChar = Convert.ToInt32(reader["MAPPINGSTARTINGCHAR"]),
                        PreferredSequence = Convert.ToInt32(reader["PREFERREDSEQUENCE"]),
                        Decimals = Convert.ToInt32(reader["DECIMALS"])
                    });
                }
            }
            return setups;
        }
    }
}
