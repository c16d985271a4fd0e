/*
 * Supplies the ordered list of GS1 setups that BarcodeService matches barcode sections against.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;

namespace MelriVik.Omni.Domain.Services.Inventory.Barcode
{
    public interface IBarcodeRepository
    {
        List<Gs1BarcodeSetup> GetGs1BarcodeSetups();
    }
}
