using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace V6.Tests
{
    /// <summary>Jobs 8 to 14: components, fills, groups and prices, group quantities, colour, contacts, libraries.</summary>
    [Collection("stand-in")]
    public class BomJobTests
    {
        readonly StandIn db;

        public BomJobTests(StandIn db)
        {
            this.db = db;
        }

        [Fact]
        public void ComponentsGiveQuantityPartAndComponentDetails()
        {
            using (var context = db.Open())
            {
                // Ordering by Id makes the indexes stable, because a database query gives no row
                // order of its own.
                var components = StandIn.Window(context).V6BomComponents.OrderBy(c => c.Id).ToList();
                var handle = components[0];
                Assert.Equal(2, handle.Qty);
                Assert.Equal("H10-WHT", handle.PartCode);
                Assert.Equal(0.2m, handle.Weight);
                Assert.Equal(500, handle.PurchItemId);
                Assert.Equal(new[] { "H10", "EA", "Left", "Brushed" }, new[] { handle.V6Component.Code, handle.V6Component.Unit, handle.V6Component.Udf1, handle.V6Component.Udf2 });
                Assert.False(handle.V6Component.DoNotOrder);
                Assert.Equal("Hardware Ltd", handle.V6Component.V6Supplier.Descr);
                Assert.Equal("ALT", handle.V6Component.Library.Code);
                Assert.Equal("WHT: White", handle.V6FinColor.ToString());
                Assert.Equal("GF", handle.V6QuoteGroup.Code);
                // The second component covers the empty cases: no purchase item, marked
                // do-not-order, and no quote group.
                Assert.Null(components[1].PurchItemId);
                Assert.True(components[1].V6Component.DoNotOrder);
                Assert.Null(components[1].V6QuoteGroup);
            }
        }

        [Fact]
        public void FillsGiveSizesInMillimetresAndTheirSpecs()
        {
            using (var context = db.Open())
            {
                var fill = StandIn.Window(context).V6BomFills.Single();
                // The third argument compares the doubles to six decimal places.
                Assert.Equal(254.0, fill.Height, 6);
                Assert.Equal(927.1, fill.Width, 6);
                Assert.Equal(2, fill.Qty);
                Assert.Equal(new[] { "G4", "RECT", null, "4" }, new[] { fill.PartCode, fill.ShapeSpec, fill.CurveSpec, fill.MillSpec });
                Assert.Equal('R', fill.RectangularIndicator);
                Assert.Equal('1', fill.IGULayer);
                Assert.Equal(12.5m, fill.Weight);
                Assert.Equal("4mm clear glass", fill.V6Fill.Descr);
                Assert.Equal("Glass Co", fill.V6Fill.V6Supplier.Descr);
                Assert.False(fill.V6Fill.DoNotOrder);
                Assert.Equal("L1", fill.V6QuoteGroup.Code);
            }
        }

        [Fact]
        public void GroupsAreThoseOfTheVersionWithoutTheDefaultOneEachWithItsPrices()
        {
            using (var context = db.Open())
            {
                // Versions 2 and 1 of the same quote share GF but differ in their other group, so
                // groups are read per version.
                Assert.Equal(new[] { "GF", "L1" }, StandIn.Quote(context, 1, 2).V6QuoteGroups.OrderBy(g => g.Id).Select(g => g.Code));
                Assert.Equal(new[] { "GF", "OLD" }, StandIn.Quote(context, 1, 1).V6QuoteGroups.OrderBy(g => g.Id).Select(g => g.Code));
                // ToList runs the filter in the database, and Single then checks in memory that
                // exactly one price row exists for group 3.
                var prices = context.V6QuoteGroupPrices.Where(p => p.GroupId == 3).ToList().Single();
                // The array is decimal? so that the null labour prices compare as nulls.
                Assert.Equal(new decimal?[] { 300m, null, 345m, 10m, 335m, null }, new[] { prices.Cost, prices.CostLab, prices.GrossSellPrice, prices.Discount, prices.NettSellPrice, prices.NettSellPriceLab });
            }
        }

        [Fact]
        public void GroupQuantitiesOfEachBomItemCarryTheQuoteGroupsOfTheVersion()
        {
            using (var context = db.Open())
            {
                var quote = StandIn.Quote(context, 1, 2);
                var item = StandIn.Window(context);
                var bar = context.V6BomBars.Single(b => b.V6BomCutPlan.Id == 1);
                var items = new V6BomItem[] { item.V6BomPieces.Single(p => p.Id == 1), item.V6BomComponents.Single(c => c.Id == 1), item.V6BomFills.Single(), item.V6LabourItems.Single(l => l.Id == 1), bar };
                // Each item's group quantities become "qty:code", with "none" for a missing group.
                // They are sorted and joined, so the check does not depend on list order; for
                // example, the first piece gives "0.5:L1 1.5:GF".
                var found = items.Select(b => string.Join(" ", b.GetV6BomGroupQtyList(context, quote)
                    .Select(g => g.Qty + ":" + (g.V6QuoteGroup == null ? "none" : g.V6QuoteGroup.Code)).OrderBy(s => s)));
                // The expected strings follow the order of the items array: piece, component,
                // fill, labour item, bar.
                Assert.Equal(new[] { "0.5:L1 1.5:GF", "1:none 2.75:GF", "1:none 2:L1", "1:GF", "1:GF" }, found);
                // The same fill checked against version 1 names OLD for its quantity-1 entry, so
                // the group is resolved through the quote version that is passed in.
                Assert.Equal("OLD", item.V6BomFills.Single().GetV6BomGroupQtyList(context, StandIn.Quote(context, 1, 1)).Single(g => g.Qty == 1).V6QuoteGroup.Code);
            }
        }

        [Fact]
        public void QuoteColourComesFromLogicalOptionOneOfTypeOne()
        {
            using (var context = db.Open())
            {
                var colour = StandIn.Quote(context, 1, 2).FinColor;
                Assert.Equal("SIL: Silver", colour.ToString());
                Assert.Equal("Anodised", colour.V6FinishGroup.Descr);
                Assert.Equal("STD", colour.Library.Code);
                Assert.True(colour.IsActive);
                Assert.Null(StandIn.Quote(context, 2, 1).FinColor);
                // Quote 7 has no option header.
                Assert.Null(StandIn.Quote(context, 3, 1).FinColor);
            }
        }

        [Fact]
        public void ContactsAreThoseOfTheVersionWithTheirTypes()
        {
            using (var context = db.Open())
            {
                // Links are ordered by ContactType so that each version's list has a fixed order,
                // and the cast prints the enum name.
                Func<V6Quote, IEnumerable<string>> contacts = quote => quote.V6QuoteContactLinks.OrderBy(l => l.ContactType)
                    .Select(l => l.Contact.Name + " " + (V6Contact.ContactType)l.ContactType + " v" + l.V6Quote.Version);
                Assert.Equal(new[] { "Ann Lee SellTo v2", "Bob Ray ShipTo v2" }, contacts(StandIn.Quote(context, 1, 2)));
                // Version 1 includes Ann Lee's SellTo link even though that link's quote is
                // version 2.
                Assert.Equal(new[] { "Ann Lee SellTo v2", "Bob Ray ChargeTo v1" }, contacts(StandIn.Quote(context, 1, 1)));
            }
        }

        [Fact]
        public void LibrariesListTheirFinishGroupsColoursAndExtrusions()
        {
            using (var context = db.Open())
            {
                var libraries = context.V6Libraries.OrderBy(l => l.Id).ToList();
                Assert.Equal("STD: Standard library", libraries[0].ToString());
                // Single also asserts that each library has exactly one finish group.
                Assert.Equal(new[] { "ANOD", "PWD" }, libraries.Select(l => l.V6FinishGroups.Single().Code));
                Assert.Equal(new[] { "SIL BRZ", "WHT" }, libraries.Select(l => string.Join(" ", l.V6FinColors.OrderBy(c => c.Id).Select(c => c.Code))));
                // The second library has no extrusions, so its joined string is empty.
                Assert.Equal(new[] { "E100 E200", "" }, libraries.Select(l => string.Join(" ", l.V6Extrusions.OrderBy(e => e.Id).Select(e => e.Code))));
                Assert.Equal(new[] { "SIL BRZ", "WHT" }, libraries.Select(l => string.Join(" ", l.V6FinishGroups.Single().V6FinColors.OrderBy(c => c.Id).Select(c => c.Code))));
                // ToList brings the suppliers into memory before their codes are sorted.
                Assert.Equal(new[] { "ALU", "GLS", "HW" }, context.V6Suppliers.ToList().Select(s => s.Code).OrderBy(c => c));
            }
        }
    }
}
