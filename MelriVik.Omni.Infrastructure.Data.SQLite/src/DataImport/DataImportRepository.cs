/*
 * Hands replicated master data to per-table import repositories, one repository per record kind,
 * each created fresh inside the method that uses it. AddMasterData runs five private Add helpers
 * in a fixed order, and DeleteMasterData clears those same five tables. The public Add methods
 * each save a single kind of record, such as vendors, stores, terminals or menu lines. No
 * repository instance or other state is shared between calls, so each method can be called on its
 * own. UnitOfMeasureDTO is the plain carrier for unit-of-measure rows passed into AddMasterData.
 */
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using System;
using System.Collections.Generic;
using System.Threading;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.DataImport
{
    /// <summary>
    /// Holds no fields; every method builds the repository it needs, uses it once and lets it go,
    /// so calls do not depend on each other's order.
    /// </summary>
    public class DataImportRepository
    {
        /// <summary>
        /// Builds a line prefixed with the current managed thread id, the thread name and the local
        /// time. For example, thread 5 named Worker gives " ThreadID 5/Worker  &lt;time&gt; - msg",
        /// and an unnamed thread leaves the part after the slash empty.
        /// </summary>
        void DebugWrite(String msg)
        {
            msg = string.Format(" ThreadID {0}/{1}  {2} - {3}", Thread.CurrentThread.ManagedThreadId.ToString(), Thread.CurrentThread.Name, DateTime.Now.ToString(), msg);
        }

        #region Master Data
        /// <summary>
        /// Saves the five lists in parameter order: items, barcodes, units of measure, variant
        /// registrations, then extended variant values. If one save throws, the later lists are not
        /// saved, and this method does nothing to remove lists already saved.
        /// </summary>
        public void AddMasterData(List<ReplItem> itemList,
                                  List<ReplBarcode> barcodeList,
                                  List<UnitOfMeasureDTO> uomList,
                                  List<ReplItemVariantRegistration> itemVariantRegistrationList,
                                  List<MelriVik.Omni.Domain.DataModel.Base.Retail.ExtendedVariant> extendedVariantValueList)
        {
            AddItems(itemList);
            AddBarcodes(barcodeList);
            AddUnitOfMeasures(uomList);
            AddItemVariantRegistrations(itemVariantRegistrationList);
            AddExtendedVariantValues(extendedVariantValueList);
        }

        /// <summary>
        /// Empties the same five tables that AddMasterData fills, so the two can be paired for a
        /// full reload. The delete order differs from the add order: units of measure are cleared
        /// after variant registrations here, but saved before them in AddMasterData.
        /// </summary>
        public void DeleteMasterData()
        {
            // A DeleteAll that throws stops this method, and the tables after it in this sequence
            // keep their rows.
            ItemImportRepository itemImportRepository = new ItemImportRepository();
            itemImportRepository.DeleteAll();

            BarcodeImportRepository barcodeRepository = new BarcodeImportRepository();
            barcodeRepository.DeleteAll();

            ItemVariantRegistrationsImportRepository itemVariantRegistrationsImportRepository = new ItemVariantRegistrationsImportRepository();
            itemVariantRegistrationsImportRepository.DeleteAll();

            UnitOfMeasuresImportRepository importRepository = new UnitOfMeasuresImportRepository();
            importRepository.DeleteAll();

            ExtendedVariantValuesImportRepository extendedVariantValuesImportRepository = new ExtendedVariantValuesImportRepository();
            extendedVariantValuesImportRepository.DeleteAll();
        }

        /// <summary>
        /// Each public Add method follows this shape: create the matching import repository and
        /// pass it the whole list in one Save call. Exceptions from the repository reach the caller
        /// through the catch block.
        /// </summary>
        public void AddVendors(List<ReplVendor> vendorList)
        {
            try
            {
                VendorImportRepository vendorImportRepository = new VendorImportRepository();
                vendorImportRepository.Save(vendorList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AddCustomers(List<ReplCustomer> customerList)
        {
            try
            {
                CustomerImportRepository customerImportRepository = new CustomerImportRepository();
                customerImportRepository.Save(customerList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AddStaffs(List<ReplStaff> staffList)
        {
            try
            {
                StaffImportRepository repo = new StaffImportRepository();
                repo.Save(staffList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Inventory locations, counting areas, masks and menus take list types from the inventory
        /// replication namespace rather than the base one.
        /// </summary>
        public void AddInventoryLocations(List<MelriVik.Omni.Domain.DataModel.Inventory.Replication.ReplInvLocation> inventoryLocationsList)
        {
            try
            {
                InventoryLocationsImportRepository inventoryLocationsImportRepository = new InventoryLocationsImportRepository();
                inventoryLocationsImportRepository.Save(inventoryLocationsList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Stores and terminals are setup records passed in as lists and saved the same way as the
        /// replicated records.
        /// </summary>
        public void AddStores(List<MelriVik.Omni.Domain.DataModel.Base.Setup.Store> storeList)
        {
            try
            {
                StoreImportRepository storeImportRepository = new StoreImportRepository();
                storeImportRepository.Save(storeList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AddTerminals(List<MelriVik.Omni.Domain.DataModel.Base.Setup.Terminal> terminalList)
        {
            try
            {
                TerminalImportRepository terminalsImportRepository = new TerminalImportRepository();
                terminalsImportRepository.Save(terminalList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AddCountingAreas(List<MelriVik.Omni.Domain.DataModel.Inventory.Replication.ReplInvCountingArea> countingAreaList)
        {
            try
            {
                CountingAreaImportRepository countingAreaImportRepository = new CountingAreaImportRepository();
                countingAreaImportRepository.Save(countingAreaList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AddInventoryMasks(List<MelriVik.Omni.Domain.DataModel.Inventory.Replication.ReplInvMask> maskList)
        {
            try
            {
                InventoryMasksImportRepository inventoryMasksImportRepository = new InventoryMasksImportRepository();
                inventoryMasksImportRepository.Save(maskList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AddMenuHeaders(List<MelriVik.Omni.Domain.DataModel.Inventory.Replication.ReplInvMenu> menuHeaderList)
        {
            try
            {
                MenuHeadersImportRepository menuHeadersImportRepository = new MenuHeadersImportRepository();
                menuHeadersImportRepository.Save(menuHeaderList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Menu lines are saved separately from menu headers; nothing here checks that the headers
        /// they belong to were saved first.
        /// </summary>
        public void AddMenuLines(List<MelriVik.Omni.Domain.DataModel.Inventory.Replication.ReplInvMenuLine> menuLineList)
        {
            try
            {
                MenuLinesImportRepository menuLinesImportRepository = new MenuLinesImportRepository();
                // Unlike every other Save call in this class, this one passes a second argument,
                // true.
                menuLinesImportRepository.Save(menuLineList, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Used only through AddMasterData, which also supplies the barcodes, units and variants
        /// saved alongside the items.
        /// </summary>
        private void AddItems(List<ReplItem> itemList)
        {
            try
            {
                ItemImportRepository itemRepository = new ItemImportRepository();
                itemRepository.Save(itemList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void AddBarcodes(List<ReplBarcode> barcodes)
        {
            try
            {
                BarcodeImportRepository repository = new BarcodeImportRepository();
                repository.Save(barcodes);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Receives the UnitOfMeasureDTO rows declared below, not a domain model type.
        /// </summary>
        private void AddUnitOfMeasures(List<UnitOfMeasureDTO> uomList)
        {
            try
            {
                UnitOfMeasuresImportRepository uomRepo = new UnitOfMeasuresImportRepository();
                uomRepo.Save(uomList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void AddExtendedVariantValues(List<MelriVik.Omni.Domain.DataModel.Base.Retail.ExtendedVariant> extendedVariantValueList)
        {
            try
            {
                ExtendedVariantValuesImportRepository extendedVariantValuesImportRepository = new ExtendedVariantValuesImportRepository();
                extendedVariantValuesImportRepository.Save(extendedVariantValueList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs fourth in AddMasterData, after items, barcodes and units of measure have been
        /// saved.
        /// </summary>
        private void AddItemVariantRegistrations(List<ReplItemVariantRegistration> itemVariantRegistrationList)
        {
            try
            {
                ItemVariantRegistrationsImportRepository itemVariantRegistrationsImportRepository = new ItemVariantRegistrationsImportRepository();
                itemVariantRegistrationsImportRepository.Save(itemVariantRegistrationList);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }

    /// <summary>
    /// Carries one unit-of-measure row per item and unit code, so one item with several units
    /// appears as several rows.
    /// </summary>
    public class UnitOfMeasureDTO
    {
        public string ItemId { get; set; }
        public string UnitOfMeasureCode { get; set; }
        /// <summary>
        /// The quantity per unit is kept as text, so any arithmetic on it needs a parse step by
        /// whoever reads it.
        /// </summary>
        public string QtyPerUnitOfMeasure { get; set; }
    }
}
