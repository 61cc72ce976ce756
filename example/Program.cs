// The library's example: reads one quote at its highest version through V6DataContext and prints it.
using System;
using System.Linq;
using V6;

/// <summary>
/// Exit codes: 2 for wrong arguments, 1 when no quote has the number, 0 after printing a quote.
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: V6Example.exe CONNECTION-STRING QUOTE-NUMBER");
            return 2;
        }
        // int.Parse throws on a quote number that is not an integer, and it does so before the
        // context is created.
        int number = int.Parse(args[1]);
        var context = new V6DataContext(args[0]);
        try
        {
            // Rows with the number are ordered by Id, then by Version descending within the same
            // Id, and the first is taken; FirstOrDefault gives null when no row matches.
            var quote = context.V6Quotes.Where(q => q.Num == number)
                .OrderBy(q => q.Id).ThenByDescending(q => q.Version).FirstOrDefault();
            if (quote == null)
            {
                Console.WriteLine("No quote has number {0}.", number);
                return 1;
            }
            // The quote itself is printed through its ToString, and {3:d} formats the delivery
            // date as a short date in the current culture.
            Console.WriteLine("Quote {0} (version {1}), PO {2}, delivery {3:d}", quote, quote.Version, quote.CustomerPurchaseOrder, quote.DeliveryDate);
            Console.WriteLine("Customer: {0}", quote.Customer);
            PrintAddress("Customer address", quote.CustomerAddress);
            PrintAddress("Delivery address", quote.DeliveryAddress);
            Console.WriteLine("Price {0:F2} + labour {1:F2}, cost {2:F2} + labour {3:F2}", quote.PriceMat, quote.PriceLab, quote.CostMat, quote.CostLab);
            // The related quotes come from the context for this quote and are printed by their
            // ToString, joined by commas.
            Console.WriteLine("Related quotes: {0}", string.Join(", ", context.GetGroupOfV6Quotes(quote).Select(q => q.ToString())));
            foreach (var group in quote.V6QuoteGroups)
                foreach (var prices in context.V6QuoteGroupPrices.Where(p => p.GroupId == group.Id).ToList())
                    Console.WriteLine("Group {0} {1}: nett sell price {2:F2}, labour {3:F2}", group.Code, group.Descr, prices.NettSellPrice, prices.NettSellPriceLab);
            var colour = quote.FinColor;
            // A quote can have no colour, so FinColor is checked for null before its finish group
            // and library are read.
            if (colour != null)
                Console.WriteLine("Colour: {0} in {1} of {2}", colour, colour.V6FinishGroup.Descr, colour.Library);
            foreach (var link in quote.V6QuoteContactLinks)
                Console.WriteLine("Contact: {0}, {1} ({2})", link.Contact.Name, link.Contact.Title, (V6Contact.ContactType)link.ContactType);

            foreach (var item in quote.V6QuoteItems)
            {
                Console.WriteLine("Item {0} {1}: {2} min of labour, {3}", item.QuotePos, item, item.Duration, item.IsProductionItem ? "production item" : "no production");
                foreach (var labour in item.V6LabourItems)
                    Console.WriteLine("  Labour {0} / {1}: {2} min{3}", labour.V6WorkArea.Descr, labour.V6WorkType.Descr, labour.Duration, Groups(labour, context, quote));
                foreach (var piece in item.V6BomPieces)
                    Console.WriteLine("  Piece {0} x{1} {2:F1} mm of {3}, {4}{5}", piece.PartCode, piece.Qty, piece.Length, piece.V6Extrusion, piece.V6FinColor, Groups(piece, context, quote));
                foreach (var component in item.V6BomComponents)
                    Console.WriteLine("  Component {0} x{1} {2} from {3}{4}", component.PartCode, component.Qty, component.V6Component.Unit, component.V6Component.V6Supplier.Descr, Groups(component, context, quote));
                foreach (var fill in item.V6BomFills)
                    Console.WriteLine("  Fill {0} x{1} {2:F1} x {3:F1} mm of {4}{5}", fill.PartCode, fill.Qty, fill.Height, fill.Width, fill.V6Fill.Descr, Groups(fill, context, quote));
            }
            foreach (var plan in quote.CutPlans)
            {
                Console.WriteLine("Cut plan {0}: {1}, {2}, pieces {3:F2} of bars {4:F2}, waste {5:F1}%", plan.Id, plan.V6Extrusion, plan.V6FinColor, plan.TotalPieceLength, plan.TotalBarLength, plan.WastePercent);
                // Bars are found by querying the context for the cut plan's Id rather than through
                // a navigation property on the plan.
                foreach (var bar in context.V6BomBars.Where(b => b.V6BomCutPlan.Id == plan.Id).ToList())
                    Console.WriteLine("  Bar {0}, offcut {1:F1} mm, weight {2:F2} kg", bar, bar.Offcut, bar.Weight);
            }
            return 0;
        }
        finally
        {
            // Disposing in finally releases the context on every return and on any exception.
            context.Dispose();
        }
    }

    static void PrintAddress(string label, V6Address address)
    {
        // A null address prints nothing. Null address text becomes empty, and line breaks in it
        // become ", " so the address fits on one line.
        if (address != null)
            Console.WriteLine("{0} ({1}): {2}", label, address.IsActive ? "active" : "inactive", (address.Address ?? "").Replace(Environment.NewLine, ", "));
    }

    static string Groups(V6BomItem item, V6DataContext context, V6Quote quote)
    {
        // Entries without a quote group are dropped, and each remaining entry becomes ", qty in
        // code"; for example 1.5 in GF gives ", 1.5 in GF". The result is empty or starts with ",
        // ", so it can follow the rest of the line directly.
        return string.Concat(item.GetV6BomGroupQtyList(context, quote)
            .Where(g => g.V6QuoteGroup != null)
            .Select(g => string.Format(", {0} in {1}", g.Qty, g.V6QuoteGroup.Code)));
    }
}
