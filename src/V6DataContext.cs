/*
 * Typed LINQ to SQL context listing the mapped tables. Its SubmitChanges override has an empty
 * body, so pending changes are never written through it. Its Dispose closes the connection before
 * base disposal. GetGroupOfV6Quotes finds the latest version of each quote sharing a number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Linq;

namespace V6
{
    [global::System.Data.Linq.Mapping.Database()]
    public class V6DataContext : DataContext
    {
        public Table<V6Address> V6Addresses;
        public Table<V6Contact> V6Contacts;
        public Table<V6Customer> V6Customers;
        public Table<V6FinishGroup> V6FinishGroups;
        public Table<V6FinColor> V6FinColors;
        public Table<V6LabourItem> V6LabourItems;
        public Table<V6Quote> V6Quotes;
        public Table<V6QuoteItem> V6QuoteItems;
        public Table<V6WorkArea> V6WorkAreas;
        public Table<V6WorkType> V6WorkTypes;
        public Table<V6Library> V6Libraries;
        public Table<V6Supplier> V6Suppliers;
        public Table<V6Extrusion> V6Extrusions;
        public Table<V6Component> V6Components;
        public Table<V6Fill> V6Fills;
        public Table<V6QuoteGroup> V6QuoteGroups;
        public Table<V6QuoteGroupPrices> V6QuoteGroupPrices;
        public Table<V6BomPiece> V6BomPieces;
        public Table<V6BomBar> V6BomBars;
        public Table<V6BomComponent> V6BomComponents;
        public Table<V6BomFill> V6BomFills;
        public Table<V6QuoteContactLink> V6QuoteContactLinks;

        public V6DataContext(string connectionString)
            : base(connectionString)
        {    
        }
        
        /// <summary>
        /// Hides rather than overrides, so this runs only when called on a V6DataContext-typed
        /// reference.
        /// </summary>
        public new void Dispose()
        {
            if (Connection != null) Connection.Close();
            base.Dispose();
        }

        public override void SubmitChanges(System.Data.Linq.ConflictMode failureMode)
        {
            //do nothing
        }

        public List<V6Quote> GetGroupOfV6Quotes(V6Quote quote)
        {
            if (quote == null) return null;
            // Keeps rows with the same Num whose Version is the highest for their Id. Under Num
            // 100, Ids 5 (versions 1 and 2) and 6 (version 1) give (5,2) and (6,1).
            return V6Quotes.Where(q => q.Num == quote.Num)
                .Where(q => q.Version == V6Quotes.Where(qq => qq.Id == q.Id).Select(qq => qq.Version).Max())
                .ToList();
        }
    }
}
