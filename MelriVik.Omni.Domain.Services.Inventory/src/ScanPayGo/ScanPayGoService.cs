/*
 * Passes Scan Pay Go order checks and security-check log entries to a repository that the caller
 * supplies on each call, running the synchronous repository work on a thread-pool task.
 */
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.ScanPayGo.Checkout;

namespace MelriVik.Omni.Domain.Services.Inventory.ScanPayGo
{
    public class ScanPayGoService
    {
        /// <summary>
        /// The service keeps no repository field, so one instance can serve several repositories.
        /// </summary>
        private OrderCheck ScanPayGoOrderCheck(IScanPayGoRepository repository, string documentId)
        {
            return repository.ScanPayGoOrderCheck(documentId);
        }

        private bool SecurityCheckLogResponse(IScanPayGoRepository repository, string orderNo, string validationError, bool validationSuccessful)
        {
            return repository.SecurityCheckLogResponse(orderNo, validationError, validationSuccessful);
        }

        public async Task<OrderCheck> ScanPayGoOrderCheckAsync(IScanPayGoRepository repository, string documentId)
        {
            return await Task.Run(() => ScanPayGoOrderCheck(repository, documentId));
        }

        /// <summary>
        /// Returns the repository's bool result unchanged, and repository exceptions surface when
        /// the task is awaited.
        /// </summary>
        public async Task<bool> ScanPayGoLogSecurityCheckResponceAsync(IScanPayGoRepository repository, string orderNo, string validationError, bool validationSuccessful)
        {
            return await Task.Run(() => SecurityCheckLogResponse(repository, orderNo, validationError, validationSuccessful));
        }

        public async Task<bool> ScanPayGoOrderRefund(IScanPayGoRepository repository, string authorizationId)
        {
            await Task.Delay(3000);
            return true;
        }
    }
}
