using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace V6
{
    /// <summary>
    /// Represents workarea - typically for a work centre
    /// </summary>
    [Table(Name = "LAB_Area")]
    public class V6WorkArea
    {
        /// <summary>
        /// Library id
        /// </summary>
        [Column(Name = "LAB_AREA_LIB_ID", IsPrimaryKey = true)]
        public short LibId { get; set; }

        /// <summary>
        /// Work area id
        /// </summary>
        [Column(Name = "LAB_AREA_ID", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>
        /// Work area descriptor
        /// </summary>
        [Column(Name = "DESCR")]
        public string Descr { get; set; }

        /// <summary>
        /// Library status
        /// </summary>
        [Column(Name = "REC_STATUS")]
        private char _Status { get; set; }

        #region Computed

        /// <summary>
        /// Flag showing whether library item is active
        /// </summary>
        public bool IsActive
        {
            // Only a status of 'A' counts as active. Any other character, including lower case,
            // counts as inactive.
            get
            {
                return _Status == 'A';
            }
        }

        #endregion
    }
}
