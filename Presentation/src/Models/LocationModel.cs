/*
 * Searches locations through a LocationService over the local SQLite LocationRepository. On an
 * exception it shows the error and returns null instead of a list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using MelriVik.Omni.Domain.DataModel.Inventory.Locations;
using MelriVik.Omni.Domain.Services.Inventory.Locations;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Locations;

namespace Presentation.Models
{
    internal class LocationModel : BaseModel
    {
        private readonly LocationService locationService;
        
        public LocationModel(Context context) : base(context)
        {
            locationService = new LocationService(new LocationRepository());
        }
        
        /// <summary>
        /// A null result means the search threw and was already reported, not that nothing matched.
        /// </summary>
        public async Task<List<Location>> LocationSearch(string searchString)
        {
            List<Location> locations = null;
            try
            {
                locations = await locationService.LocationSearchAsync(searchString);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return locations;
        }
    }
}
