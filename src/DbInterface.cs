using Npgsql;
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace DBInterface
{
    /// <summary>
    /// Queries of the patient-payment database (PostgreSQL, schema.sql)
    /// </summary>
    public static class DbInterface
    {
        private const string AccountKeys = "WHERE debtornumber = @debtorNumber AND clientcode = @clientCode AND sourcesystem = @sourceSystem";

        /// <summary>
        /// Returns the RefGUID of the account whose DebtorNumber and patient last name match
        /// </summary>
        public static DataTable GetPatientAccountLastName(string accountNumber, string lastName, string connection)
        {
            return Fill("SELECT refguid FROM account WHERE debtornumber = @accountNumber AND lower(ptnamelast) = lower(@lastName)", connection,
                ("accountNumber", Convert.ToInt64(accountNumber)), ("lastName", lastName)).Tables[0];
        }

        /// <summary>
        /// Returns a row per account of the RefGUID
        /// </summary>
        public static DataTable GetPatientPaymentDetails(string refGuid, string connection)
        {
            return Fill("SELECT primaryaccount, debtornumber, sourcesystem, clientcode, refguid, totalcharges, inspymtrec, patpymtrec, currentbalance, statuscode, clientrefnbr, "
                + "to_char(servicedate, 'MM/DD/YYYY') AS date, providername AS name, to_char(placedate, 'MM/DD/YYYY') AS placedate "
                + "FROM account WHERE refguid = @refGuid ORDER BY debtornumber", connection, ("refGuid", refGuid)).Tables[0];
        }

        /// <summary>
        /// Returns a table each for the account and responsible party, its mobiles, e-mails, scheduled payments, the next schedule of its payment plan and its discount
        /// </summary>
        public static DataSet Get_PlanAndAccountDetails(string debtorNumber, string clientCode, int sourceSystem, string connection)
        {
            return Fill($"SELECT currentbalance, ptnamelast, ptnamefirst, patientdob, placedate, rpaddress1, rpaddress2, rpcity, rpstate, rpzipcode, rpmobilephone, rpemailaddress, "
                + $"rpnamelast, rpnamefirst, rpmobilephoneoptout, rpemailoptout, rphomephone FROM account {AccountKeys};"
                + $"SELECT mobile FROM accountmobile {AccountKeys};"
                + $"SELECT email FROM accountemail {AccountKeys};"
                + $"SELECT date, amount, status, transactionid, totalamount, createdon FROM scheduledpayment {AccountKeys} ORDER BY date;"
                + $"SELECT paymentamount, paymentstartdate, terms, frequency, frequencyname AS termss, completedpays, paymentamountplanned FROM paymentplan {AccountKeys};"
                + $"SELECT disc_flag_patient, disc_percentage, displaymessage FROM discount {AccountKeys}", connection,
                ("debtorNumber", Convert.ToInt64(debtorNumber)), ("clientCode", clientCode), ("sourceSystem", sourceSystem));
        }

        /// <summary>
        /// Returns the state table
        /// </summary>
        public static DataTable GetStateList(string connection)
        {
            return Fill("SELECT statecode AS \"StateCode\", statename AS \"StateName\" FROM statelist ORDER BY statecode", connection).Tables[0];
        }

        /// <summary>
        /// Returns Question and Answer of the FAQ rows for IsAuth and PP_Score
        /// </summary>
        public static DataTable Get_FaqData(int isAuth, int ppScore, string connection)
        {
            return Fill("SELECT question, answer FROM faq WHERE isauth = @isAuth AND ppscore = @ppScore ORDER BY faqid", connection,
                ("isAuth", isAuth), ("ppScore", ppScore)).Tables[0];
        }

        /// <summary>
        /// Writes a row to the error log
        /// </summary>
        public static void Log_Error(string message, string stackTrace, string process, string ipAddress, string userName, string browserDetails, string connection)
        {
            Fill("INSERT INTO errorlog (message, stacktrace, process, ipaddress, username, browserdetails, loggedon) "
                + "VALUES (@message, @stackTrace, @process, @ipAddress, @userName, @browserDetails, now())", connection,
                ("message", message), ("stackTrace", stackTrace), ("process", process), ("ipAddress", ipAddress), ("userName", userName), ("browserDetails", browserDetails));
        }

        /// <summary>
        /// Returns this machine's IP address
        /// </summary>
        public static string GetIPAddress()
        {
            return Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Returns the framework and OS of the runtime that made the call
        /// </summary>
        public static string GetBrowserDetails()
        {
            return RuntimeInformation.FrameworkDescription + "; " + RuntimeInformation.OSDescription;
        }

        private static DataSet Fill(string sql, string connection, params (string Name, object Value)[] parameters)
        {
            using var conn = new NpgsqlConnection(connection);
            using var cmd = new NpgsqlCommand(sql, conn);
            foreach (var (name, value) in parameters)
                cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);
            var ds = new DataSet();
            new NpgsqlDataAdapter(cmd).Fill(ds);
            return ds;
        }
    }
}
