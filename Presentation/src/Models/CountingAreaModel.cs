/*
 * Serves counting-area screens through a CountingAreaService built once over a new
 * CountingAreaRepository. Both lookups return the service's list for the given mask. They return
 * null instead after the inherited handler has shown and logged a failure, so callers must treat
 * null as "the call threw", not as no results.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.Services.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks;

namespace Presentation.Models
{
    public class CountingAreaModel : BaseModel
    {
        private readonly CountingAreaService countingAreaService;

        public CountingAreaModel(Context context) : base(context)
        {
            countingAreaService = new CountingAreaService(new CountingAreaRepository());
        }

        public async Task<List<CountingArea>> CountingAreasGetByMaskId(string maskId)
        {
            List<CountingArea> countingAreas = null;
            try
            {
                countingAreas = await countingAreaService.CountingAreaGetListByMaskIdAsync(maskId);
            }
            catch (Exception exc)
            {
                await HandleUIExceptionAsync(exc);
            }

            return countingAreas;
        }

        public async Task<List<CountingArea>> CountingAreasSearch(string maskId, string searchString)
        {
            List<CountingArea> countingAreas = null;
            try
            {
                // Both the mask id and the search text are passed through unchanged; any filtering
                // or matching happens inside the service.
                countingAreas = await countingAreaService.CountingAreaSearchAsync(maskId, searchString);
            }
            catch (Exception exc)
            {
                await HandleUIExceptionAsync(exc);
            }

            return countingAreas;
        }
    }
}
