/*
 * Barcode mask entity made of a prefix, a mask string and an ordered list of segments.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Base.Retail
{
    public class BarcodeMask : Entity
    {
        public string Prefix { get; set; }
        public string Mask { get; set; }
        public List<Segment> Segments { get; set; }

        public BarcodeMask()
        {
            Segments = new List<Segment>();
        }

        /// <summary>
        /// Copies the array into a new list, so later changes to the array do not reach Segments; a
        /// null array throws, and Id is left unset.
        /// </summary>
        public BarcodeMask(string prefix, string mask, Segment[] segments)
        {
            Prefix = prefix;
            Mask = mask;
            Segments = new List<Segment>(segments);
        }
    }
}
