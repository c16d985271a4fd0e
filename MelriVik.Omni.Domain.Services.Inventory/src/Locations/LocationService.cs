/*
 * Searches locations through an ILocationRepository, exposing only an async method that runs the
 * search on the thread pool.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Locations;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelriVik.Omni.Domain.Services.Inventory.Locations
{
    public class LocationService
    {
        private ILocationRepository repository;

        public LocationService(ILocationRepository repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// A null or empty search string returns every location; any other text is passed to the
        /// repository unchanged, without trimming.
        /// </summary>
        private List<Location> LocationSearch(string searchString)
        {
            if (string.IsNullOrEmpty(searchString))
                return repository.LocationsGetAll();
            return repository.LocationsGetByCriteria(searchString);
        }

        #region Async methods

        public async Task<List<Location>> LocationSearchAsync(string searchString)
        {
            return await Task.Run(() => LocationSearch(searchString));
        }
        #endregion

    }
}
