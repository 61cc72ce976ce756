/*
 * Maps extra per-quote-item rows keyed by QuoteItemId and carries the OPTIMISE column as raw text.
 */
using System.Data.Linq.Mapping;

namespace V6
{
    [Table(Name="QUOTE_ITEM_EXTN")]
    public class QuoteItemExtrusion
    {
        [Column(Name="QUOTE_ITEM_ID", IsPrimaryKey=true)]
        public int QuoteItemId { get; set; }

        [Column(Name="OPTIMISE")]
        public string Optimised { get; set; }
    }
}
