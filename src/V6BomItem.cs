/*
 * Abstract base for bill-of-materials items, where subclasses supply the row Id, a fixed ClassId
 * and the owning quote item and group. GetV6BomGroupQtyList reads group and quantity rows for that
 * Id and ClassId with plain ADO.NET on the context's own connection. It then resolves each group
 * id against the given quote's visible groups.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace V6
{
    public abstract class V6BomItem
    {
        public abstract int Id{get;set;}

        public abstract int ClassId { get; }

        public abstract V6QuoteItem V6QuoteItem { get; set; }
        public abstract V6QuoteGroup V6QuoteGroup { get; set; }

        public List<V6BomGroup> GetV6BomGroupQtyList(V6DataContext dataContext, V6Quote v6Quote)
        {
            var results = new List<V6BomGroup>();

            var sqlConnection = dataContext.Connection as SqlConnection;
            // A context whose connection is not a SqlConnection yields an empty list rather than
            // an error.
            if (sqlConnection == null) return results;

            var qry = "SELECT GROUP_ID, QUANTITY FROM BOM_GROUP WHERE BOM_ID = @bomId AND BOM_CLASS_ID = @classId";

            using (var cmd = new SqlCommand(qry, sqlConnection))
            {
                cmd.Parameters.AddWithValue("@bomId", Id);
                cmd.Parameters.AddWithValue("@classId", ClassId);
                // Opens the context's own connection, so it must be closed on entry; it is closed
                // again even when reading throws.
                sqlConnection.Open();
                try
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            results.Add(new V6BomGroup()
                            {
                                V6QuoteGroupId = reader.GetInt32(0),
                                Qty = reader.GetSqlDecimal(1).ToDouble()
                            });
                        }
                    }
                }
                finally
                {
                    sqlConnection.Close();
                }
            }

            for (var i = 0; i < results.Count; i++)
            {
                var grpQty = results[i];
                // SingleOrDefault gives null when no group matches, including rows that point at
                // the quote's default group, which V6QuoteGroups leaves out; two matches would
                // throw.
                grpQty.V6QuoteGroup =
                    v6Quote.V6QuoteGroups.SingleOrDefault(g => g.Id == grpQty.V6QuoteGroupId);
                // Writing the element back keeps the link whether V6BomGroup is a class or a
                // struct.
                results[i] = grpQty;
            }

            return results;
        }
    }
}
