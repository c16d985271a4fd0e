/*
 * Rebuilds an AsnDocument from a Parcel on Android's unparcel path and wraps it back in an
 * AsnDocumentParcelable.
 */
using Android.OS;
using Java.Lang;
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;


namespace Presentation.Utils
{
    public class AsnDocumentCreator : Java.Lang.Object, IParcelableCreator
    {        
        public Java.Lang.Object CreateFromParcel(Parcel source)
        {
            // Reads must follow WriteToParcel's order exactly: id, trust level as int, vendor
            // name, vendor no, arrival ticks, manifest, dispatch. The ticks come back as a
            // DateTime of Unspecified kind.
            return new AsnDocumentParcelable(new AsnDocument(source.ReadString())
            {
                TrustLevel = (AsnTrushLevel)source.ReadInt(),
                VendorName = source.ReadString(),
                VendorNo = source.ReadString(),
                EstimatedArrivalDate = new System.DateTime(source.ReadLong()),
                ManifestNo = source.ReadString(),
                DispatchNo = source.ReadString()                
            });

        }

        /// <summary>
        /// Returns an array of nulls of the requested size, which the platform fills.
        /// </summary>
        public Java.Lang.Object[] NewArray(int size)
        {
            return new Java.Lang.Object[size];
        }
    }    	
}
