/*
 * Connects the customer-order picking screens to a CustomerOrderService that is built once per
 * model around a CustomerOrderRepository. The picking flow fetches order headers for a store and
 * terminal, then fetches pick lines for the chosen requests, then sends back every line held in
 * AppData.CustomerPickingOrder. A separate confirmed call unlocks a terminal's lines. Most calls
 * open a progress dialog and pass any exception to HandleUIExceptionAsync. After an exception they
 * return null or false instead of throwing, so callers must check the result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using MelriVik.Omni.Domain.Services.Inventory.CustomerOrders;
using MelriVik.Omni.Domain.Services.Inventory.Items;
using MelriVik.Omni.GUIExtensions.Android.Dialog;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Inventory.CustomerOrder;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Items;
using Presentation.Dialogs;
using Presentation.Utils;

namespace Presentation.Models
{
    public class CustomerOrderModel : BaseModel
    {
        private readonly CustomerOrderService customerOrderService;

        public CustomerOrderModel(Context context) : base(context)
        {
            customerOrderService = new CustomerOrderService(new CustomerOrderRepository());
        }
        
        /// <summary>
        /// Asks for the headers by store, terminal and picking area only. The result is null if the
        /// service call threw, after the error has been shown.
        /// </summary>
        public async Task<List<CustomerOrderPickHeader>> CustomerOrderPickingHeadersGet(string storeNo, string terminalId, string filter)
        {
            List<CustomerOrderPickHeader> customerOrdersHeaders = null;

            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.LoadingMess_CustomerOrdersGet));
            progressDialog.Show();

            // The filter becomes the picking area. Every other search field is sent as an empty
            // string and both dates as DateTime.MinValue, so they are never null in the request.
            var request = new COPickingHeadRequest
            {
                StoreNo = storeNo,
                TerminalNo = terminalId,
                PickingArea = filter, 
                Name = string.Empty, 
                Address = string.Empty, 
                City = string.Empty, 
                PostCode = string.Empty, 
                PhoneNo = string.Empty, 
                Email = string.Empty, 
                CustomerNo = string.Empty, 
                MemberCardNo = string.Empty, 
                ExternalId = string.Empty,
                Created = DateTime.MinValue,
                RequestedDeliveryDate = DateTime.MinValue
            };

            try
            {
                customerOrdersHeaders = await customerOrderService.CustomerOrderPickingHeadersGetAsync(request);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            
            // This runs after the catch, so the dialog also closes when a failure has been
            // handled.
            progressDialog.Dismiss();
            return customerOrdersHeaders;
        }
        
        /// <summary>
        /// Unlocking is guarded by a Yes/No prompt. True means the user confirmed and the service
        /// was called, and a failure there is reported through HandleUIExceptionAsync rather than
        /// through the return value.
        /// </summary>
        public async Task<bool> CustomerOrderUnlockLinesAsync(string terminalNo)
        {
            var asyncDialog = new AsyncDialog(Context);
            asyncDialog.SetTitle(Resource.String.Dialog_customerUnLock);
            asyncDialog.SetMessage(Resource.String.Dialog_customerUnLockMess);
            asyncDialog.SetPositiveButton(Resource.String.GeneralYes);
            asyncDialog.SetNegativeButton(Resource.String.GeneralNo);
            var result = await asyncDialog.Show();

            // Any answer other than Positive returns false without opening a progress dialog or
            // contacting the service.
            if (result == AsyncDialog.PosDialogResult.Positive)
            {
                var progressDialog = new InventoryProgressDialog(Context);
                progressDialog.SetMessage(Context.GetString(Resource.String.Dialog_customerUnLock));
                progressDialog.Show();

                try
                {
                    progressDialog.Show();
                    await customerOrderService.CustomerOrderUnlockLinesAsync(terminalNo);
                }
                catch (Exception ex)
                {
                    await HandleUIExceptionAsync(ex);
                }

                progressDialog.Dismiss();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The service gets a new local ItemRepository together with the requests. The result is
        /// null if the call threw.
        /// </summary>
        public async Task<List<CustomerOrderPickLine>> CustomerOrderPickLinesGet(List<COPickingLineRequest> lineRequests)
        {
            List<CustomerOrderPickLine> customerOrdersPickingLine = null;

            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.LoadingMess_CustomerOrdersPickLinesGet));
            progressDialog.Show();
            
            try
            {
                customerOrdersPickingLine = await customerOrderService.CustomerOrderPickingLineGetAsync(new ItemRepository(), lineRequests);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            
            progressDialog.Dismiss();
            return customerOrdersPickingLine;
        }
        
        /// <summary>
        /// All lines of all orders in AppData.CustomerPickingOrder are flattened into one list and
        /// sent in a single call. False comes back when the service reports failure or throws.
        /// </summary>
        public async Task<bool> CustomerOrderPickLinesUpdate()
        {
            var lineUpdateRequests = new List<COPickingLineUpdateRequest>();
            var success = false;

            var progressDialog = new InventoryProgressDialog(Context);
            progressDialog.SetMessage(Context.GetString(Resource.String.LoadingMess_CustomerOrdersPickLinesUpdate));
            progressDialog.Show();
            
            foreach(var customerOrder in AppData.CustomerPickingOrder.CustomerOrders)
            {
                foreach (var line in customerOrder.Lines)
                {
                    // DocumentID comes from the owning order, not the line, and the line's
                    // OutOfStock flag maps to NotInStock.
                    var updateRequest = new COPickingLineUpdateRequest
                    {
                        TerminalNo = line.TerminalNo,
                        StoreNo = line.StoreNo,
                        DocumentID = customerOrder.Id,
                        LineNo = line.LineNo,
                        ItemNo = line.ItemNo,
                        VariantCode = line.VariantCode,
                        Quantity = line.Quantity,
                        QuantityBase = line.QuantityBase,
                        Picked = line.Picked,
                        NotInStock = line.OutOfStock
                    };
                    // Only picked lines carry a comment and box data. The box is found by both
                    // order id and box id, so a line with BoxNo "1" on order "A" matches only the
                    // box with Id "1" whose CustomerOrderNumber is "A".
                    if (line.Picked)
                    {
                        updateRequest.LineComment = line.Comment;
                        updateRequest.BoxNo = AppData.CustomerPickingOrder.Boxes.Find(x => x.CustomerOrderNumber == customerOrder.Id && x.Id == line.BoxNo).Id;
                        updateRequest.BoxLocation =  AppData.CustomerPickingOrder.Boxes.Find(x => x.CustomerOrderNumber == customerOrder.Id && x.Id == line.BoxNo).Location;
                    }
                    else
                    {
                        // Unpicked lines send empty strings, not null, for comment, box number and
                        // box location.
                        updateRequest.LineComment = "";
                        updateRequest.BoxNo = "";
                        updateRequest.BoxLocation = "";
                    }
                    
                    lineUpdateRequests.Add(updateRequest);
                }
            }

            try
            {
                // If this throws, success keeps its initial false.
                success = await customerOrderService.CustomerOrderPickLinesUpdateAsync(lineUpdateRequests);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }
            
            progressDialog.Dismiss();
            return success;
        }
    }
}
