/*
 * Manages inventory worksheets (masks) and their journal lines: it loads masks by store, type and
 * group, fills in cycle-count and template lines, adds or edits counted items, and sends the
 * journal to a server repository. Each public async method runs a private synchronous counterpart
 * on Task.Run. Line changes go both to the in-memory Mask.Journal.JournalLines list and to the
 * journal line repository. Template additions, new lines and quantity edits do not stay in memory
 * when the repository write throws. Line ids come from GetNextLineNumber, and transaction ids are
 * time-stamped strings from GetNextTransactionId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.QueryModel;
using MelriVik.Omni.Domain.Services.Inventory.Items;

namespace MelriVik.Omni.Domain.Services.Inventory.Masks
{
    public class MaskService
    {
        /// <summary>
        /// maskRepository reads masks. journalRepository saves a mask once it gets a transaction
        /// id, and deletes its journal. journalLineRepository persists individual lines and
        /// pictures.
        /// </summary>
        private readonly IMaskRepository maskRepository;
        private readonly IJournalRepository journalRepository;
        private readonly IJournalLineRepository journalLineRepository;

        public MaskService(IMaskRepository maskRepository, IJournalRepository journalRepository,
                                    IJournalLineRepository journalLineRepository)
        {
            this.maskRepository = maskRepository;
            this.journalRepository = journalRepository;
            this.journalLineRepository = journalLineRepository;
        }

        /// <summary>
        /// Filters on StoreId and on Type, using the enum's integer value. A GROUPID criterion is
        /// added only when maskGroupId is non-empty, so a null or empty group leaves the group
        /// unfiltered.
        /// </summary>
        private List<Mask> MaskGetListByStoreId(string storeId, string maskGroupId, MaskType maskType)
        {
            var query = new Query();

            var criteriaStore = new Criterion("StoreId", CriteriaOperator.EqualTo, storeId);
            query.Criteria.Add(criteriaStore);
            var criteriaType = new Criterion("Type", CriteriaOperator.EqualTo, (int)maskType);
            query.Criteria.Add(criteriaType);

            if (!string.IsNullOrEmpty(maskGroupId))
            {
                var criterionMask = new Criterion("GROUPID", CriteriaOperator.EqualTo, maskGroupId);
                query.Criteria.Add(criterionMask);
            }

            return maskRepository.MasksGetAll(query);
        }

        private List<Mask> MaskGetList()
        {
            var query = new Query();
            return maskRepository.MasksGetAll(query);
        }

        private Mask MaskGetById(IInventoryTransactionServerRepository iInventoryTransactionRepositoryWs, IItemRepository itemRepository, string maskId, string areaId, bool loadCycleCounting)
        {
            // A null or empty id yields an UnknownMask with an empty id, and the repository is not
            // asked.
            if (string.IsNullOrEmpty(maskId))
                return new UnknownMask(string.Empty);

            var mask = maskRepository.MaskGetById(maskId);

            // Cycle-count lines load only when the caller asks for them, the mask is a
            // cycle-counting mask and its journal has no lines yet. Reopening a mask that already
            // holds lines therefore does not fetch them again.
            if (loadCycleCounting && mask.CycleCounting && (mask.Journal.JournalLines == null || mask.Journal.JournalLines.Count == 0))
            {
                MaskGetCycleCount(iInventoryTransactionRepositoryWs, itemRepository, mask, areaId);
            }

            return mask;
        }

        private void MaskGetCycleCount(IInventoryTransactionServerRepository iInventoryTransactionRepositoryWs, IItemRepository itemRepository,
                                      Mask mask, string areaId)
        {
            // Without an area, the server is asked to use counting lines. With an areaId,
            // useCountingLines becomes false and the area is passed through.
            bool useCountingLines = true;
            if (!string.IsNullOrEmpty(areaId))
            {
                useCountingLines = false;
            }

            // int.Parse requires a numeric mask id. A non-numeric id throws FormatException before
            // the server is called.
            var storeInvLines = iInventoryTransactionRepositoryWs.StoreInventoryGetLines(int.Parse(mask.Id), areaId, useCountingLines);
            journalLineRepository.AddCycleCountItems(itemRepository, mask, storeInvLines, areaId , "", "");

            // A mask whose MaxLinesToSend is zero or positive gets a transaction id only once,
            // saved with the mask. Later loads keep the existing id.
            if (mask.MaxLinesToSend >= 0 && string.IsNullOrEmpty(mask.TransactionId))
            {
                mask.TransactionId = GetNextTransactionId();
                journalRepository.JournalSave(mask);
            }
        }

        private void WorksheetItemGetTemplate(IInventoryTransactionServerRepository iInventoryTransactionRepositoryWs, Mask mask, string storeId, string terminalId, string maskId, int maskType, string areaId)
        {
            List<InventoryItem> items = iInventoryTransactionRepositoryWs.WorksheetItemGetTemplate(storeId, terminalId, maskId, maskType);
            // A null template from the server leaves the mask untouched. Otherwise every returned
            // item is added with quantity zero and forceAdd set.
            if (items == null)
                return;

            WorksheetAddTemplate(mask, items, decimal.Zero, areaId, true);
        }

        private void WorksheetAddTemplate(Mask mask, List<InventoryItem> items, decimal qty, string areaId, bool forceAdd, string lotNumber = "", string serialNumber = "", DateTime? expirationDate = null, UnitOfMeasure uom = null, bool addFirst = true)
        {
            var lines = new List<JournalLine>();

            if (items == null)
                return;

            foreach (var item in items)
            {
                var line = new JournalLine(GetNextLineNumber(mask))
                {
                    Item = item,
                    Qty = qty,
                    AreaId = areaId,
                    LotNumber = lotNumber,
                    SerialNumber = serialNumber,
                    ExpirationDate = expirationDate,
                    UnitOfMeasure = item.GetCurrentUom(mask)
                };

                mask.Journal.JournalLines.Add(line);
                lines.Add(line);
            }
            try
            {
                // All new lines are saved in one call. If that call throws, each of them is
                // removed from the in-memory list and the exception is rethrown unchanged.
                journalLineRepository.JournalTemplateSave(lines, mask.Id);
            }
            catch (Exception)
            {
                foreach (var line in lines)
                {
                    mask.Journal.JournalLines.Remove(line);
                }
                throw;
            }
        }

        private void WorkSheetAddItem(Mask mask, InventoryItem item, decimal qty, string areaId, bool forceAdd, string lotNumber = "", string serialNumber = "", DateTime? expirationDate = null, UnitOfMeasure uom = null, bool addFirst = true)
        {
            // When MaxLinesToSend is zero or positive, a transaction id is created and saved
            // before the first line is added. Masks with a negative value get theirs at send time
            // instead.
            if (mask.MaxLinesToSend >= 0 && string.IsNullOrEmpty(mask.TransactionId))
            {
                mask.TransactionId = GetNextTransactionId();
                journalRepository.JournalSave(mask);
            }

            JournalLine journalLine = null;

            if (uom == null)
            {
                uom = item.GetCurrentUom(mask);
            }

            // Looks for an existing line with the same item, unit, variant, lot, serial, expiry
            // and area. A stored line with no unit, no variant or no expiry matches any value of
            // that field. Lot, serial and area must match exactly, so an empty lot does not match
            // a null one.
            journalLine = mask.Journal.JournalLines.FirstOrDefault(jl => 
                        jl.Item.Id == item.Id &&
                        (jl.UnitOfMeasure == null || jl.UnitOfMeasure.Id == uom.Id) && 
                        (jl.Item.Variant == null || jl.Item.Variant.Id == item.Variant?.Id) &&
                        jl.LotNumber == lotNumber &&
                        jl.SerialNumber == serialNumber &&
                        (!jl.ExpirationDate.HasValue || jl.ExpirationDate == expirationDate) &&
                        jl.AreaId == areaId);

            // In AddNewItem mode every call adds a new line, and a match only tells
            // AddNewJournalLine that the item already exists. In the other modes a match is marked
            // counted, moved to the top and has its quantity edited.
            if (mask.EntryType == MaskEntryType.AddNewItem)
            {
                AddNewJournalLine(mask, item, qty, areaId, uom, lotNumber, serialNumber, expirationDate, (journalLine != null), forceAdd);
            }
            else
            {
                if (journalLine == null)
                {
                    AddNewJournalLine(mask, item, qty, areaId, uom, lotNumber, serialNumber, expirationDate, false, forceAdd);
                }
                else
                {
                    journalLine.Counted = true;
                    // The line is removed by index and reinserted at position 0, so only one copy
                    // stays in the list and the latest counted line comes first.
                    var index = mask.Journal.JournalLines.FindIndex(x => x.Id == journalLine.Id);
                    mask.Journal.JournalLines.RemoveAt(index);
                    mask.Journal.JournalLines.Insert(0, journalLine);
                    EditJournalLine(mask, journalLine, qty, areaId);
                }
            }
        }

        /// <summary>
        /// The line must already be in the list, matched by Id. Otherwise FindIndex returns -1 and
        /// RemoveAt throws. The reorder and the Counted value are applied in memory before the
        /// update is attempted.
        /// </summary>
        private void WorksheetEditItem(JournalLine journalLine, string maskId, Mask mask, bool markCounted = true)
        {
            journalLine.Counted = markCounted;
            try
            {
                var index = mask.Journal.JournalLines.FindIndex(x => x.Id == journalLine.Id);
                mask.Journal.JournalLines.RemoveAt(index);
                mask.Journal.JournalLines.Insert(0, journalLine);
                journalLineRepository.JournalLineUpdate(journalLine, maskId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
        }

        /// <summary>
        /// Removes the picture record through the line repository. No journal line in memory is
        /// changed.
        /// </summary>
        private void WorksheetDeletaPicture(PictureInfo pictureInfo)
        {
            try
            {
                journalLineRepository.PictureInfoDelete(pictureInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes the line from storage only. It stays in mask.Journal.JournalLines until the
        /// caller removes it.
        /// </summary>
        private void WorksheetDeleteItem(JournalLine journalLine, string maskId)
        {
            try
            {
                journalLineRepository.JournalLineDelete(journalLine, maskId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void WorksheetSend(Mask mask, string storeId, string terminalId, string staffId, IInventoryTransactionServerRepository iInventoryTransactionRepositoryWs)
        {
            // An empty journal is not sent, and the stored journal is kept.
            if (mask.Journal.NumberOfJournalLines == 0)
            {
                return;
            }

            //Cycle counting sends only if all have been counted
            if (mask.CycleCounting)
            {
                // The check runs before anything is sent, so one uncounted line blocks the whole
                // send.
                if (mask.Journal.JournalLines.Any(x => x.Counted == false))
                {
                    throw new InventoryException(InventoryErrorCode.NotAllItemsCounted);
                }
            }

            // Works on a copy of the lines plus a trailing line flagged EndTransferRecord,
            // numbered one past the highest id. The copy lets the catch block restore the list.
            List<JournalLine> linesBk = new List<JournalLine>(mask.Journal.JournalLines);

            JournalLine lastLine = new JournalLine(GetNextLineNumber(mask));
            lastLine.EndTransferRecord = true;
            linesBk.Add(lastLine);

            try
            {
                if (mask.MaxLinesToSend > 0) // We are splitting the journal lines into "packages" of max
                {
                    // Packages hold MaxLinesToSend lines, and the last one may be shorter. For
                    // example, 9 lines plus the end record (10) with a maximum of 4 gives index 0,
                    // 1 and 2. These send ranges of 4, 4 and 2, so the end record always travels
                    // in the last package.
                    for (int index = 0;
                         index < linesBk.Count / (double)mask.MaxLinesToSend;
                         index++)
                    {
                        // Each package replaces mask.Journal.JournalLines before the send, so
                        // after the loop the list holds only the last package.
                        mask.Journal.JournalLines = linesBk.GetRange(index * mask.MaxLinesToSend, Math.Min(linesBk.Count - index * mask.MaxLinesToSend, mask.MaxLinesToSend));

                        iInventoryTransactionRepositoryWs.TransactionSend(mask, storeId, terminalId, staffId);
                   }
                }
                else if (mask.MaxLinesToSend == 0)
                {
                    mask.Journal.JournalLines = linesBk; //We are sending the whole journal

                    iInventoryTransactionRepositoryWs.TransactionSend(mask, storeId, terminalId, staffId);
                }
                else // Max lines to send is negative, so generate a new transactionID for the mask
                {
                    // This branch never replaces mask.Journal.JournalLines, so the end record is
                    // not included and the lines go out under a freshly generated transaction id.
                    mask.TransactionId = GetNextTransactionId();
                    iInventoryTransactionRepositoryWs.TransactionSend(mask, storeId, terminalId, staffId);
                }

                // The local journal and its lines are deleted only after every send call has
                // returned.
                journalRepository.JournalDeleteByMaskId(mask.Id); //If we get here we can just delete journal
                journalLineRepository.JournalLinesDeleteAll(mask.Id);
            }
            catch (Exception)
            {
                // When MaxLinesToSend is zero or positive, the list is restored from the copy
                // without the end record. In the negative branch the list was never replaced.
                // Packages already passed to TransactionSend before the failure stay sent.
                if (mask.MaxLinesToSend >= 0)
                {
                    linesBk.RemoveAll(y => y.EndTransferRecord == true);
                    mask.Journal.JournalLines = linesBk;
                }

                throw;
            }                        
        }

        /// <summary>
        /// Builds a 17-digit yyyyMMddHHmmssfff string from the local time to the second. The
        /// millisecond part comes from Environment.TickCount modulo 1000, not from the clock. For
        /// example, 14:05:09 with a TickCount of 123456789 ends in 140509789.
        /// </summary>
        private string GetNextTransactionId()
        {
            try
            {
                int milliseconds = 0;

                try
                {
                    milliseconds = Math.Abs(Environment.TickCount) % 1000;
                }
                catch (Exception ex) //In some plataforms you don't have acess to Environment.Tickcount
                {
                    milliseconds = 100;
                }

                var date = DateTime.Now;
                var newDate = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, milliseconds);
                return newDate.ToString("yyyyMMddHHmmssfff");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes the journal and then all its lines by mask id, the same two calls WorksheetSend
        /// makes after a successful send. The in-memory mask is not changed.
        /// </summary>
        private void WorksheetDelete(Mask mask)
        {
            try
            {
                journalRepository.JournalDeleteByMaskId(mask.Id);
                journalLineRepository.JournalLinesDeleteAll(mask.Id);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns one more than the largest numeric line id, or "1" for a null or empty list. For
        /// example, ids 1, 5 and 3 give "6", and gaps left by deleted lines are not reused. Every
        /// id must parse as an int, or int.Parse throws FormatException.
        /// </summary>
        public static string GetNextLineNumber(Mask mask)
        {
            var number = 0;

            if (mask.Journal.JournalLines != null && mask.Journal.JournalLines.Any())
            {
                number = mask.Journal.JournalLines.Max(x => int.Parse(x.Id));
            }

            return (number + 1).ToString();
        }

        #region Async methods

        /// <summary>
        /// Each wrapper below runs its synchronous counterpart on the thread pool. Exceptions such
        /// as InventoryException surface when the task is awaited.
        /// </summary>
        public async Task<List<Mask>> MaskGetListByStoreIdAsync(string storeId, string maskGroupId, MaskType maskType)
        {
            return await Task.Run(() => MaskGetListByStoreId(storeId, maskGroupId, maskType));
        }

        public async Task<List<Mask>> MaskGetListAsync()
        {
            return await Task.Run(() => MaskGetList());
        }

        public async Task<Mask> MaskGetByIdAsync(IInventoryTransactionServerRepository iInventoryTransactionRepositoryWs, IItemRepository itemRepository, string maskId, string areaId, bool loadCycleCounting)
        {
            return await Task.Run(() => MaskGetById(iInventoryTransactionRepositoryWs, itemRepository, maskId, areaId, loadCycleCounting));
        }

        /// <summary>
        /// Always passes forceAdd as false. A mask that disallows adding lines therefore rejects
        /// items that have no line with the same item, unit, variant and area.
        /// </summary>
        public async Task WorkSheetAddItemAsync(Mask mask, InventoryItem item, decimal qty, string areaId, string lotNumber = "", string serialNumber = "",
                                                DateTime? expirationDate = null, UnitOfMeasure uom = null)
        {
            await Task.Run(() => WorkSheetAddItem(mask, item, qty, areaId, false, lotNumber, serialNumber, expirationDate, uom));
        }

        public async Task WorksheetEditItemAsync(JournalLine journalLine, string maskId, Mask mask, bool markCounted = true)
        {
            await Task.Run(() => WorksheetEditItem(journalLine, maskId, mask, markCounted));
        }

        public async Task WorksheetDeletePictureAsync(PictureInfo pictureInfo)
        {
            await Task.Run(() => WorksheetDeletaPicture(pictureInfo));
        }

        public async Task WorksheetDeleteItemAsync(JournalLine journalLine, string maskId)
        {
            await Task.Run(() => WorksheetDeleteItem(journalLine, maskId));
        }

        public async Task WorksheetSendAsync(Mask mask, string storeId, string terminalId, string staffId, IInventoryTransactionServerRepository iInventoryTransactionRepositoryWs)
        {
            await Task.Run(() => WorksheetSend(mask, storeId, terminalId, staffId, iInventoryTransactionRepositoryWs));
        }

        /// <summary>
        /// Saves the journal through the transaction repository first, then sends. If the save
        /// throws, no send is attempted.
        /// </summary>
        public async Task WorksheetSendAsync(Mask mask, string storeId, string terminalId, string staffId, ITransactionRepository transactionRepository, IInventoryTransactionServerRepository iInventoryTransactionRepositoryWs)
        {
            await Task.Run(() => transactionRepository.JournalSave(mask, storeId, terminalId, staffId));
            await WorksheetSendAsync(mask, storeId, terminalId, staffId, iInventoryTransactionRepositoryWs);
        }

        public async Task WorksheetItemGetTemplateAsync(IInventoryTransactionServerRepository iInventoryTransactionRepositoryWs, Mask mask, string storeId,
                    string terminalId, string maskId, int maskType, string areaId)
        {
            await Task.Run(() => WorksheetItemGetTemplate(iInventoryTransactionRepositoryWs, mask, storeId, terminalId, maskId, maskType, areaId));
        }

        public async Task WorksheetDeleteAsync(Mask mask)
        {
            await Task.Run(() => WorksheetDelete(mask));
        }
        #endregion

        
        private void AddNewJournalLine(Mask mask, InventoryItem item, decimal qty, string areaId, UnitOfMeasure uom,
               string lotNumber, string serialNumber, DateTime? expirationDate, bool itemExistsInMask, bool forceAdd = false, bool addFirst = true)
        {
            if (!itemExistsInMask)
            {
                // A mask that disallows new lines can still get one when a line exists for the
                // same item, unit, variant and area. Lot, serial and expiry are ignored in that
                // check, so a different lot or serial can be added next to an existing line.
                if (!mask.AllowAddingLines && !forceAdd)
                {
                    var journalLine = mask.Journal.JournalLines.FirstOrDefault(jl => jl.Item.Id == item.Id &&
                                   (jl.UnitOfMeasure == null || jl.UnitOfMeasure.Id == uom.Id) &&
                                   (jl.Item.Variant == null || jl.Item.Variant.Id == item.Variant?.Id) &&
                                   jl.AreaId == areaId);

                    if (journalLine == null) //We cannot add lines to this mask, so throw an exception
                    {
                        throw new InventoryException(InventoryErrorCode.CannotAddLinesInWorksheet); ;
                    }
                }
            }

            // New lines are marked counted right away.
            var line = new JournalLine(GetNextLineNumber(mask))
            {
                Item = item,
                Qty = qty,
                AreaId = areaId,
                LotNumber = lotNumber,
                SerialNumber = serialNumber,
                ExpirationDate = expirationDate,
                Counted = true
            };
            // The unit is resolved here as well, so callers may pass null.
            if (uom == null)
            {
                uom = item.GetCurrentUom(mask);
            } 
            line.UnitOfMeasure = uom;

            // The line is saved before it enters the list, so a failed save leaves the list as it
            // was. addFirst is true by default and places the line at the top.
            try
            {
                journalLineRepository.JournalLineSave(line, mask.Id);
                if (addFirst)
                {
                    mask.Journal.JournalLines.Insert(0, line);
                }
                else
                {
                    mask.Journal.JournalLines.Add(line);
                }
                    
            }
            catch (Exception)
            {
                mask.Journal.JournalLines.Remove(line);
                throw;
            } 
            
        }

        private void EditJournalLine(Mask mask, JournalLine journalLine, decimal qty, string areaId)
        {
            // IncrementOneItemByQTY adds qty to the quantity and SpecifyQty overwrites it; for
            // example, 3 and a call with 2 give 5 or 2. Any other entry type keeps the quantity
            // but still writes the line. The old value is restored if the update throws.
            decimal oldQty = journalLine.Qty;
            if (mask.EntryType == MaskEntryType.IncrementOneItemByQTY)
                journalLine.Qty += qty;
            else if (mask.EntryType == MaskEntryType.SpecifyQty)
                journalLine.Qty = qty;

            try
            {
                journalLineRepository.JournalLineUpdate(journalLine, mask.Id.ToString());
            }
            catch (Exception ex)
            {
                journalLine.Qty = oldQty;
                throw ex;
            }
        }

        /// <summary>
        /// Writes the given line as it is, through the same update call used for quantity edits. It
        /// does not reorder the list or change Counted.
        /// </summary>
        public void EditJournalLinePictures(string maskId, JournalLine journalLine)
        {
            try
            {
                journalLineRepository.JournalLineUpdate(journalLine, maskId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
