using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Base.Utils;

namespace MelriVik.Omni.Domain.Services.Base.Loyalty
{
    /// <summary>
    /// Every call is asynchronous and takes an optional CancellationToken. Card and contact ids may
    /// be null, so offers and advertisements can be requested without them. Settings, currency and
    /// the image list are annotated as possibly null, so callers check before use. Image lookup is
    /// not limited to cached copies unless asked. PushNotificationSaveAsync reports its outcome as
    /// a bool.
    /// </summary>
    public interface ISharedService
    {
        //  IN:  Id
        //  OUT: Returns a list of advertisements
        Task<List<Advertisement>> AdvertisementsGetByIdAsync(string id, string? contactId, CancellationToken cancellationToken = default);

        // IN:    CardId
        //
        // OUT: List of published offers
        Task<List<PublishedOffer>> GetPublishedOffersByCardIdAsync(string? cardId, CancellationToken cancellationToken = default);

        // IN:    ItemId, CardId
        //
        // OUT: List of published offers
        Task<List<PublishedOffer>> GetPublishedOffersByItemIdAsync(string itemId, string? cardId, CancellationToken cancellationToken = default);

        //  IN:  key
        //  OUT: Value 
        Task<string?> AppSettingsAsync(ConfigKey key, string languageCode, CancellationToken cancellationToken = default);

        // IN:    Push Notification Request params
        //
        // OUT: Result
        Task<bool> PushNotificationSaveAsync(PushNotificationRequest pushNotificationRequest, CancellationToken cancellationToken = default);

        // IN:    Device id
        Task PushNotificationDeleteAsync(string deviceId, CancellationToken cancellationToken = default);

        // IN:    Nothing
        //
        // OUT: The OmniEnvironment
        Task<OmniEnvironment> GetOmniEnvironmentAsync(CancellationToken cancellationToken = default);

        // IN:    currencyCode
        //
        // OUT: Currency
        Task<Currency?> GetCurrencyAsync(string currencyCode, CancellationToken cancellationToken = default);

        // IN:    itemId
        //        variantId
        //        image size
        //        image count
        //        only cached images
        //
        // OUT: list images
        Task<List<ImageView>?> ImageGetByRetailItemIdAsync(string itemId, string variantId, ImageSize imageSize, int imageCount, bool cachedImagesOnly = false, CancellationToken cancellationToken = default);
    }
}
