/*
 * Declares a contract for saving a PictureInfo under a mask id and reading back all PictureInfo
 * entries of one mask.
 */
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.Services.Inventory.Masks
{
    public interface IPictureInfoRepository
    {
        void PictureInfoSave(PictureInfo pictures, string maskId);
        List<PictureInfo> PictureInfoGetByMaskId(string maskId);
    }
}
