using MelriVik.Omni.Domain.DataModel.Inventory.Masks;

namespace MelriVik.Omni.Domain.Services.Inventory.Masks
{
    /// <summary>
    /// Local store of counted journals.
    /// </summary>
    public interface ITransactionRepository
    {
        void JournalSave(Mask mask, string storeId, string terminalId, string staffId);
    }
}
