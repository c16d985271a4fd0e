/*
 * Declares a contract for reading the CountingArea list of one mask, either in full or narrowed by
 * a searchFor string.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.Masks
{
    public interface ICountingAreaRepository
    {
        List<CountingArea> CountingAreasGetByMaskId(string maskId);
        List<CountingArea> CountingAreasSearch(string maskId, string searchFor);
    }
}
