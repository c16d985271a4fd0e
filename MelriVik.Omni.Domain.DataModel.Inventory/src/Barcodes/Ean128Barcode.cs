/*
 * Parses a leading "00" section and then an "01" section from a code string, keeping each value
 * and ignoring any remaining characters.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Barcodes
{
    public class Ean128Barcode
    {
        public string StandardCartonId { get; private set; }
        public string DeliveryContainerCode { get; private set; }
        public string Barcode => DeliveryContainerCode;

        /// <summary>
        /// Private, so instances come only from ParseEan128Code.
        /// </summary>
        private Ean128Barcode()
        {
            
        }

        /// <summary>
        /// Input must not be null. A section that is missing or too short leaves its property null.
        /// Example: "01" + "00012345678905" gives DeliveryContainerCode "12345678905"; fourteen
        /// zeros would give an empty string.
        /// </summary>
        public static Ean128Barcode ParseEan128Code(string ean128Code)
        {
            var code = new Ean128Barcode();

            //Standard Carton Id (Starts with 00)
            if (ean128Code.StartsWith("00") && ean128Code.Length >= 20)
            {
                ean128Code = ean128Code.Remove(0, 2);

                // The 18 characters after the "00" prefix become StandardCartonId, and the prefix
                // and those characters are removed so that the "01" check sees the rest.
                code.StandardCartonId = ean128Code.Substring(0, 18);

                ean128Code = ean128Code.Remove(0, 18);
            }

            //DeliveryContainerCode (Starts with 01)
            if (ean128Code.StartsWith("01") && ean128Code.Length >= 16)
            {
                ean128Code = ean128Code.Remove(0, 2);

                code.DeliveryContainerCode = ean128Code.Substring(0, 14).TrimStart('0');

                ean128Code = ean128Code.Remove(0, 14);
            }

            return code;
        }        
    }
}
