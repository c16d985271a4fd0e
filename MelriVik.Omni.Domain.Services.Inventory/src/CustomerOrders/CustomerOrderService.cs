/*
 * Wraps an ICustomerOrderRepository, given once at construction, in async methods for customer
 * order picking: reading pick headers and lines, updating and unlocking lines, and setting pickup
 * labels. Each async method runs its synchronous repository call on the thread pool. Pick lines
 * are filled in with their item, chosen variant and unit of measure from an IItemRepository passed
 * on each call. GetPickingOrder then attaches those lines to headers the caller supplies.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using MelriVik.Omni.Domain.Services.Inventory.Items;

namespace MelriVik.Omni.Domain.Services.Inventory.CustomerOrders
{
    public class CustomerOrderService
    {
        /// <summary>
        /// The only dependency the instance holds; item lookups use the repository passed to each
        /// method instead.
        /// </summary>
        private ICustomerOrderRepository customerOrderRepository;

        public CustomerOrderService(ICustomerOrderRepository customerOrderRepository)
        {
            this.customerOrderRepository = customerOrderRepository;
        }

        #region Customer Order

        private List<CustomerOrderPickHeader> CustomerOrderPickingHeadersGet(COPickingHeadRequest request)
        {
            return customerOrderRepository.CustomerOrderPickHeadersGet(request);
        }

        public async Task<List<CustomerOrderPickHeader>> CustomerOrderPickingHeadersGetAsync(COPickingHeadRequest request)
        {
            return await Task.Run(() => CustomerOrderPickingHeadersGet(request));
        }

        private bool CustomerOrderPickLinesUpdate(List<COPickingLineUpdateRequest> request)
        {
            return customerOrderRepository.CustomerOrderPickLinesUpdate(request);
        }

        public async Task<bool> CustomerOrderPickLinesUpdateAsync(List<COPickingLineUpdateRequest> request)
        {
            return await Task.Run(() => CustomerOrderPickLinesUpdate(request));
        }

        private void CustomerOrderUnlockLines(string terminalNo)
        {
            customerOrderRepository.CustomerOrderUnlockLines(terminalNo);
        }

        public async Task CustomerOrderUnlockLinesAsync(string terminalNo)
        {
            await Task.Run(() => CustomerOrderUnlockLines(terminalNo));
        }

        private List<CustomerOrderPickLine> CustomerOrderPickingLineGet(IItemRepository itemRepository, List<COPickingLineRequest> request)
        {
            var rec = customerOrderRepository.CustomerOrderPickLinesGet(request);
            foreach (var line in rec)
            {
                line.Item = itemRepository.ItemGetById(line.ItemNo, true);
                // Variants are fetched only when the line has a variant code; if no Id matches,
                // Item.Variant is left null.
                if (!string.IsNullOrEmpty(line.VariantCode))
                {
                    var variants = itemRepository.VariantsGetByItemId(line.ItemNo);
                    line.Item.Variant = variants.FirstOrDefault(x => x.Id == line.VariantCode);
                }
                // The unit is looked up in the item's own UOM list by the line's code, not taken
                // from GetCurrentUom as ASN lines are; no match gives null.
                line.Uom = line.Item.ItemUOMs.FirstOrDefault(x => x.Id == line.UnitOfMeasureCode);
            }
            return rec;
        }

        public async Task<List<CustomerOrderPickLine>> CustomerOrderPickingLineGetAsync(IItemRepository itemRepository, List<COPickingLineRequest> request)
        {
            return await Task.Run(() => CustomerOrderPickingLineGet(itemRepository, request));
        }

        /// <summary>
        /// Loads all requested lines in one call, then gives each header the lines whose Id equals
        /// the header's Id, scanning the full line list once per header. The passed headers are
        /// modified in place and returned inside a new order, and a header with no lines gets an
        /// empty list.
        /// </summary>
        public async Task<CustomerPickingOrder> GetPickingOrder(IItemRepository itemRepository, List<CustomerOrderPickHeader> request, List<COPickingLineRequest> lineRequest)
        {
            var customerPickingOrderLine = await CustomerOrderPickingLineGetAsync(itemRepository, lineRequest);
            foreach (var rec in request)
            {
                rec.Lines = customerPickingOrderLine.Where(x => x.Id == rec.Id).ToList();
            }

            var pickingOrder = new CustomerPickingOrder()
            {
                CustomerOrders = request
            };

            return pickingOrder;
        }

        private List<COPickingLabel> CustomerOrderPrintLabels(COPickingLabel labelRequest)
        {
            return customerOrderRepository.CustomerOrderSetPickupLabel(labelRequest);
        }

        public async Task<List<COPickingLabel>> CustomerOrderPrintLabelsAsync(COPickingLabel labelRequest)
        {
            return await Task.Run(() => CustomerOrderPrintLabels(labelRequest));
        }

        #endregion
    }
}
