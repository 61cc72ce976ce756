/*
 * Maps per-group price figures, each split into material and labour columns running from cost
 * through overhead, markup, gross price and discount to nett price. Every amount is nullable, so a
 * NULL column reads as null.
 */
using System.Data.Linq.Mapping;

namespace V6
{
    [Table(Name="QUOTE_GROUP_PRICES")]
    public class V6QuoteGroupPrices
    {
        /// <summary>
        /// No column is marked IsPrimaryKey, so LINQ to SQL can read these rows but refuses to
        /// insert, update or delete them through the context.
        /// </summary>
        [Column(Name="GROUP_ID")]
        public int GroupId {get;set;}

        [Column(Name="COST")]
        public decimal? Cost {get;set;}

        [Column(Name="COST_LAB")]
        public decimal? CostLab {get;set;}

        [Column(Name="OVERHEAD")]
        public decimal? Overhead {get;set;}
        
        [Column(Name="OVERHEAD_LAB")]
        public decimal? OverheadLab {get;set;}
        
        [Column(Name="MARKUP")]
        public decimal? Markup {get;set;}

        [Column(Name = "MARKUP_LAB")]
        public decimal? MarkupLab { get; set; }

        [Column(Name="GROSS_SELL_PRICE")]
        public decimal? GrossSellPrice { get; set; }

        [Column(Name = "GROSS_SELL_PRC_LAB")]
        public decimal? GrossSellPriceLab { get; set; }

        [Column(Name = "DISCOUNT")]
        public decimal? Discount { get; set; }

        [Column(Name = "DISCOUNT_LAB")]
        public decimal? DiscountLab { get; set; }

        [Column(Name = "NETT_SELL_PRICE")]
        public decimal? NettSellPrice { get; set; }

        [Column(Name = "NETT_SELL_PRICE_LAB")]
        public decimal? NettSellPriceLab { get; set; }

    }
}
