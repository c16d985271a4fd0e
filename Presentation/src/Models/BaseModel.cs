/*
 * Gives screen models a shared Android context and one path from an exception to a user alert and
 * a log entry. HandleUIExceptionAsync unwraps an AggregateException and starts at Error level. It
 * then picks a string resource and log level through one of the two static GetErrorMessageResource
 * overloads, chosen by exception type. Next it may show the text in an OK dialog through
 * ShowDialogAsync, then writes to Logger. Each overload tests its codes in sequence and returns
 * the first match or a fallback resource. It lowers the level it receives by reference only for
 * the one code it treats as a warning. LogException is a separate static path that needs no
 * context and writes straight to LogUtils and a saved log record.
 */
using System;
using System.Threading.Tasks;
using AndroidX.AppCompat.App;
using Android.Content;
using Presentation.Utils;
using Presentation.Utils.Utils;
using MelriVik.Omni.Domain.Services.Base.Logs;
using MelriVik.Omni.Infrastructure.Data.SQLite.Logs;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Inventory;
using Presentation.Dialogs;

namespace Presentation.Models
{
    /// <summary>
    /// Derived models pass their context up and call HandleUIExceptionAsync from their catch
    /// blocks, so alert text, debug detail and logging behave the same across them.
    /// </summary>
    public class BaseModel
    {
        /// <summary>
        /// May be null. HandleUIExceptionAsync checks for that before any resource lookup, but the
        /// dialog helpers use it as given.
        /// </summary>
        protected readonly Context Context;
        /// <summary>
        /// Only stores the context; nothing is loaded or validated here.
        /// </summary>
        public BaseModel(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// Shows a string resource with a single OK button and waits until the dialog returns a
        /// result.
        /// </summary>
        public async Task ShowDialogAsync(int messageId, Action onPositiveClicked = null)
        {
            var ok = new InventoryDialog(Context);
            ok.SetMessage(messageId).SetPositiveButton(Resource.String.alert_ok);
            // The callback runs only when the result is Positive; any other result skips it, and a
            // null callback is ignored through the null-conditional call.
            var result = await ok.Show();
            if (result == InventoryDialog.PosDialogResult.Positive)
            {
                onPositiveClicked?.Invoke();
            }
        }

        /// <summary>
        /// Same flow as the resource-id overload but takes finished text, which
        /// HandleUIExceptionAsync needs because it may append debug detail to the resource string.
        /// </summary>
        public async Task ShowDialogAsync(string message, Action onPositiveClicked = null)
        {
            var ok = new InventoryDialog(Context);
            ok.SetMessage(message).SetPositiveButton(Resource.String.alert_ok);
            var result = await ok.Show();
            if (result == InventoryDialog.PosDialogResult.Positive)
            {
                onPositiveClicked?.Invoke();
            }
        }

        /// <summary>
        /// Turns an exception into a localized message, shows it unless displayAlert is false, logs
        /// it and returns the message text. The alert is awaited before logging, so the log entry
        /// is written only after the user closes the dialog, and onPositiveClicked is handed to
        /// that dialog.
        /// </summary>
        public async Task<string> HandleUIExceptionAsync(Exception ex, bool displayAlert = true, string userMessage = null, Action onPositiveClicked = null)
        {
            // Returning early also skips logging, so an exception handled without a context leaves
            // no log entry and the caller gets an empty string.
            if (Context == null)//prevent crash, no BaseModel created so we don't have the context to obtain resource messages to display
                return "";

            // Lets exceptions surfaced through task plumbing be matched by their real type below.
            // Only one level is removed; see GetInnerException.
            ex = GetInnerException(ex);
            // Starts at Error; only the mapping overloads can lower it, by writing through the ref
            // parameter.
            MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel logLevel = MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Error;

            // Fallback for exceptions of any other type. For example, an InvalidOperationException
            // keeps this message and the Error level.
            int msgResourceId = Resource.String.StatusCode_Unknown;

            // InventoryException is tested before LSOmniException, and the cast is the matched
            // type, so the chosen overload always receives a non-null argument.
            if(ex is InventoryException)
                msgResourceId = GetErrorMessageResource(ex as InventoryException, ref logLevel);
            else if (ex is LSOmniException)
                msgResourceId = GetErrorMessageResource(ex as LSOmniException, ref logLevel);

            // Looks the resource up through the context's Resources, which is why a null context
            // has to be caught earlier.
            var msg = Context.Resources.GetString(msgResourceId);
            // With debug settings on, the raw exception text is appended after a blank line,
            // giving "<resource text>", two newlines, then ex.Message. That longer string is also
            // what the method returns.
            if (AppData.UseDebugSettings(Context))
            {
                msg += Environment.NewLine + Environment.NewLine + ex.Message;
            }

            // When displayAlert is false the user sees nothing, but the exception is still logged
            // and the text returned.
            if (displayAlert)
            {
                await ShowDialogAsync(msg, onPositiveClicked);
            }

            // Logs the unwrapped exception, not the original wrapper, at the level chosen above.
            Logger.Log(logLevel, ex);

            // Returned so a caller that suppressed the alert can still show or store the same text
            // itself.
            return msg;
        }

        /// <summary>
        /// Tests the status code against a fixed sequence of equality checks and returns the
        /// resource of the first match. Unmatched codes give StatusCode_UnknownError, a different
        /// resource from the StatusCode_Unknown used for unmatched inventory codes and for other
        /// exception types. For example, StatusCode.ItemsNotLoaded returns
        /// StatusCode_ItemsNotLoaded and leaves the caller's level at Error.
        /// </summary>
        public static int GetErrorMessageResource(LSOmniException lsOmniException, ref MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel logLevel)
        {
            //NoInternet, it is not really a logged issue, so show warning in logs
            if (lsOmniException.StatusCode == StatusCode.NoInternet)
            {
                // The only LSOmniException code that changes the level; every other branch leaves
                // logLevel as the caller passed it.
                logLevel = MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning;
                return Resource.String.StatusCode_NoInternet;
            }
            //ErrorInLog
            if (lsOmniException.StatusCode == StatusCode.ErrorInLog)
            {
                return Resource.String.StatusCode_ErrorInLog;
            }
            if (lsOmniException.StatusCode == StatusCode.WorkflowInvokationFailed)
            {
                return Resource.String.StatusCode_WorkflowInvokationFailed;
            }

            if (lsOmniException.StatusCode == StatusCode.ItemIdIsNotValidValue)
            {
                return Resource.String.StatusCode_ItemIdIsNotValidValue;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemMastersNotLoaded)
            {
                return Resource.String.StatusCode_ItemMastersNotLoaded;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemsNotLoaded)
            {
                return Resource.String.StatusCode_ItemsNotLoaded;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemMasterIdIsNotValidValue)
            {
                return Resource.String.StatusCode_ItemMasterIdIsNotValidValue;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemCountingHistoryNotLoaded)
            {
                return Resource.String.StatusCode_ItemCountingHistoryNotLoaded;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemIdentifiersNotLoaded)
            {
                return Resource.String.StatusCode_ItemIdentifiersNotLoaded;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemIdentifierTypesNotLoaded)
            {
                return Resource.String.StatusCode_ItemIdentifierTypesNotLoaded;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemUoMsNotLoaded)
            {
                return Resource.String.StatusCode_ItemUoMsNotLoaded;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemDescriptionNotLoaded)
            {
                return Resource.String.StatusCode_ItemDescriptionNotLoaded;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemNameNotLoaded)
            {
                return Resource.String.StatusCode_ItemNameNotLoaded;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemWeightNotLoaded)
            {
                return Resource.String.StatusCode_ItemWeightNotLoaded;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemInventoriesNotLoaded)
            {
                return Resource.String.StatusCode_ItemInventoriesNotLoaded;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemCountingHistoryEntryNotSaved)
            {
                return Resource.String.StatusCode_ItemCountingHistoryEntryNotSaved;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemMasterDescriptionNotLoaded)
            {
                return Resource.String.StatusCode_ItemMasterDescriptionNotLoaded;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemMasterNameNotLoaded)
            {
                return Resource.String.StatusCode_ItemMasterNameNotLoaded;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemMasterWeightNotLoaded)
            {
                return Resource.String.StatusCode_ItemMasterWeightNotLoaded;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemOperationInProgress)
            {
                return Resource.String.StatusCode_ItemOperationInProgress;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemAddToCountingScrollFail)
            {
                return Resource.String.StatusCode_ItemAddToCountingScrollFail;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemIsNotUnique)
            {
                return Resource.String.StatusCode_ItemIsNotUnique;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemMasterNameAlreadyExist)
            {
                return Resource.String.StatusCode_ItemMasterNameAlreadyExist;
            }
            if (lsOmniException.StatusCode == StatusCode.ItemMasterShortDescriptionAlreadyExist)
            {
                return Resource.String.StatusCode_ItemMasterShortDescriptionAlreadyExist;
            }
            if (lsOmniException.StatusCode == StatusCode.MasterDataNotSaved)
            {
                return Resource.String.StatusCode_MasterDataNotSaved;
            }
            if (lsOmniException.StatusCode == StatusCode.UserNameOrPasswordIsWrong)
            {
                return Resource.String.StatusCode_UserNameOrPasswordIsWrong;
            }
            if (lsOmniException.StatusCode == StatusCode.UserAccountNotUnique)
            {
                return Resource.String.StatusCode_UserAccountNotUnique;
            }

            // Reached for any status code not listed above, including codes added to the enum
            // later, until a branch is added here.
            return Resource.String.StatusCode_UnknownError;
        }


        /// <summary>
        /// Same first-match pattern for inventory error codes. Several codes share one resource, so
        /// editing that string changes the text for every code mapped to it. For example,
        /// EmptyCountingLines, EmptyCountingLineList and EmptyCountingLineItems all return
        /// StatusCode_EmptyCountingLines. ItemNotFound is the only code here that changes logLevel.
        /// </summary>
        public static int GetErrorMessageResource(InventoryException inventoryException, ref MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel logLevel)
        {
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyItemId)
            {
                return Resource.String.EmptyItemId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyCountingLineId)
            {
                return Resource.String.EmptyCountingLineId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyCountingProposalId)
            {
                return Resource.String.EmptyCountingProposalId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyMaskId)
            {
                return Resource.String.EmptyMaskId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyStockCountingId)
            {
                return Resource.String.EmptyStockCountingId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyShelfId)
            {
                return Resource.String.EmptyShelfId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyWarehouseId)
            {
                return Resource.String.EmptyWarehouseId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyCountingAreaId)
            {
                return Resource.String.EmptyCountingAreaId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyItemName)
            {
                return Resource.String.EmptyItemName;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyCountedOn)
            {
                return Resource.String.EmptyCountedOn;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyCountedBy)
            {
                return Resource.String.EmptyCountedBy;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyItemDescription)
            {
                return Resource.String.EmptyItemDescription;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyStandardItemId)
            {
                return Resource.String.EmptyStandardItemId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyItemUnitOfMeasure)
            {
                return Resource.String.EmptyItemUnitOfMeasure;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptySerialNumber)
            {
                return Resource.String.EmptySerialNumber;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyIdentifierCode)
            {
                return Resource.String.EmptyIdentifierCode;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyIdentifierId)
            {
                return Resource.String.EmptyIdentifierCode;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyPriceAmount)
            {
                return Resource.String.EmptyPriceAmount;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyPriceCurrencyCode)
            {
                return Resource.String.EmptyPriceAmount;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyPriceUnitOfMeasure)
            {
                return Resource.String.EmptyPriceAmount;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyRetryAttempts)
            {
                return Resource.String.EmptyRetryAttempts;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyDeltaScanQuantity)
            {
                return Resource.String.EmptyDeltaScanQuantity;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyWorkflowName)
            {
                return Resource.String.EmptyWorkflowName;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyWorkflowId)
            {
                return Resource.String.EmptyWorkflowName;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyDescription)
            {
                return Resource.String.EmptyDescription;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyShortDescription)
            {
                return Resource.String.EmptyDescription;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyCountingType)
            {
                return Resource.String.StatusCode_EmptyCountingType;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyItemVariantCode)
            {
                return Resource.String.StatusCode_EmptyItemVariantCode;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyItemVariantInfo)
            {
                return Resource.String.StatusCode_EmptyItemVariantInfo;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyPageIndex)
            {
                return Resource.String.EmptyPageIndex;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyPageSize)
            {
                return Resource.String.EmptyPageSize;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyEmployeeId)
            {
                return Resource.String.EmptyEmployeeId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyEmployeeName)
            {
                return Resource.String.EmptyEmployeeId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyEmployeeLogin)
            {
                return Resource.String.EmptyEmployeeId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyCountingLines)
            {
                return Resource.String.StatusCode_EmptyCountingLines;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyCountingLineList)
            {
                return Resource.String.StatusCode_EmptyCountingLines;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyStartedAt)
            {
                return Resource.String.StatusCode_EmptyStartedAt;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyItemMasterId)
            {
                return Resource.String.EmptyItemMasterId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyItemMasterCode)
            {
                return Resource.String.EmptyItemMasterId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.WrongOperationIdCode)
            {
                return Resource.String.StatusCode_WrongOperationIdCode;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyCountingLineDetails)
            {
                return Resource.String.EmptyStockCountingLineDetails;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.WrongOperationTypeCode)
            {
                return Resource.String.StatusCode_WrongOperationIdCode;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyApiVersion)
            {
                return Resource.String.StatusCode_EmptyApiVersion;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyApplicationId)
            {
                return Resource.String.StatusCode_EmptyApplicationId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyCountingLineItems)
            {
                return Resource.String.StatusCode_EmptyCountingLines;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyDeviceId)
            {
                return Resource.String.StatusCode_EmptyDeviceId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyDeviceName)
            {
                return Resource.String.StatusCode_EmptyDeviceId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyOmniByteComponent)
            {
                return Resource.String.StatusCode_EmptyOmniByteComponent;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyOmniCoreComponent)
            {
                return Resource.String.StatusCode_EmptyOmniCoreComponent;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyOmniByteComponentVersion)
            {
                return Resource.String.StatusCode_EmptyOmniByteComponent;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyOmniDataLevel)
            {
                return Resource.String.StatusCode_EmptyOmniDataLevel;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyOmniDataLevelCode)
            {
                return Resource.String.StatusCode_EmptyOmniDataLevel;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptySoldOn)
            {
                return Resource.String.StatusCode_EmptySoldOn;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptySoldBy)
            {
                return Resource.String.StatusCode_EmptySoldBy;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.ItemNotFound)
            {
                // The alert is still shown as usual; only the log level drops to Warning.
                logLevel = MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Warning;
                return Resource.String.StatusCode_ItemNotFound;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptySalesType)
            {
                return Resource.String.StatusCode_EmptySalesType;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyUnitOfMeasureId)
            {
                return Resource.String.StatusCode_EmptyUnitOfMeasureId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyCapturedAt)
            {
                return Resource.String.StatusCode_EmptyCapturedAt;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyCapturedBy)
            {
                return Resource.String.StatusCode_EmptyCapturedBy;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyScanCodeType)
            {
                return Resource.String.StatusCode_EmptyScanCodeType;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyScanQuantity)
            {
                return Resource.String.StatusCode_EmptyScanQuantity;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptySourceItemId)
            {
                return Resource.String.StatusCode_EmptySourceItemId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptySourceItemVariant)
            {
                return Resource.String.StatusCode_EmptySourceItemId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyVendorNo)
            {
                return Resource.String.StatusCode_EmptyVendorNo;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyLocationCode)
            {
                return Resource.String.StatusCode_EmptyLocationCode;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyDocumentId)
            {
                return Resource.String.StatusCode_EmptyDocumentId;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyDocumentLines)
            {
                return Resource.String.StatusCode_EmptyDocumentLines;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyDocumentLineId)
            {
                return Resource.String.StatusCode_EmptyDocumentLines;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyBarcode)
            {
                return Resource.String.StatusCode_EmptyBarcode;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyBarcodeType)
            {
                return Resource.String.StatusCode_EmptyBarcode;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.EmptyQuantity)
            {
                return Resource.String.StatusCode_EmptyQuantity;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.InvalidQuantity)
            {
                return Resource.String.StatusCode_InvalidQuantity;
            }
            if (inventoryException.ErrorCode == InventoryErrorCode.InvalidLogin)
            {
                return Resource.String.StatusCode_UserNameOrPasswordIsWrong;
            }
            // These three are matched by the enum's underlying integer value rather than by a
            // named member, so changing enum numbering changes which codes reach these messages.
            if ((int)inventoryException.ErrorCode == 301)
            {
                return Resource.String.Output_OMNI_DATABASE_EXIST;
            }
            if ((int)inventoryException.ErrorCode == 302)
            {
                return Resource.String.Output_OMNI_DATABASE_NOT_EXIST;
            }
            if ((int)inventoryException.ErrorCode == 311)
            {
                return Resource.String.Output_COMPONENT_NOT_RESPONSING;
            }

            // Same resource as HandleUIExceptionAsync's default, so an unmapped inventory code
            // shows the same text as an exception of an unrecognised type.
            return Resource.String.StatusCode_Unknown;
        }

