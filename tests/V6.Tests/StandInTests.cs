using System;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace V6.Tests
{
    [Collection("stand-in")]
    public class StandInTests
    {
        readonly StandIn db;

        public StandInTests(StandIn db)
        {
            this.db = db;
        }

        [Fact]
        public void ContextReadsARowInsertedWithParameters()
        {
            var modified = new DateTime(2026, 5, 6, 7, 8, 9);
            using (var connection = new SqlConnection(db.ConnectionString))
            {
                connection.Open();
                var insert = new SqlCommand("INSERT INTO [Quote] ([QUOTE_ID], [QUOTE_VERS], [QUOTE_NUM_PREF], [QUOTE_NUM], [QUOTE_NUM_SUFF], [QUOTE_TITLE], [LAST_MODIFY_DATE], [NETT_SELL_PRICE]) VALUES (@id, 1, @prefix, @id, '', @title, @modified, @price)", connection);
                insert.Parameters.AddWithValue("@id", 900);
                insert.Parameters.AddWithValue("@prefix", "T");
                insert.Parameters.AddWithValue("@title", "Inserted");
                insert.Parameters.AddWithValue("@modified", modified);
                insert.Parameters.AddWithValue("@price", 12.3456m);
                Assert.Equal(1, insert.ExecuteNonQuery());
            }
            var context = db.Open();
            int number = 900;
            var quote = context.V6Quotes.Single(q => q.Num == number);
            Assert.Equal("T-900: Inserted", quote.ToString());
            Assert.Equal(modified, quote.ModifyDate);
            Assert.Equal(12.3456m, quote.PriceMat);
            Assert.Null(quote.CostMat);
            context.Dispose();
        }

        [Fact]
        public void StatementOnAMissingTableGivesSqlException()
        {
            var context = db.Open();
            var error = Assert.Throws<SqlException>(() => context.ExecuteQuery<int>("SELECT COUNT(*) FROM [NO_SUCH_TABLE]").ToList());
            Assert.Contains("NO_SUCH_TABLE", error.Message);
            context.Dispose();
        }
    }
}
