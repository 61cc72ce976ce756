/*
 * Maps a quote group valid for an inclusive span of quote versions, with display colour parts and
 * a default flag stored as a character.
 */
using System.Data.Linq.Mapping;

namespace V6
{
    [Table(Name="QUOTE_GROUPS")]
    public class V6QuoteGroup
    {
        [Column(Name="GROUP_ID", IsPrimaryKey=true)]
        public int Id {get;set;}

        /// <summary>
        /// Private key used by V6Quote's group association and not otherwise exposed.
        /// </summary>
        [Column(Name="QUOTE_ID")]
        private int? _quoteId;

        [Column(Name="QUOTE_VERS_START")]
        public int QuoteVersionStart {get;set;}
        
        [Column(Name="QUOTE_VERS_STOP")]
        public int QuoteVersionStop {get;set;}

        [Column(Name="GROUP_CODE")]
        public string Code { get; set; }

        [Column(Name="DESCR")]
        public string Descr { get; set; }

        [Column(Name="RED")]
        public short Red { get; set; }

        [Column(Name = "GREEN")]
        public short Green { get; set; }

        [Column(Name = "BLUE")]
        public short Blue { get; set; }

        [Column(Name = "IS_DEFAULT")]
        private char _isDefaultChar;
        public bool IsDefault 
        { 
            get
            {
                // Only an upper-case 'T' reads as true; 'F', 't' or any other character reads
                // false. The setter writes 'T' or 'F'.
                return _isDefaultChar == 'T';
            }
            set
            {
                _isDefaultChar = value ? 'T' : 'F';
            }
        }
    }
}
