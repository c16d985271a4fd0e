/*
 * Checks scan-and-go orders and records the result of a security check. ScanPayGoOrderCheck posts
 * a document number and returns an OrderCheck. SecurityCheckLogResponse posts the order number,
 * the validation error text and a success flag, and returns the service's bool. The two calls
 * share no state, so the caller decides whether and when a check is logged.
 */
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.DataModel.ScanPayGo.Checkout;
using MelriVik.Omni.Domain.Services.Inventory.ScanPayGo;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Base;

namespace MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.ScanPayGo
{
    public class ScanPayGoRepository : BaseRepository, IScanPayGoRepository
    {
        public OrderCheck ScanPayGoOrderCheck(string documentId)
        {
            string apiName = "ScanPayGoOrderCheck";
            // The parameter documentId is sent under the field name documentNo.
            var requestPayload = new { documentNo = documentId };
            OrderCheck response = PostData<OrderCheck>(requestPayload, apiName);
            return response;
        }

        public bool SecurityCheckLogResponse(string orderNo, string validationError, bool validationSuccessful)
        {
            string apiName = "SecurityCheckLogResponse";
            // validationError and validationSuccessful are forwarded independently; nothing here
            // requires the error to be empty when the flag is true.
            var requestPayload = new { orderNo = orderNo, validationError = validationError, validationSuccessful = validationSuccessful };
            bool response = PostData<bool>(requestPayload, apiName);
            return response;
        }
    }
}
