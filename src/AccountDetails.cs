/*
 * Defines the response shape that GetLoadData fills and serialises with Newtonsoft.Json for the
 * load-data endpoint. One Accountdetails root holds the charge rows, one account record, the
 * contact lists, the scheduled payments, the next plan schedule and a discount. ChargeData is
 * built from each payment-detail row, and each of the other types is filled from one table of the
 * plan dataset, mostly as the text that Convert.ToString gives for each database value.
 */
using System.Collections.Generic;

namespace TALNEREN.GetJALNEVIKLoadData.API
{
    /// <summary>
    /// Root object serialised as the response body; every member starts non-null, so a table that
    /// never arrives still serialises as an empty list or an object with null fields rather than as
    /// null.
    /// </summary>
    public class Accountdetails
    {
        public List<ChargeData> ChargeList { get; set; } = new List<ChargeData>();
        public AccountRecord AccountRecord { get; set; } = new AccountRecord();
        public List<string> MobileList { get; set; } = new List<string>();
        public List<string> EmailList { get; set; } = new List<string>();
        public List<ScheduledPayments> SPList { get; set; } = new List<ScheduledPayments>();
        public NextSchedule NextSchedule { get; set; } = new NextSchedule();
        public Discount Discount { get; set; } = new Discount();
    }
    /// <summary>
    /// One row of the payment-details query; the numeric members are filled with Convert.ToInt64,
    /// ToInt32 and ToDecimal, so a DBNull in those columns throws during loading.
    /// </summary>
    public class ChargeData
    {
        public long PrimaryAccount { get; set; }
        public int SourceSystem { get; set; }
        public long DebtorNumber { get; set; }
        public string ClientCode { get; set; }
        public string ClientRef { get; set; }
        public string RefGUID { get; set; }
        public string Date { get; set; }
        public string Name { get; set; }
        public decimal Totalcharges { get; set; }
        public decimal InsPymtRec { get; set; }
        public decimal PatPymtRec { get; set; }
        public decimal CurrentBalance { get; set; }
        public string StatusCode { get; set; }
        public string PlaceDate { get; set; }
    }
    public class AccountRecord
    {
        /// <summary>
        /// Held as text, unlike ChargeData.CurrentBalance, because it is copied with
        /// Convert.ToString from the account table.
        /// </summary>
        public string CurrentBalance { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string DOB { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public bool MobileOptOut { get; set; }
        public bool EmailOptOut { get; set; }
        public string RPLastName { get; set; }
        public string RPFirstName { get; set; }
        public string RPHomePhone { get; set; }
        public string PlaceDate { get; set; }
    }
    public class MobileData
    {
        public string Mobile { get; set; }
    }
    public class EmailData
    {
        public string Email { get; set; }
    }
    /// <summary>
    /// Filled from every row of the table that carries a TransactionId column; CreationOn takes its
    /// value from the CreatedOn column.
    /// </summary>
    public class ScheduledPayments
    {
        public string Date { get; set; }
        public string Amount { get; set; }
        public string Status { get; set; }
        public string TransactionId { get; set; }
        public string TotalAmount { get; set; }
        public string CreationOn   { get; set; }
    }
    public class NextSchedule
    {
        public string PaymentAmount { get; set; }
        public string PaymentStartDate { get; set; }
        public string Terms { get; set; }
        public string Frequency { get; set; }
        public string FrequencyName { get; set; }
        public string CompletedPays { get; set; }
        public string NextPaymentAmount { get; set; }
    }
    public class Discount
    {
        public string DiscPatientFlag { get; set; }
        public string DiscMessage { get; set; }
        /// <summary>
        /// Stays "0" unless Disc_Flag_Patient reads YES in any letter case, in which case
        /// Disc_Percentage replaces it.
        /// </summary>
        public string DiscPercentage { get; set; } = "0";
    }
}
