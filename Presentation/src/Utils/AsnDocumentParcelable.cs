/*
 * Wraps an AsnDocument so it can travel inside an Android Parcel. WriteToParcel flattens seven
 * fields in a fixed order, and the exported CREATOR hands back an AsnDocumentCreator that reads
 * them in that same order.
 */
using System;
using Android.OS;
using Android.Runtime;
using Java.Interop;
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;


namespace Presentation.Utils
{
    public class AsnDocumentParcelable : Java.Lang.Object, IParcelable
    {
        AsnDocument asnDocument;
        public AsnDocument Document
        {
            get { return asnDocument; }
        }

        public AsnDocumentParcelable(AsnDocument asnDocument)
        {
            this.asnDocument = asnDocument;
        }        

        /// <summary>
        /// Android finds the unparceling factory through a static field named CREATOR. This export
        /// exposes the method's result under that name.
        /// </summary>
        [ExportField("CREATOR")]
        public static AsnDocumentCreator InitializeCreator()
        {
            return new AsnDocumentCreator();
        }

        /// <summary>
        /// Zero signals that the parcel carries no file descriptors.
        /// </summary>
        public int DescribeContents()
        {
            return 0;
        }

        /// <summary>
        /// Adding, removing or reordering a write here needs the same change in
        /// AsnDocumentCreator.CreateFromParcel, or the fields after it are read into the wrong
        /// members.
        /// </summary>
        public void WriteToParcel(Parcel dest, [GeneratedEnum] ParcelableWriteFlags flags)
        {
            dest.WriteString(asnDocument.Id);
            dest.WriteInt((int)asnDocument.TrustLevel);
            dest.WriteString(asnDocument.VendorName);
            dest.WriteString(asnDocument.VendorNo);
            // Only the tick count is written, so the DateTime kind is lost. For example, a Utc
            // value comes back as Unspecified with the same ticks.
            dest.WriteLong(asnDocument.EstimatedArrivalDate.Ticks);
            dest.WriteString(asnDocument.ManifestNo);
            dest.WriteString(asnDocument.DispatchNo);
        }
    }    	
}
