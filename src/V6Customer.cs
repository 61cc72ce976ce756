/*
 * Maps the Customer table to a plain entity with contact fields, and ToString gives a display
 * label.
 */
using System.Data.Linq.Mapping;

namespace V6
{
    [Table(Name = "Customer")]
    public class V6Customer
    {
        [Column(Name = "CUST_ID", IsPrimaryKey=true)]
        public int Id { get; set; }
        [Column(Name = "CUST_CODE")]
        public string Code { get; set; }
        [Column(Name = "CUST_NAME")]
        public string Name { get; set; }
        [Column(Name = "CONTACT_NAME")]
        public string ContactName { get; set; }
        [Column(Name = "PHONE")]
        public string Phone { get; set; }
        [Column(Name = "FAX")]
        public string Fax { get; set; }
        [Column(Name="MOB_PHONE")]
        public string Mobile { get; set; }
        [Column(Name="EMAIL_ADDR")]
        public string Email { get; set; }

        public override string ToString()
        {
            // Gives Code alone when it equals Name, otherwise both: Code "C01" and Name "Builders"
            // give "C01: Builders". Both null compare equal and give null.
            return Code == Name ? Code : string.Format("{0}: {1}", Code, Name);
        }
    }
}
