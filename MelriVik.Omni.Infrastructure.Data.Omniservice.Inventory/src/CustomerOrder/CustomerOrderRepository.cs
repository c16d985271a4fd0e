/*
 * Wraps the customer-order picking calls. Each method puts its argument into an anonymous payload,
 * hands it with a fixed API name to the inherited PostData, and returns the typed result
 * unchanged. Headers are fetched from one request object, lines from a list of line requests, and
 * line updates, pickup labels and terminal unlocks are posted the same way. No state is kept
 * between calls, so the order of fetching, updating and unlocking is left to the caller.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using MelriVik.Omni.Domain.Services.Inventory.CustomerOrders;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Base;
using System.Collections.Generic;

namespace MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.CustomerOrder
{
    public class CustomerOrderRepository : BaseRepository, ICustomerOrderRepository
    {
        public List<CustomerOrderPickHeader> CustomerOrderPickHeadersGet (COPickingHeadRequest request)
        {
            var apiName = "CustomerOrderPickHeadersGet";
            // Wrapping the argument as a property named request gives PostData an object with a
            // single request field rather than the bare request object.
            var requestPayload = new { request = request };
            var response = PostData<List<CustomerOrderPickHeader>>(requestPayload, apiName);
            return response;
        }

        public List<CustomerOrderPickLine> CustomerOrderPickLinesGet(List<COPickingLineRequest> request)
        {
            var apiName = "CustomerOrderPickLinesGet";
            var requestPayload = new { request = request };
            var response = PostData<List<CustomerOrderPickLine>>(requestPayload, apiName);
            return response;
        }

        /// <summary>
        /// Returns whatever bool PostData yields for the whole list; the request does not tell
        /// which line failed.
        /// </summary>
        public bool CustomerOrderPickLinesUpdate(List<COPickingLineUpdateRequest> request)
        {
            var apiName = "CustomerOrderPickLinesUpdate";
            var requestPayload = new { request = request };
            var response = PostData<bool>(requestPayload, apiName);
            return response;
        }

        /// <summary>
        /// Unlocks by terminal number alone, with no order or line identifiers in the payload.
        /// </summary>
        public void CustomerOrderUnlockLines(string terminalNo)
        {
            var apiName = "CustomerOrderUnlockLines";
            var requestPayload = new { terminalNo = terminalNo };
            // The bool from PostData is discarded, so the caller gets no success flag from this
            // method.
            PostData<bool>(requestPayload, apiName);
        }

        public List<COPickingLabel> CustomerOrderSetPickupLabel(COPickingLabel request)
        {
            var apiName = "CustomerOrderSetPickupLabel";
            var requestPayload = new { request = request };
            var response = PostData<List<COPickingLabel>>(requestPayload, apiName);
            return response;
        }
    }
}
