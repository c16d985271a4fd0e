/*
 * Declares a contract for Scan Pay Go checkout: fetching an OrderCheck for a document id, and
 * logging a validation result for an order with a bool reply.
 */
using MelriVik.Omni.Domain.DataModel.ScanPayGo.Checkout;

namespace MelriVik.Omni.Domain.Services.Inventory.ScanPayGo
{
    public interface IScanPayGoRepository
    {        
        OrderCheck ScanPayGoOrderCheck(string documentId);
        bool SecurityCheckLogResponse(string orderNo, string validationError, bool validationSuccessful);            
    }
}
