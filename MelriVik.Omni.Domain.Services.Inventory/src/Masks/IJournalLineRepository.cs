/*
 * Declares a contract for keeping the journal lines of a mask, with each call keyed by a mask id
 * string. It covers listing, counting, saving, updating and deleting one or all lines, saving a
 * template list, and deleting a PictureInfo.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.Services.Inventory.Items;
using System;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.Masks
{
    public interface IJournalLineRepository
    {
        List<JournalLine> JournalLinesGetByMaskId(string maskId);
        int JournalLinesGetCount(string maskId);
        void JournalLineSave(JournalLine journalLine, string maskId);
        void JournalLineUpdate(JournalLine journalLine, string maskId);
        void JournalLineDelete(JournalLine journalLine, string maskId);
        void JournalLinesDeleteAll(string maskId);
        void JournalTemplateSave(List<JournalLine> journalLine, string maskId);
        void PictureInfoDelete(PictureInfo pictureInfo);
        /// <summary>
        /// The caller supplies the item repository and the StoreInvLine list; when omitted,
        /// lotNumber and serialNumber default to empty and expirationDate to null.
        /// </summary>
        void AddCycleCountItems(IItemRepository itemRepository, Mask mask, List<StoreInvLine> lines, string areaId, string lotNumber = "", string serialNumber = "", DateTime? expirationDate = null);
    }
}
