using System.Threading;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Base.Retail;

namespace MelriVik.Omni.Domain.Services.Base.Image
{
    public interface IImageRepository
    {
        //  IN:  Image Id and size
        //  OUT: Returns found ImageView
        ImageView ImageGetById(string id, ImageSize imageSize);
        /// <summary>
        /// Unlike the sync form, the async result is annotated as nullable.
        /// </summary>
        Task<ImageView?> ImageGetByIdAsync(string id, ImageSize imageSize, CancellationToken cancellationToken = default);
    }
}
