/*
 * Declares a contract for reading masks, either as a list filtered by a Query object or as a
 * single mask by id.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.QueryModel;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.Masks
{
    public interface IMaskRepository
    {
        List<Mask> MasksGetAll(Query query);
        Mask MaskGetById(string maskId);
    }
}
