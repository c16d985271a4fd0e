using MelriVik.Omni.Domain.DataModel.Base.Retail;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.Items
{
    /// <summary>
    /// Barcode masks held on the device.
    /// </summary>
    public interface IBarcodeMaskRepository
    {
        List<BarcodeMask> GetAll();
    }
}
