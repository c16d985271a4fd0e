// Stand-in for the store's back-office web service that the repositories of MelriVik.Omni.Infrastructure.Data.Omniservice(.Inventory) POST to:
// one route for each api name they send, answered from the data file named on the command line;
// documents, worksheets, images, ASN scans and order picks the app sends are kept in memory, security checks printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Replication;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Lookups;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Replication;
using MelriVik.Omni.Domain.DataModel.ScanPayGo.Checkout;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Base;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace OmniServer
{
    /// <summary>
    /// Main loads the data file into the shared Data object, serves each menu web page that is
    /// given as a path, and sends every POST to the route named by the last segment of the request
    /// path. Each request is first checked for the service key, then its JSON body is parsed and
    /// its route runs under a lock on the Data object, so routes that change documents, ASN lines
    /// or order picks never run at once. A Refusal thrown by a route, or any other exception,
    /// becomes an HTTP error status with a JSON body holding StatusCode and Message; other answers
    /// are serialized with the repositories' own JSON options. Repl pages through a table by row
    /// number for the replication routes. The lookup and document routes work out stock,
    /// outstanding and counted quantities from the loaded tables plus what the app has sent.
    /// </summary>
    public static class Program
    {
        static Data data;
        static readonly JsonSerializerOptions json = BaseRepository.JsonOptions;

        public static void Main(string[] args)
        {
            string file = args.FirstOrDefault(a => a.EndsWith(".json") && File.Exists(a)) ?? throw new ArgumentException("usage: OmniServer [--urls URL] DATAFILE.json");
            data = JsonSerializer.Deserialize<Data>(File.ReadAllText(file), json);
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            string urls = builder.Configuration["urls"] ?? "http://127.0.0.1:5080";
            builder.WebHost.UseUrls(urls);
            WebApplication app = builder.Build();
            // A menu's web page given as a path is served by this server (GET) and handed out at this server's address.
            string self = urls.Split(';')[0].TrimEnd('/');
            foreach (ReplInvMenuLine line in data.Menus.SelectMany(m => m.Lines).Where(l => l.WebViewUrl?.StartsWith("/") == true))
            {
                app.MapGet(line.WebViewUrl, () => Results.Content("<html><head><title>" + WebUtility.HtmlEncode(line.Text) + "</title></head><body></body></html>", "text/html"));
                line.WebViewUrl = self + line.WebViewUrl;
            }
            Dictionary<string, Func<JsonElement, object>> routes = Routes();
            // The service URL may carry a path prefix: the last path segment names the api.
            app.MapPost("/{**path}", async (HttpContext context) =>
            {
                string api = context.Request.Path.Value.TrimEnd('/').Split('/').Last();
                object answer;
                try
                {
                    if (!string.IsNullOrEmpty(data.ServiceKey) && context.Request.Headers["LsKey"] != data.ServiceKey)
                    {
                        throw new Refusal(401, StatusCode.UserNameOrPasswordIsWrong, "Wrong service key");
                    }
                    if (!routes.TryGetValue(api, out Func<JsonElement, object> route))
                    {
                        throw new Refusal(404, StatusCode.Error, "The service has no api " + api);
                    }
                    JsonElement request = await JsonSerializer.DeserializeAsync<JsonElement>(context.Request.Body);
                    lock (data)
                    {
                        answer = route(request);
                    }
                }
                catch (Exception ex)
                {
                    Refusal refusal = ex as Refusal ?? new Refusal(500, StatusCode.Error, ex.Message);
                    context.Response.StatusCode = refusal.Http;
                    answer = new { StatusCode = (int)refusal.Code, refusal.Message };
                }
                context.Response.ContentType = "application/json";
                await context.Response.WriteAsync(JsonSerializer.Serialize(answer, answer?.GetType() ?? typeof(object), json));
            });
            app.Run();
        }

        static Dictionary<string, Func<JsonElement, object>> Routes()
        {
            return new Dictionary<string, Func<JsonElement, object>>(StringComparer.OrdinalIgnoreCase)
            {
                ["Ping"] = q => "OmniServer " + Environment.MachineName,
                ["Registration"] = q => throw new Refusal(403, StatusCode.Error, "The licence service grants no licence to terminal " + S(q, "TerminalID")),
                ["WebRequest"] = q => throw new Refusal(400, StatusCode.Error, "Raw back-office XML requests are not served"),
                ["POSTerminalGetById"] = q => data.Terminals.FirstOrDefault(t => t.Id == S(q, "terminalId")),
                ["ReplInvStores"] = q => new ReplStoreResponse { Stores = data.Stores },
                ["ReplInvItems"] = q => Repl<ReplItemResponse, ReplItem>(q, data.Items, (r, rows) => r.Items = rows),
                ["ReplicateBarcodes"] = q => Repl<ReplBarcodeResponse, ReplBarcode>(q, data.Barcodes, (r, rows) => r.Barcodes = rows),
                ["ReplInvBarcodeMasks"] = q => Repl<ReplBarcodeMaskResponse, ReplBarcodeMask>(q, data.BarcodeMasks, (r, rows) => r.BarcodeMasks = rows),
                ["ReplInvBarcodeMaskSegments"] = q => Repl<ReplBarcodeMaskSegmentResponse, ReplBarcodeMaskSegment>(q, data.BarcodeMaskSegments, (r, rows) => r.BarcodeMaskSegments = rows),
                ["ReplicateBarcodeGS1Setup"] = q => Repl<ReplGS1BarcodeResponse, ReplGS1BarcodeSetup>(q, data.Gs1Setups, (r, rows) => r.Setups = rows),
                ["ReplicateExtendedVariantValues"] = q => Repl<ReplExtendedVariantValuesResponse, ReplExtendedVariantValue>(q, data.VariantValues, (r, rows) => r.ExtendedVariantValue = rows),
                ["ReplInvItemUOM"] = q => Repl<ReplItemUnitOfMeasureResponse, ReplItemUnitOfMeasure>(q, data.Units, (r, rows) => r.ItemUnitOfMeasures = rows),
                ["ReplicateItemVariantRegistration"] = q => Repl<ReplItemVariantRegistrationResponse, ReplItemVariantRegistration>(q, data.Variants, (r, rows) => r.ItemVariantRegistrations = rows),
                ["ReplicateItemTrackingCode"] = q => Repl<ReplItemTrackingCodeResponse, ReplItemTrackingCode>(q, data.TrackingCodes, (r, rows) => r.Codes = rows),
                ["ReplicateStaff"] = q => Repl<ReplStaffResponse, ReplStaff>(q, data.Staff, (r, rows) => r.Staff = rows),
                ["ReplInvVendors"] = q => Repl<ReplVendorResponse, ReplVendor>(q, data.Vendors, (r, rows) => r.Vendors = rows),
                ["ReplInvLocations"] = q => Repl<ReplInvLocationResponse, ReplInvLocation>(q, data.Locations, (r, rows) => r.Locations = rows),
                ["ReplInvMasks"] = q => Repl<ReplInvMaskResponse, ReplInvMask>(q, data.Masks, (r, rows) => r.Masks = rows),
                ["ReplInvMenus"] = q => new ReplInvMenuResponse { Menus = data.Menus, LastKey = data.Menus.Count.ToString(), RecordsRemaining = 0 },
                ["ReplicatePrice"] = q => Repl<ReplPriceResponse, ReplPrice>(q, data.Prices, (r, rows) => r.Prices = rows),
                ["ReplicateCustomer"] = q => Repl<ReplCustomerResponse, ReplCustomer>(q, data.Customers, (r, rows) => r.Customers = rows),
                ["ReplInvOrderQty"] = q => Repl<ReplInvOrderQtyResponse, ReplInvOrderQty>(q, data.OrderQuantities, (r, rows) => r.Items = rows),

                ["ItemLookup"] = ItemLookup,
                ["CustomerLookup"] = q =>
                {
                    ReplCustomer customer = Find(data.Customers, S(q, "customerId"), c => c.AccountNumber, c => c.Name) ?? throw new Refusal(404, StatusCode.Error, "No customer " + S(q, "customerId"));
                    CustomerLookup card = new CustomerLookup(customer.AccountNumber) { Name = customer.Name, Lines = Fields(customer) };
                    card.Lines.Add(new LookupLine("Documents", Documents(q, DocumentValueType.Customer, customer.AccountNumber).Count().ToString()));
                    card.Lines.Add(new LookupLine("Customer orders", data.CustomerOrders.Count(o => o.CustomerNo == customer.AccountNumber).ToString()));
                    return card;
                },
                ["VendorLookup"] = q =>
                {
                    ReplVendor vendor = Find(data.Vendors, S(q, "vendorId"), v => v.Id, v => v.Name) ?? throw new Refusal(404, StatusCode.Error, "No vendor " + S(q, "vendorId"));
                    VendorLookup card = new VendorLookup(vendor.Id) { Name = vendor.Name, Lines = Fields(vendor) };
                    card.Lines.Add(new LookupLine("Documents", Documents(q, DocumentValueType.Vendor, vendor.Id).Count().ToString()));
                    card.Lines.Add(new LookupLine("ASN documents", data.AsnDocuments.Count(a => a.VendorNo == vendor.Id && Open(a)).ToString()));
                    return card;
                },
                ["ItemSalesInfo"] = q =>
                {
                    string item = S(q, "itemNo"), location = S(q, "locationCode");
                    return new List<ItemInfo>
                    {
                        Info("Inventory", Stock(item, "", location)),
                        Info("On order", Outstanding(item, "", location, DocumentProcessType.Receive)),
                        Info("Reserved", Outstanding(item, "", location, DocumentProcessType.PickUp)),
                        Info("Last counted", Counted(item)),
                    };
                },
                ["ImageGetByRetailItemId"] = q => data.Images.Where(i => i.ItemId == S(q, "itemId")).Reverse().Take(Math.Max(1, I(q, "imageCount")))
                    .Select(i => new ImageView { Id = i.TransactionNo + "-" + i.LineNo, Image = i.Image }).ToList(),

                ["DocumentGet"] = q => Answer(FindDocument(S(q, "primaryDocumentNo")), q),
                ["DocumentExtGet"] = q => Answer(FindDocument(S(q, "documentId")), q),
                ["DocumentGetList"] = q => Documents(q, (DocumentValueType)I(q, "valueType"), S(q, "value")).Where(d => S(q, "itemNo") == "" || d.DocumentLines.Any(l => l.Item?.Id == S(q, "itemNo"))).ToList(),
                ["ItemDocumentGetList"] = q => Documents(q, (DocumentValueType)I(q, "valueType"), S(q, "value")).Where(d => d.DocumentLines.Any(l =>
                    (l.Item?.Id == S(q, "itemNo1") && (S(q, "variant1") == "" || l.Item.Variant?.Id == S(q, "variant1"))) ||
                    (l.Item?.Id == S(q, "itemNo2") && (S(q, "variant2") == "" || l.Item.Variant?.Id == S(q, "variant2"))))).ToList(),
                ["ActiveDocumentValuesGetList"] = q => Documents(q, (DocumentValueType)I(q, "valueType"), S(q, "value")).Where(d => d.QtyLeft > 0)
                    .GroupBy(d => d.DocumentMember).Select(g => new ActiveDocumentValue(g.Key) { Name = g.First().DocumentMemberName, ExpectedDate = g.Min(d => d.ExpectedDate)?.ToString("yyyy-MM-dd") ?? "" }).ToList(),
                ["DocumentSend"] = DocumentSend,
                ["SendDocumentImage"] = q =>
                {
                    SentImage image = O<SentImage>(q);
                    image.LineNo = I(q, "transactionLineNo");
                    image.Description = S(q, "imageDescription");
                    JournalLine line = data.Worksheets.Where(m => m.Id == image.MaskNo && m.TransactionId == image.TransactionNo).SelectMany(m => m.Journal.JournalLines).LastOrDefault(l => l.Id == image.LineNo.ToString());
                    DocumentLine docLine = data.Documents.FirstOrDefault(d => d.Id == image.DocNo)?.DocumentLines.FirstOrDefault(l => l.Id == image.LineNo.ToString());
                    image.ItemId = line?.Item?.Id ?? docLine?.Item?.Id;
                    data.Images.Add(image);
                    return true;
                },
                ["ASNDocumentGet"] = q => data.AsnDocuments.Where(a => Open(a) && (S(q, "vendorNo") == "" || a.VendorNo == S(q, "vendorNo"))).ToList(),
                ["ASNDocumentLineGet"] = q => data.AsnDocuments.Where(a => a.Id == S(q, "documentNo")).SelectMany(a => a.Lines).ToList(),
                ["ASNScanSend"] = q =>
                {
                    List<AsnScannedLine> scans = O<List<AsnScannedLine>>(q, "documentLines");
                    foreach (AsnScannedLine scan in scans)
                    {
                        AsnDocumentLine line = data.AsnDocuments.Where(a => a.Id == scan.DocumentNo).SelectMany(a => a.Lines).FirstOrDefault(l => l.ASNDocumentLineNo == scan.LineNo);
                        if (line != null)
                        {
                            line.RemainingQty = Math.Max(0, line.RemainingQty - scan.Quantity);
                        }
                    }
                    data.AsnScans.AddRange(scans);
                    return true;
                },

                ["SendInventoryTransaction"] = q =>
                {
                    data.Worksheets.Add(O<Mask>(q, "mask"));
                    return true;
                },
                ["WorksheetItemsGet"] = q => Template(S(q, "maskId")).Select(InventoryItem).ToList(),
                ["StoreInventoryLinesGet"] = q =>
                {
                    string maskId = I(q, "workSheetNo").ToString(), area = S(q, "areaCode");
                    List<StoreInvLine> lines = data.Worksheets.Where(m => m.Id == maskId).SelectMany(m => m.Journal.JournalLines)
                        .Where(l => !l.Voided && area != "" && l.AreaId == area)
                        .Select(l => new StoreInvLine { ItemNo = l.Item.Id, VariantNo = l.Item.Variant?.Id ?? "", Quantity = l.Qty }).ToList();
                    if (B(q, "addCycleCountItems"))
                    {
                        string store = data.Masks.FirstOrDefault(m => m.SeqNumber == maskId)?.StoreId ?? "";
                        lines.AddRange(Template(maskId).Where(i => !lines.Any(l => l.ItemNo == i.Id))
                            .Select(i => new StoreInvLine { ItemNo = i.Id, VariantNo = "", Quantity = Stock(i.Id, "", store) }));
                    }
                    return lines;
                },

                ["CustomerOrderPickHeadersGet"] = q =>
                {
                    COPickingHeadRequest request = O<COPickingHeadRequest>(q, "request");
                    return data.CustomerOrders.Where(o => o.StoreNo == request.StoreNo && o.Lines.Any(l => !l.Picked)
                        && (string.IsNullOrEmpty(request.PickingArea) || o.PickingArea == request.PickingArea)
                        && (string.IsNullOrEmpty(request.CustomerNo) || o.CustomerNo == request.CustomerNo)).Select(o =>
                    {
                        o.NoOfLines = o.Lines.Count;
                        o.NoOfItems = (int)o.Lines.Where(l => !l.Picked).Sum(l => l.Quantity);
                        o.OrderValue = o.Lines.Sum(l => l.Amount);
                        return o;
                    }).ToList();
                },
                ["CustomerOrderPickLinesGet"] = q => O<List<COPickingLineRequest>>(q, "request").SelectMany(r => data.CustomerOrders.Where(o => o.Id == r.OrderNo).SelectMany(o => o.Lines)
                    .Where(l => (string.IsNullOrEmpty(r.PickingArea) || l.PickingArea == r.PickingArea) && (string.IsNullOrEmpty(l.TerminalNo) || l.TerminalNo == r.TerminalNo))).ToList(),
                ["CustomerOrderPickLinesUpdate"] = q =>
                {
                    bool all = true;
                    foreach (COPickingLineUpdateRequest update in O<List<COPickingLineUpdateRequest>>(q, "request"))
                    {
                        CustomerOrderPickLine line = data.CustomerOrders.Where(o => o.Id == update.DocumentID).SelectMany(o => o.Lines).FirstOrDefault(l => l.LineNo == update.LineNo);
                        if (line == null)
                        {
                            all = false;
                            continue;
                        }
                        line.TerminalNo = update.TerminalNo;
                        line.Quantity = update.Quantity;
                        line.QuantityBase = update.QuantityBase;
                        line.Picked = update.Picked;
                        line.OutOfStock = update.NotInStock;
                        line.Comment = update.LineComment;
                        line.BoxNo = update.BoxNo;
                    }
                    return all;
                },
                ["CustomerOrderUnlockLines"] = q =>
                {
                    foreach (CustomerOrderPickLine line in data.CustomerOrders.SelectMany(o => o.Lines).Where(l => l.TerminalNo == S(q, "terminalNo")))
                    {
                        line.TerminalNo = "";
                    }
                    return true;
                },
                ["CustomerOrderSetPickupLabel"] = q =>
                {
                    COPickingLabel label = O<COPickingLabel>(q, "request");
                    data.Labels.RemoveAll(l => l.DocumentId == label.DocumentId && l.BoxNumber == label.BoxNumber);
                    data.Labels.Add(label);
                    return data.Labels.Where(l => l.DocumentId == label.DocumentId).ToList();
                },

                // OrderCheck has no members that the app reads; the answer says only that the order exists.
                ["ScanPayGoOrderCheck"] = q => data.ScanPayGoOrders.Any(o => o.Id == S(q, "documentNo")) ? new OrderCheck() : throw new Refusal(404, StatusCode.Error, "No scan-pay-go order " + S(q, "documentNo")),
                ["SecurityCheckLogResponse"] = q =>
                {
                    ScanPayGoOrder order = data.ScanPayGoOrders.FirstOrDefault(o => o.Id == S(q, "orderNo"));
                    if (order != null)
                        Console.WriteLine("Security check of " + order.Id + ": " + (B(q, "validationSuccessful") ? "passed" : "failed " + S(q, "validationError")));
                    return order != null;
                },
            };
        }

        // Keys are row numbers in the data file's table. A full replication leaves deleted rows out;
        // a delta one sends them too, so the device drops its copies.
        static R Repl<R, T>(JsonElement q, List<T> table, Action<R, List<T>> fill) where R : new()
        {
            string store = S(q, "storeId");
            bool full = B(q, "fullReplication");
            int.TryParse(S(q, "lastKey"), out int last);
            int size = I(q, "batchSize");
            List<int> rows = Enumerable.Range(0, table.Count).Where(i => i >= last
                && (store == "" || Text(table[i], "StoreId") == "" || Text(table[i], "StoreId") == store)
                && !(full && Text(table[i], "IsDeleted") == "True")).ToList();
            List<int> batch = size > 0 ? rows.Take(size).ToList() : rows;
            R response = new R();
            fill(response, batch.Select(i => table[i]).ToList());
            Set(response, "LastKey", batch.Count > 0 ? (batch.Last() + 1).ToString() : S(q, "lastKey"));
            Set(response, "MaxKey", table.Count.ToString());
            Set(response, "RecordsRemaining", rows.Count - batch.Count);
            return response;
        }

        static object ItemLookup(JsonElement q)
        {
            string id = S(q, "itemId"), barcode = S(q, "barcode"), variant = S(q, "variantId");
            string location = S(q, "locationCode") != "" ? S(q, "locationCode") : S(q, "storeId");
            ReplBarcode code = data.Barcodes.FirstOrDefault(b => barcode != "" && b.Id == barcode);
            if (code != null)
            {
                id = code.ItemId;
                variant = code.VariantId ?? "";
            }
            ReplItem item = Find(data.Items, id != "" ? id : barcode, i => i.Id, i => i.Description) ?? throw new Refusal(404, StatusCode.ItemIdIsNotValidValue, "No item " + (id + " " + barcode).Trim());
            ReplItemVariantRegistration registration = data.Variants.FirstOrDefault(v => v.ItemId == item.Id && v.VariantId == variant);
            ItemLookup card = new ItemLookup(item.Id) { Description = item.Description, VariantCode = variant };
            card.Lines.Add(new LookupLine("Item", item.Id + " " + item.Description));
            if (registration != null)
            {
                card.VariantDescription1 = registration.VariantDimension1;
                card.VariantDescription2 = registration.VariantDimension2;
                card.Lines.Add(new LookupLine("Variant", variant + " " + registration.VariantDimension1 + " " + registration.VariantDimension2));
            }
            foreach (ReplBarcode b in data.Barcodes.Where(b => b.ItemId == item.Id && (variant == "" || b.VariantId == variant)))
            {
                card.Lines.Add(new LookupLine("Barcode", b.Id + " " + b.UnitOfMeasure));
            }
            foreach (ReplItemUnitOfMeasure unit in data.Units.Where(u => u.ItemId == item.Id))
            {
                card.Lines.Add(new LookupLine("Unit", unit.Code + " = " + unit.QtyPerUnitOfMeasure + " " + item.BaseUnitOfMeasure));
            }
            foreach (ReplPrice price in data.Prices.Where(p => p.ItemId == item.Id && (string.IsNullOrEmpty(p.VariantId) || p.VariantId == variant) && (string.IsNullOrEmpty(p.StoreId) || p.StoreId == S(q, "storeId"))))
            {
                card.Lines.Add(new LookupLine("Price", price.UnitPriceInclVat + " " + price.CurrencyCode + " / " + price.UnitOfMeasure));
            }
            ReplVendor vendor = data.Vendors.FirstOrDefault(v => v.Id == item.VendorId);
            card.Lines.Add(new LookupLine("Vendor", (item.VendorId + " " + vendor?.Name + " " + item.VendorItemId).Trim()));
            card.Lines.Add(new LookupLine("Inventory", Stock(item.Id, variant, location).ToString()));
            card.Lines.Add(new LookupLine("On order", Outstanding(item.Id, variant, location, DocumentProcessType.Receive).ToString()));
            card.Lines.Add(new LookupLine("Last counted", Counted(item.Id)));
            card.Lines.Add(new LookupLine("Images", data.Images.Count(i => i.ItemId == item.Id).ToString()));
            card.Lines.RemoveAll(l => l.Description == "" || l.Description == "0" && l.Title == "Images");
            return card;
        }

        static object DocumentSend(JsonElement q)
        {
            Document sent = O<Document>(q, "document");
            string location = S(q, "locationId") != "" ? S(q, "locationId") : S(q, "storeId");
            data.SentDocuments.Add(new SentDocument { Document = O<Document>(q, "document"), Location = location });
            List<DocumentLine> lines = sent.DocumentLines;
            Document held = data.Documents.FirstOrDefault(d => d.Id == sent.Id);
            if (held == null)
            {
                held = sent;
                held.DocumentLines = new List<DocumentLine>();
                held.InventoryLocation = held.InventoryLocation ?? new InventoryLocation(new Store(S(q, "storeId")), new Store(location), InventoryLocationType.Location);
                data.Documents.Add(held);
            }
            foreach (DocumentLine line in lines.Where(l => !l.Voided))
            {
                DocumentLine heldLine = held.DocumentLines.FirstOrDefault(l => l.Id == line.Id);
                if (heldLine == null)
                {
                    line.Qty = line.EnteredQty;
                    line.OutstandingQty = 0;
                    line.EnteredQty = 0;
                    held.DocumentLines.Add(line);
                }
                else
                {
                    heldLine.OutstandingQty = Math.Max(0, heldLine.OutstandingQty - line.EnteredQty);
                }
            }
            held.QtyLeft = held.DocumentLines.Sum(l => l.OutstandingQty);
            held.NumberOfLines = held.DocumentLines.Count;
            return true;
        }

        // The documents of the request's store, process, location and document type, of the given
        // kind (vendor, customer or location documents) and member; Order asks for the orders
        // themselves (no counting document made from them yet: Id equals DocumentNumber).
        static IEnumerable<Document> Documents(JsonElement q, DocumentValueType kind, string member)
        {
            string store = S(q, "storeId"), location = S(q, "locationNo");
            bool process = q.TryGetProperty("processType", out JsonElement p);
            return data.Documents.Where(d => (store == "" || d.InventoryLocation?.Store?.Id == store)
                && (!process || (int)d.ProcessType == p.GetInt32())
                && (location == "" || d.InventoryLocation?.Location?.Id == location)
                && (kind == DocumentValueType.Empty || d.DocumentType == kind.ToString())
                && (string.IsNullOrEmpty(member) || d.DocumentMember == member)
                && (!q.TryGetProperty("documentType", out JsonElement t) || (DocumentType)t.GetInt32() != DocumentType.Order || d.Id == d.DocumentNumber));
        }

        // A copy of a held document for the terminal that asked, its lines naming their items' vendors; a blind count gets it without its expected quantities on show.
        static Document Answer(Document held, JsonElement q)
        {
            Document document = O<Document>(JsonSerializer.SerializeToElement(held, json));
            document.Terminal = new Terminal(S(q, "terminalId"));
            foreach (DocumentLine line in document.DocumentLines.Where(l => l.Vendor == null))
            {
                line.Vendor = new Vendor(data.Items.FirstOrDefault(i => i.Id == line.Item?.Id)?.VendorId ?? "");
            }
            if (I(q, "docInputType") == (int)DocumentInputType.Blind)
            {
                document.DocumentLineFields &= ~DocumentLineField.ItemTotalQty;
            }
            return document;
        }

        static Document FindDocument(string number)
        {
            return data.Documents.FirstOrDefault(d => d.Id == number) ?? data.Documents.FirstOrDefault(d => d.DocumentNumber == number)
                ?? throw new Refusal(404, StatusCode.Error, "No document " + number);
        }

        static bool Open(AsnDocument document)
        {
            return document.Lines.Count == 0 || document.Lines.Any(l => l.RemainingQty > 0);
        }

        // Stock of the data file, plus what sent documents received, less what they picked and
        // what customer-order picks took.
        static decimal Stock(string item, string variant, string location)
        {
            decimal qty = data.Stock.Where(s => s.ItemId == item && (variant == "" || s.VariantId == variant) && s.Location == location).Sum(s => s.Qty);
            foreach (SentDocument sent in data.SentDocuments.Where(s => s.Location == location))
            {
                decimal sign = sent.Document.ProcessType == DocumentProcessType.Receive ? 1 : -1;
                qty += sign * sent.Document.DocumentLines.Where(l => !l.Voided && l.Item?.Id == item && (variant == "" || l.Item.Variant?.Id == variant)).Sum(l => l.EnteredQty);
            }
            qty -= data.CustomerOrders.Where(o => o.StoreNo == location).SelectMany(o => o.Lines).Where(l => l.Picked && l.ItemNo == item && (variant == "" || l.VariantCode == variant)).Sum(l => l.Quantity);
            return qty;
        }

        static decimal Outstanding(string item, string variant, string location, DocumentProcessType process)
        {
            return data.Documents.Where(d => d.ProcessType == process && (d.InventoryLocation?.Location?.Id ?? d.InventoryLocation?.Store?.Id) == location)
                .SelectMany(d => d.DocumentLines).Where(l => l.Item?.Id == item && (variant == "" || l.Item.Variant?.Id == variant)).Sum(l => l.OutstandingQty);
        }

        static string Counted(string item)
        {
            Mask mask = data.Worksheets.LastOrDefault(m => m.Journal.JournalLines.Any(l => !l.Voided && l.Item?.Id == item));
            return mask == null ? "" : mask.Journal.JournalLines.Where(l => !l.Voided && l.Item?.Id == item).Sum(l => l.Qty) + " (" + mask.Description + ")";
        }

        // The items a worksheet lists: those of its vendor and product group, when it names them.
        static IEnumerable<ReplItem> Template(string maskId)
        {
            ReplInvMask mask = data.Masks.FirstOrDefault(m => m.SeqNumber == maskId);
            if (mask == null)
            {
                return Enumerable.Empty<ReplItem>();
            }
            return data.Items.Where(i => !i.IsDeleted && (string.IsNullOrEmpty(mask.VendorNo) || i.VendorId == mask.VendorNo)
                && (string.IsNullOrEmpty(mask.ProductGroupFilter) || i.ProductGroupId == mask.ProductGroupFilter));
        }

        static InventoryItem InventoryItem(ReplItem item)
        {
            List<UnitOfMeasure> units = data.Units.Where(u => u.ItemId == item.Id)
                .Select(u => new UnitOfMeasure(u.Code, item.Id) { Description = u.Description, QtyPerUom = u.QtyPerUnitOfMeasure }).ToList();
            Func<string, UnitOfMeasure> unit = code => units.FirstOrDefault(u => u.Id == code) ?? new UnitOfMeasure(code, item.Id) ;
            return new InventoryItem(item.Id)
            {
                Description = item.Description,
                ProductGroupCode = item.ProductGroupId,
                VendorId = item.VendorId,
                VendorItemId = item.VendorItemId,
                BaseUOM = unit(item.BaseUnitOfMeasure),
                PurchaseUOM = unit(item.PurchUnitOfMeasure),
                SalesUOM = unit(item.SalseUnitOfMeasure),
                ItemUOMs = units,
                HasVariants = data.Variants.Any(v => v.ItemId == item.Id),
                ScaleItem = item.ScaleItem == 1,
                Blocked = item.Blocked == 1,
            };
        }

        static ItemInfo Info(string name, object value)
        {
            return new ItemInfo { Id = name, Name = name, Value = value.ToString() };
        }

        // A record found by its number, else the first whose name holds the text.
        static T Find<T>(List<T> table, string text, Func<T, string> id, Func<T, string> name)
        {
            return table.FirstOrDefault(r => id(r) == text) ?? table.FirstOrDefault(r => text != "" && (name(r) ?? "").Contains(text, StringComparison.OrdinalIgnoreCase));
        }

        // A card line for each filled-in field of a record.
        static List<LookupLine> Fields(object record)
        {
            return record.GetType().GetProperties().Select(p => new LookupLine(p.Name, p.GetValue(record)?.ToString()))
                .Where(l => !string.IsNullOrEmpty(l.Description) && !l.Description.StartsWith("System.")).ToList();
        }

        static string Text(object record, string property)
        {
            return record.GetType().GetProperty(property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.GetValue(record)?.ToString() ?? "";
        }

        static void Set(object record, string property, object value)
        {
            record.GetType().GetProperty(property)?.SetValue(record, value);
        }

        static string S(JsonElement q, string name)
        {
            return q.ValueKind == JsonValueKind.Object && q.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
        }

        static int I(JsonElement q, string name)
        {
            return q.ValueKind == JsonValueKind.Object && q.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 0;
        }

        static bool B(JsonElement q, string name)
        {
            return q.ValueKind == JsonValueKind.Object && q.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.True;
        }

        static T O<T>(JsonElement q, string name = null)
        {
            return (name == null ? q : q.GetProperty(name)).Deserialize<T>(json);
        }

        class Refusal : Exception
        {
            public int Http { get; }
            public StatusCode Code { get; }

            public Refusal(int http, StatusCode code, string message) : base(message)
            {
                Http = http;
                Code = code;
            }
        }
    }
}
