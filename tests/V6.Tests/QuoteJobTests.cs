using System;
using System.Collections;
using System.Data;
using System.Data.Linq;
using System.Linq;
using Xunit;

namespace V6.Tests
{
    /// <summary>Jobs 1 to 7: context, quote header, related quotes, line items, labour, pieces, cut plans.</summary>
    [Collection("stand-in")]
    public class QuoteJobTests
    {
        readonly StandIn db;

        /// <summary>
        /// xUnit passes in the single StandIn built for the collection, so all tests here use the
        /// same server and sample data.
        /// </summary>
        public QuoteJobTests(StandIn db)
        {
            this.db = db;
        }

        [Fact]
        public void ContextReadsEveryTableWritesNothingBackAndClosesOnDispose()
        {
            // The context is not wrapped in using because the test disposes it itself further down
            // and then checks the connection.
            var context = db.Open();
            // Reflection picks every public field typed as a closed Table<T> and requires each to
            // return at least one row. The field name is the failure message, so an empty table is
            // named.
            foreach (var field in typeof(V6DataContext).GetFields().Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Table<>)))
                Assert.True(((IEnumerable)field.GetValue(context)).Cast<object>().Any(), field.Name);
            // Changing quote 3's title and submitting it, then reading "Garage door" back through
            // a fresh context, shows the change was not written.
            StandIn.Quote(context, 3, 1).Title = "Changed";
            context.SubmitChanges();
            var connection = context.Connection;
            // The connection is opened by hand first, so the closed state asserted after Dispose
            // comes from disposing and not from it never having been opened.
            connection.Open();
            context.Dispose();
            Assert.Equal(ConnectionState.Closed, connection.State);
            using (var other = db.Open())
                Assert.Equal("Garage door", StandIn.Quote(other, 3, 1).Title);
        }

        [Fact]
        public void QuoteHeaderReadsCodeCustomerAddressesPricesAndDates()
        {
            using (var context = db.Open())
            {
                // Num, Suffix and Version together must match exactly one row, because Single
                // throws on none or several.
                var quote = context.V6Quotes.Single(q => q.Num == 42 && q.Suffix == "B" && q.Version == 2);
                // ToString gives the code, a colon and the title.
                Assert.Equal("Q-42-B: Shop front rev", quote.ToString());
                Assert.Equal("C12: Smith Joinery", quote.Customer.ToString());
                // Address lines are joined with Environment.NewLine, so the expected text follows
                // the platform's line ending.
                Assert.Equal("1 Main St" + Environment.NewLine + "Springfield", quote.CustomerAddress.Address);
                Assert.True(quote.CustomerAddress.IsActive);
                Assert.Equal("9 Dock Rd" + Environment.NewLine + "Harbour Park", quote.DeliveryAddress.Address);
                Assert.False(quote.DeliveryAddress.IsActive);
                // Prices and costs are nullable decimals, compared as one array in the order
                // material price, material cost, labour price, labour cost.
                Assert.Equal(new decimal?[] { 1250.5m, 900m, 240m, 180m }, new[] { quote.PriceMat, quote.CostMat, quote.PriceLab, quote.CostLab });
                Assert.Equal(new DateTime(2026, 3, 5, 14, 0, 0), quote.ModifyDate);
                Assert.Equal(new DateTime(2026, 4, 15), quote.DeliveryDate);
                Assert.Equal("PO-7", quote.CustomerPurchaseOrder);
                Assert.Equal("Revised", quote.Comment);
            }
        }

        [Fact]
        public void BlankCodePartsEqualCustomerNamesAndEmptyAddressesGiveShortLabels()
        {
            using (var context = db.Open())
            {
                // Quote 3 has a blank prefix and suffix, so its code is the bare number. Its
                // customer label is the code alone, with no ": name" part.
                var quote = StandIn.Quote(context, 3, 1);
                Assert.Equal("7", quote.Code);
                Assert.Equal("C13", quote.Customer.ToString());
                // The customer address row exists but holds no text, while the delivery address is
                // absent altogether.
                Assert.Null(quote.CustomerAddress.Address);
                Assert.Null(quote.DeliveryAddress);
            }
        }

        [Fact]
        public void RelatedQuotesShareTheNumberEachAtItsHighestVersion()
        {
            using (var context = db.Open())
            {
                // Starting from version 1 of quote 1, the group holds the quotes sharing number
                // 42, each only at its highest version, so B comes back as v2. Ordering by Id
                // keeps the comparison independent of query order.
                var related = context.GetGroupOfV6Quotes(StandIn.Quote(context, 1, 1));
                Assert.Equal(new[] { "Q-42-B v2", "Q-42-C v1" }, related.OrderBy(q => q.Id).Select(q => q.Code + " v" + q.Version));
                // A null quote gives null, not an empty group.
                Assert.Null(context.GetGroupOfV6Quotes(null));
            }
        }

        [Fact]
        public void LineItemsAreThoseOfTheVersionByPositionWithoutFramesInFrames()
        {
            using (var context = db.Open())
            {
                var quote = StandIn.Quote(context, 1, 2);
                // Items come back in position order and only for version 2; version 1 has its own
                // list, and item 103 belongs to version 1.
                Assert.Equal(new[] { "Door D1", "Window W1", "Trim" }, quote.V6QuoteItems.Select(i => i.ToString()));
                Assert.All(quote.V6QuoteItems, i => Assert.Same(quote, i.V6Quote));
                Assert.Equal(new[] { "Window W1", "Old window" }, StandIn.Quote(context, 1, 1).V6QuoteItems.Select(i => i.ToString()));
                Assert.Equal(1, context.V6QuoteItems.Single(i => i.Id == 103).V6Quote.Version);
                var window = StandIn.Window(context);
                Assert.Equal(new decimal?[] { 600m, 400m, 120m, 90m }, new[] { window.PriceMat, window.CostMat, window.PriceLab, window.CostLab });
            }
        }

        [Fact]
        public void LabourGivesMinutesPerItemWithWorkAreaAndType()
        {
            using (var context = db.Open())
            {
                var item = StandIn.Window(context);
                // Ordering labour by Id fixes the sequence the arrays below are matched against.
                var labour = item.V6LabourItems.OrderBy(l => l.Id).ToList();
                Assert.Equal(new[] { 30, 2 }, labour.Select(l => l.Duration));
                // The item's Duration matches the sum of its labour minutes, 30 + 2 = 32.
                Assert.Equal(32, item.Duration);
                Assert.True(item.IsProductionItem);
                // Inactive work areas and types are still returned, as the Assembly and
                // Installation rows show.
                Assert.Equal(new[] { "Cutting True", "Assembly False" }, labour.Select(l => l.V6WorkArea.Descr + " " + l.V6WorkArea.IsActive));
                Assert.Equal(new[] { "Fabrication True", "Installation False" }, labour.Select(l => l.V6WorkType.Descr + " " + l.V6WorkType.IsActive));
            }
        }

        [Fact]
        public void ProductionNeedsAFrameOrLabourAndLabourWithNoTimeCountsZero()
        {
            using (var context = db.Open())
            {
                // The items are loaded into a list once, so the Single lookups below run in memory
                // rather than as separate queries.
                var items = context.V6QuoteItems.ToList();
                var door = items.Single(i => i.Id == 102);
                // The door's labour carries no time, so its Duration is 0, yet it still counts as
                // production. Item 104 counts too, and item 105 does not.
                Assert.Equal(0, door.Duration);
                Assert.True(door.IsProductionItem);
                Assert.True(items.Single(i => i.Id == 104).IsProductionItem);
                Assert.False(items.Single(i => i.Id == 105).IsProductionItem);
            }
        }
    
        [Fact]
        public void PiecesGiveLengthInMillimetresWithExtrusionColourAndGroup()
        {
            using (var context = db.Open())
            {
                var item = StandIn.Window(context);
                var piece = item.V6BomPieces.Single(p => p.Id == 1);
                // Length is compared to three decimal places. 999.998 equals 39.37 × 25.4, the
                // cut-plan link's length for piece 1 scaled by the millimetres in an inch.
                Assert.Equal(999.998, piece.Length, 3);
                Assert.Equal(2, piece.Qty);
                Assert.Equal(3.5m, piece.Weight);
                Assert.Equal("E100-SIL", piece.PartCode);
                Assert.Same(item, piece.V6QuoteItem);
                Assert.Equal("E100: Outer frame", piece.V6Extrusion.ToString());
                Assert.Equal("Alu Extrusions Ltd", piece.V6Extrusion.V6Supplier.Descr);
                Assert.Equal("STD", piece.V6Extrusion.Library.Code);
                Assert.False(piece.V6Extrusion.DoNotOrder);
                // The extrusions of pieces 1 and 2 differ in DoNotOrder, so both values are
                // covered.
                Assert.True(item.V6BomPieces.Single(p => p.Id == 2).V6Extrusion.DoNotOrder);
                Assert.Equal("SIL: Silver", piece.V6FinColor.ToString());
                Assert.Equal("GF", piece.V6QuoteGroup.Code);
                Assert.True(item.IsOptimised);
                var door = context.V6QuoteItems.Single(i => i.Id == 102);
                // The door's Optimised flag reads "F" and its IsOptimised is false, while item 105
                // has no extrusion row at all.
                Assert.Equal("F", door.quoteItemExtrusion.Optimised);
                Assert.False(door.IsOptimised);
                Assert.Null(context.V6QuoteItems.Single(i => i.Id == 105).quoteItemExtrusion);
            }
        }

        [Fact]
        public void CutPlansComeThroughThePiecesAndBarsThroughTheirPlan()
        {
            using (var context = db.Open())
            {
                // The quote's cut plans are reached through its pieces, and sorting by Id makes
                // the plan order stable.
                var plans = StandIn.Quote(context, 1, 2).CutPlans.OrderBy(p => p.Id).ToList();
                Assert.Equal(new[] { 1, 2 }, plans.Select(p => p.Id));
                var plan = plans[0];
                Assert.Equal("E100: Outer frame", plan.V6Extrusion.ToString());
                Assert.Equal("SIL: Silver", plan.V6FinColor.ToString());
                Assert.Equal(new[] { 118.74, 240, 50.5 }, new[] { plan.TotalPieceLength, plan.TotalBarLength, plan.WastePercent });
                Assert.Equal(1, plan.CutplanType);
                Assert.Equal(new[] { 39.37, 39.37, 10 }, plan.CutPlanPieceLinks.OrderBy(l => l.Id).Select(l => l.PieceLength));
                // Piece 1 is linked twice, so one piece can fill more than one cut in a plan.
                Assert.Equal(new[] { 1, 1, 3 }, plan.CutPlanPieceLinks.OrderBy(l => l.Id).Select(l => l.V6BomPiece.Id));
                var bar = context.V6BomBars.Single(b => b.V6BomCutPlan.Id == 1);
                // 6096 is the plan's 240 total bar length × 25.4, and the 50.8 offcut is 2 × 25.4;
                // both are compared to six decimals.
                Assert.Equal(6096, bar.Length, 6);
                Assert.Equal(50.8, bar.Offcut, 6);
                Assert.Equal(12, bar.Weight.Value, 6);
                Assert.Equal("E100: Outer frame - 6096 mm, SIL: Silver", bar.ToString());
                // Plan 2's bar has no weight, so Weight is null rather than zero.
                Assert.Null(context.V6BomBars.Single(b => b.V6BomCutPlan.Id == 2).Weight);
            }
        }
    }
}
