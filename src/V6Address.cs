using System.Data.Linq.Mapping;

namespace V6
{
    /// <summary>
    /// Represents address information for an entity like a contact, department or branch
    /// </summary>
    [Table(Name = "ADDR")]
    public class V6Address
    {
        /// <summary>
        /// Address id
        /// </summary>
        [Column(Name = "ADDR_ID", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// Address line 1
        /// </summary>
        [Column(Name = "ADDR_1")]
        public string Addr1 { get; set; }
        /// <summary>
        /// Address line 2
        /// </summary>
        [Column(Name = "ADDR_2")]
        public string Addr2 { get; set; }
        /// <summary>
        /// Address line 3
        /// </summary>
        [Column(Name = "ADDR_3")]
        public string Addr3 { get; set; }
        /// <summary>
        /// Address line 4
        /// </summary>
        [Column(Name = "ADDR_4")]
        public string Addr4 { get; set; }
        /// <summary>
        /// Address line 5
        /// </summary>
        [Column(Name = "ADDR_5")]
        public string Addr5 { get; set; }
        /// <summary>
        /// Address line 6
        /// </summary>
        [Column(Name = "ADDR_6")]
        public string Addr6 { get; set; }

        /// <summary>
        /// Phone number
        /// </summary>
        [Column(Name = "PHONE")]
        public string Phone { get; set; }

        /// <summary>
        /// Fax number
        /// </summary>
        [Column(Name = "FAX")]
        public string Fax { get; set; }

        /// <summary>
        /// Library status
        /// </summary>
        [Column(Name = "REC_STATUS")]
        private char _Status { get; set; }

        #region Computed

        /// <summary>
        /// Lines of text for address
        /// </summary>
        public string Address
        {
            get
            {
                // This starts as null, so the property returns null when all six lines are null or
                // empty.
                string result = null;
                // Only newline characters at the ends of each line are trimmed. Spaces and
                // carriage returns stay, so "\r\n" endings keep their '\r'.
                if (!string.IsNullOrEmpty(Addr1))
                    result += Addr1.Trim('\n');
                if (!string.IsNullOrEmpty(Addr2))
                {
                    // The separator is added only once something has been written, so skipped
                    // blank lines never leave leading or doubled line breaks.
                    if (!string.IsNullOrEmpty(result))
                        result += System.Environment.NewLine;
                    result += Addr2.Trim('\n');
                }
                if (!string.IsNullOrEmpty(Addr3))
                {
                    if (!string.IsNullOrEmpty(result))
                        result += System.Environment.NewLine;
                    result += Addr3.Trim('\n');
                }
                if (!string.IsNullOrEmpty(Addr4))
                {
                    if (!string.IsNullOrEmpty(result))
                        result += System.Environment.NewLine;
                    result += Addr4.Trim('\n');
                }
                if (!string.IsNullOrEmpty(Addr5))
                {
                    if (!string.IsNullOrEmpty(result))
                        result += System.Environment.NewLine;
                    result += Addr5.Trim('\n');
                }
                if (!string.IsNullOrEmpty(Addr6))
                {
                    if (!string.IsNullOrEmpty(result))
                        result += System.Environment.NewLine;
                    result += Addr6.Trim('\n');
                }
                return result;
            }
        }

        /// <summary>
        /// Flag showing whether library item is active
        /// </summary>
        public bool IsActive
        {
            get
            {
                // Only a status of 'A' counts as active. Any other character, including lower
                // case, counts as inactive.
                return _Status == 'A';
            }
        }

        #endregion
    }
}