        /// <summary>
        /// Unwraps exactly one level: an AggregateException yields its InnerException, whatever its
        /// type, and any other exception is returned unchanged. An AggregateException nested inside
        /// another therefore comes back as an AggregateException and ends with the generic unknown
        /// message.
        /// </summary>
        public static Exception GetInnerException(Exception exception)
        {
            if (exception is AggregateException)
            {
                return exception.InnerException;
            }

            return exception;
        }

        /// <summary>
        /// Records an exception without any UI or context. The unwrapped message and, when present,
        /// its stack trace go to LogUtils, then a Log record is saved through LogService. That
        /// record uses Error level and type Mobile whatever the exception is, unlike
        /// HandleUIExceptionAsync, which may log a warning.
        /// </summary>
        public static async void LogException(Exception ex)
        {
            ex = BaseModel.GetInnerException(ex);
            LogUtils.Log(ex.Message);

            // StackTrace is null for an exception that was created but never thrown, so only the
            // message line is written in that case.
            if (ex.StackTrace != null)
            {
                LogUtils.Log(ex.StackTrace);
            }

            // Each call builds its own service over a new repository; no logging objects are kept
            // between calls.
            var logService = new LogService(new LogRepository());
            await logService.SaveAsync(new MelriVik.Omni.Domain.DataModel.Base.Log.Log
            {
                Stacktrace = ex.StackTrace,
                Message = ex.Message,
                LogLevel = MelriVik.Omni.Domain.DataModel.Base.Log.LogLevel.Error,
                LogType = MelriVik.Omni.Domain.DataModel.Base.Log.LogType.Mobile
            });
        }
    }
}
