/*
 * Splits a GS1-style barcode string into fields, using setup records from an IBarcodeRepository.
 * ParseGs1Barcode repeatedly trims separator characters and picks the first setup whose identifier
 * starts the remaining text. It then cuts out either a fixed-length value or a value ending at the
 * next separator and hands it to SetValue, which writes it to the matching property of a
 * Gs1BarcodeResult. Parsing stops at the end of the string or at the first section that no setup
 * matches, and returns the fields filled so far.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Inventory.Barcode;

namespace MelriVik.Omni.Domain.Services.Inventory.Barcode
{
    public class BarcodeService
    {
        /// <summary>
        /// The setups are read from the repository again on every call.
        /// </summary>
        public Gs1BarcodeResult ParseGs1Barcode(IBarcodeRepository barcodeRepository, string barcode)
        {

            List<Gs1BarcodeSetup> setups = barcodeRepository.GetGs1BarcodeSetups();
            var result = new Gs1BarcodeResult();

            while (!String.IsNullOrEmpty(barcode))
            {
                // The first setup whose identifier matches wins, so the setup order matters when
                // one identifier is a prefix of another. The match and the substrings below both
                // use the trimmed barcode.
                barcode = barcode.TrimStart(new char[] { '\u00CA', '\u001D', ' ' });
                var barcodeSetup = setups.FirstOrDefault(x => barcode.StartsWith(x.Identifier));
                // Unmatched text ends parsing, keeping the fields already parsed and dropping the
                // rest of the string.
                if (barcodeSetup == null)
                {
                    break;
                }

                if (barcodeSetup.SectionType == Gs1BarcodeSetup.SectionTypes.Fixed)
                {
                    // A truncated fixed section discards everything, including earlier fields, by
                    // returning a new empty result.
                    if (barcode.Length < barcodeSetup.IdentifierSize + barcodeSetup.SectionSize)
                    {
                        return new Gs1BarcodeResult();
                    }
                    var paramValue = GetFixedValue(barcodeSetup, barcode);
                    SetValue(result, paramValue, barcodeSetup);
                    // For example, identifier size 2 and section size 14 consume 16 characters
                    // before the next section.
                    barcode = barcode.Substring(barcodeSetup.IdentifierSize + barcodeSetup.SectionSize).TrimStart(new char[] { '\u00CA', '\u001D', ' ' });
                } else if (barcodeSetup.SectionType == Gs1BarcodeSetup.SectionTypes.Variable)
                {
                    // A variable value runs from the end of the identifier up to the first
                    // separator, or to the end of the string if no separator is left.
                    var paramValue = (barcode.Substring(barcodeSetup.IdentifierSize).Split(new char[] { '\u00CA', '\u001D', ' ' }))[0];
                    SetValue(result, paramValue, barcodeSetup);
                    // Skipping the identifier plus the value length lands on the separator, which
                    // TrimStart then removes.
                    barcode = barcode.Substring(barcodeSetup.IdentifierSize + paramValue.Length).TrimStart(new char[] { '\u00CA', '\u001D', ' ' });
                } else
                {
                    // Any other section type stops parsing and keeps the earlier fields.
                    break;
                }
            }

            return result;
        }

        private string GetFixedValue(Gs1BarcodeSetup barcodeSetup, string barcode)
        {
            return barcode.Substring(barcodeSetup.IdentifierSize, barcodeSetup.SectionSize);
        }

        private void SetValue(Gs1BarcodeResult result, string value, Gs1BarcodeSetup barcodeSetup)
        {
            switch (barcodeSetup.SectionMapping)
            {
                case Gs1BarcodeSetup.SectionMappings.ItemNumber:
                    result.GlobalTradeItemNumber = value;

                    // Strips 6, 2 or 1 leading zeros: "00012345678905" starts with "00" but not
                    // "000000", so Barcode becomes "012345678905" while GlobalTradeItemNumber
                    // keeps all 14 digits.
                    if (value.StartsWith("000000"))
                    {
                        result.Barcode = value.Substring(6);
                    }
                    else if (value.StartsWith("00"))
                    {
                        result.Barcode = value.Substring(2);
                    }
                    else if (value.StartsWith("0"))
                    {
                        result.Barcode = value.Substring(1);
                    }
                    else
                    {
                        result.Barcode = value;
                    }

                    break;
                case Gs1BarcodeSetup.SectionMappings.LocalItemNumber:
                    result.GlobalTradeItemNumber = value;
                    result.Barcode = value;
                    break;
                case Gs1BarcodeSetup.SectionMappings.LotNumber:
                    result.LotNumber = value;
                    break;
                case Gs1BarcodeSetup.SectionMappings.ExpirationDate:
                     {
                        DateTime dtValue;
                        // The value must be exactly yyMMdd; a date that fails to parse leaves
                        // ExpirationDate unchanged instead of raising an error.
                        if (DateTime.TryParseExact(value, "yyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dtValue))
                        {
                            result.ExpirationDate = dtValue;
                        }
                        break;
                     }                   
                case Gs1BarcodeSetup.SectionMappings.SerialNumber:
                    result.SerialNumber = value;
                    break;
                case Gs1BarcodeSetup.SectionMappings.WeightKilograms:
                    // Decimal.Parse uses the current culture and throws on non-numeric text, and
                    // that exception passes out of ParseGs1Barcode.
                    result.WeightKg = Decimal.Parse(value);
                    break;
                case Gs1BarcodeSetup.SectionMappings.WeightGrams:
                    // Grams are stored as kilograms, so "1500" gives 1.5.
                    result.WeightKg = Decimal.Parse(value)/1000;
                    break;
                case Gs1BarcodeSetup.SectionMappings.WeightPounds:
                    result.WeightLbs = Decimal.Parse(value);
                    break;
                case Gs1BarcodeSetup.SectionMappings.WeightOunces:
                    // Ounces are stored as pounds, so "24" gives 1.5.
                    result.WeightLbs = Decimal.Parse(value)/16;
                    break;
            }
        }
    }
}
