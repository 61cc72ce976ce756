using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace V6
{
    /// <summary>
    /// Supplier of accessories and extrusions
    /// </summary>
    [Table(Name = "SUPPLIER")]
    public class V6Supplier
    {
        /// <summary>
        /// Library id
        /// </summary>
        [Column(Name = "SUPP_LIB_ID", IsPrimaryKey = true)]
        public short LibId { get; set; }

        /// <summary>
        /// Supplier id
        /// </summary>
        [Column(Name = "SUPP_ID", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// Supplier code
        /// </summary>
        [Column(Name = "SUPP_CODE")]
        public string Code { get; set; }

        /// <summary>
        /// Supplier name
        /// </summary>
        [Column(Name = "SUPP_COMP_NAME")]
        public string Descr { get; set; }
    }
}
