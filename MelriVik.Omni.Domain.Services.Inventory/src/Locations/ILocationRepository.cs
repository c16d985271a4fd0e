/*
 * Declares a contract for reading locations, either the full list or only those that match a
 * string query.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Locations;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.Locations
{
    public interface ILocationRepository
    {
        List<Location> LocationsGetAll();
        List<Location> LocationsGetByCriteria(string query);
    }
}
