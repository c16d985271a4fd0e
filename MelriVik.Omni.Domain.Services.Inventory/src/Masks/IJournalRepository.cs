/*
 * Declares a contract for loading and saving the journal of a Mask, and for deleting a journal by
 * mask id.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;

namespace MelriVik.Omni.Domain.Services.Inventory.Masks
{
    public interface IJournalRepository
    {
        Mask JournalByMaskId(Mask mask);
        void JournalSave(Mask mask);
        void JournalDeleteByMaskId(string maskId);
    }
}
