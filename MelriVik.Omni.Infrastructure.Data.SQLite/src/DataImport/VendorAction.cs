/*
 * Defines two numbered choices: Delete as 0, InsertUpdate as 1.
 */
using Microsoft.Data.Sqlite;
using MelriVik.Omni.Infrastructure.Data.SQLite.DB;
using MelriVik.Omni.Domain.DataModel.Inventory;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    public enum VendorAction { Delete = 0, InsertUpdate = 1}
}
