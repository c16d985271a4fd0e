/*
 * Holds the setup values for one GS1 barcode section as plain properties with no logic of their
 * own. The nested enums list the field a section maps to and whether its length is fixed or
 * variable.
 */
using System;
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Barcode
{
    public class Gs1BarcodeSetup : Entity
    {
        public int Type { get; set; }
        public string Identifier { get; set; }

        public SectionTypes SectionType { get; set; }
        public int SectionSize { get; set; }

        public int IdentifierSize { get; set; }
        public SectionMappings SectionMapping { get; set; }
        public int MappingStartingChar { get; set; }

        public int PreferredSequence { get; set; }

        public int Decimals { get; set; }

        /// <summary>
        /// None is the default (0), so a new setup maps to no field until SectionMapping is set.
        /// </summary>
        public enum SectionMappings
        {
            None,
            SerialShippingContainerCode,
            GlobalTradeItemNumberEan,
            GlobalTradeItemNumberTrade,
            LotNumber,
            ExpirationDate,
            SerialNumber,
            WeightKilograms,
            WeightGrams,
            ProductionDate,
            PackingDate,
            BestBeforeDate,
            WeightPounds,
            WeightLbs3Decimals,
            ItemNumber,
            LocalItemNumber,
            WeightOunces
        }

        /// <summary>
        /// Fixed is the default (0) for a new setup.
        /// </summary>
        public enum SectionTypes
        {
            Fixed,
            Variable
        }
    }
}
