/*
 * Serializable retail variant holding an item id, description, availability and selection flags,
 * and an image list. The parameterless constructor chains to the main one with empty ids; Dispose
 * only clears the images, and Clone copies shallowly.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Base.Retail.SpecialCase;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Base.Retail
{
    /// <summary>
    /// Lets the data contract serializer accept an UnknownVariant wherever a Variant is declared.
    /// </summary>
    [KnownType(typeof(UnknownVariant))]
    [DataContract(Namespace = "http://retailvendor.example/DordaViaService/Base/2017")]
    public class Variant : Entity, IDisposable
    {
        public Variant(string id, string itemId) : base(id)
        {
            this.ItemId = itemId;
            Description = string.Empty;
            Images = new List<ImageView>();

            // A new variant starts available and unselected.
            IsAvailable = true;
            IsSelected = false;
        }

        public Variant() : this(string.Empty, string.Empty)
        {
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Images has a public setter, so it can be null by the time Dispose runs.
                if (Images != null)
                    Images.Clear();
            }
        }

        #endregion

        [DataMember]
        public string ItemId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool IsAvailable;
        
        [DataMember]
        public bool IsSelected;
        
        [DataMember]
        public List<ImageView> Images { get; set; }

        public virtual object Clone()
        {
            // The clone shares the same Images list, so disposing either one empties the other's
            // images too.
            return this.MemberwiseClone();
        }

        public override string ToString()
        {
            return $"Id: {Id} ItemId: {ItemId}  Description: {Description} ";
        }
    }
}
