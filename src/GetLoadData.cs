/*
 * A service plugin that answers three endpoint keys with data read through DbInterface: an FAQ
 * list filtered by two header flags, the state list, and a patient account bundle found by RefGUID
 * or by account number plus last name. Init must run first, because it builds the static
 * Configuration from appSettings.json and only then opens a log file whose folder comes from that
 * configuration. Every handler reads its connection string from that Configuration and writes
 * through the logger field. ProcessRequest dispatches on EPKey. The FAQ handler reports its
 * outcome in a JSON body, while the other two report it in Status and ErrorMessage response
 * headers. The account handler builds charge rows from one query, then routes each table of a
 * second dataset, by its columns, into PerformActivityOnTable.
 */
using DBInterface;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Sympraxis.Common;
using Sympraxis.Common.IOManager;
using Sympraxis.Utilities.logger;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;





namespace TALNEREN.GetJALNEVIKLoadData.API
{
    public class GetLoadData : Sympraxis.Utilities.IService.IServicePlugin
    {
        #region Varibles
        Logstatus logger = null;
        IOManager iOManager = null;
        /// <summary>
        /// Static, so all instances share the configuration built by the most recent Init call; it
        /// is null until Init runs.
        /// </summary>
        public static IConfigurationRoot Configuration;

        /// <summary>
        /// Implements Init method
        /// </summary>
        /// <param name="SourceConfig"></param>
        /// <param name="AppKey"></param>
        /// <param name="irc"></param>
        /// <param name="sErrorMsg"></param>
        public void Init(Sympraxis.Common.ConfigurationManager SourceConfig, string AppKey, Int32 irc, String sErrorMsg)
        {
            // The Init parameters are not read; this line must come before EnableLogger because
            // CreateLog reads the log folder from Configuration.
            Configuration = GetConfiguration();
            //Enable the Logger
            EnableLogger(ref logger, ref iOManager, "GetJALNEVIKLoadData");
        }

        /// <summary>
        /// Implements ProcessRequest method
        /// </summary>
        /// <param name="MethodType"></param>
        /// <param name="EPKey"></param>
        /// <param name="httpRequest"></param>
        /// <returns></returns>
        public HttpResponseMessage ProcessRequest(string MethodType, string EPKey, HttpRequestMessage httpRequest)
        {
            // EPKey is matched exactly and case-sensitively; any other key returns an empty 200
            // response, and MethodType is never read.
            if (EPKey == "GetJALNEVIKLoadData")
            {
                return GetJALNEVIKLoadData(httpRequest);
            }
            else if (EPKey == "GetJALNEVIKStateList")
            {
                return GetJALNEVIKStateList(httpRequest);
            }
            else if(EPKey == "GetILEVFAQData")
            {
                return GettingFAQData(httpRequest);
            }
            else
                return new HttpResponseMessage(HttpStatusCode.OK);
        }
        #endregion
        /// <summary>
        /// Reads the IsAuth and PP_Score headers, turns each into 0 or 1 and passes them with the
        /// connection string to DbInterface.Get_FaqData; the rows become Question/Answer pairs. The
        /// outcome always travels in a JSON body {Status, Data, ErrorMessage} with the default 200
        /// status, even after an exception, and Data is null unless at least one row came back.
        /// </summary>
        public HttpResponseMessage GettingFAQData(HttpRequestMessage httpRequest)
        {
            string Process = "GettingFAQData";
            HttpResponseMessage responseMessage = new HttpResponseMessage();
            string Connection = string.Empty;
            string Status = "Failure";
            string ErrorMessage = string.Empty;
            string IsAuth = string.Empty;
            string PP_Score  = string.Empty;

            object data = null;

            try
            {
                logger.WriteToLogFile(Process, "Starts",false);
                IsAuth = GetHeaderOrDefault(httpRequest, "IsAuth")?? "";
                PP_Score = GetHeaderOrDefault(httpRequest, "PP_Score") ?? "";
                // The null-conditional reads mean a missing PaymentAPI:ConnectionString, or a null
                // Configuration, gives an empty connection string instead of throwing here.
                Connection = Configuration?.GetSection("PaymentAPI")?.GetSection("ConnectionString")?.Value ?? string.Empty;

                // Only an absent, empty or "N"/"n" header counts as 0; any other text counts as 1,
                // so "Y", "no" and "false" all become 1.
                IsAuth = string.IsNullOrEmpty(IsAuth) || IsAuth.ToUpper() == "N" ? "0" : "1";
                int authInt = Convert.ToInt32(IsAuth);
                logger.WriteToLogFile(Process, "IsAuth: " + authInt, false);

                // Same mapping as IsAuth, e.g. a PP_Score of "n" gives 0 and "5" gives 1.
                PP_Score = string.IsNullOrEmpty(PP_Score) || PP_Score.ToUpper() == "N" ? "0" : "1";
                int ppScoreInt = Convert.ToInt32(PP_Score);

                DataTable resultFAQ = DbInterface.Get_FaqData(authInt, ppScoreInt, Connection);

                // A null table and an empty table are handled alike: Status stays "Failure" and
                // ErrorMessage becomes "No Data Found".
                if (resultFAQ != null && resultFAQ.Rows.Count > 0)
                {
                    Status = "Success";
                    // row.Field<string> gives null for a DBNull cell, so a missing question or
                    // answer serialises as null.
                    data = resultFAQ.AsEnumerable()
                        .Select(row => new
                        {
                            Question = row.Field<string>("Question"),
                            Answer = row.Field<string>("Answer")
                        })
                        .ToList();
                }
                else
                {
                    ErrorMessage = "No Data Found";
                }

            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                logger.WriteToLogFile(Process+" Fails", ex.ToString(), false);

                // Also records the failure through DbInterface.Log_Error with the exception text,
                // stack trace, process name and connection string; an exception thrown by this
                // call is not caught inside the method.
                DbInterface.Log_Error(
                                        ex.Message,
                                        ex.StackTrace,
                                        Process,
                                        DbInterface.GetIPAddress(),
                                        "",
                                        DbInterface.GetBrowserDetails(),
                                        Connection
                                    );


            }
            logger.WriteToLogFile(Process, "End",false);
            // The body has the same shape on success and failure, so callers must check Status
            // rather than the HTTP code.
            var responseBody = new
            {
                Status = Status,
                Data = data,
                ErrorMessage = ErrorMessage
            };
            var content = new StringContent(JsonConvert.SerializeObject(responseBody), Encoding.UTF8, "application/json");
            responseMessage.Content = content;
            return responseMessage;
        }
        #region GetJALNEVIKStateList Method
        /// <summary>
        /// Returns Statelist
        /// </summary>
        /// <param name="httpRequest"></param>
        /// <returns></returns>
        public HttpResponseMessage GetJALNEVIKStateList(HttpRequestMessage httpRequest)
        {
            // Serialises the DataTable as returned (Newtonsoft writes it as an array of row
            // objects keyed by column name) with StringContent's default text/plain type. The
            // outcome is reported only in the headers, and an exception leaves the response with
            // no body.
            HttpResponseMessage responseMessage = new HttpResponseMessage(HttpStatusCode.OK);
            string ErrorMessage = string.Empty;
            string Status = string.Empty;
            try
            {
                var connection = Configuration.GetSection("PaymentAPI").GetSection("ConnectionString").Value ?? "";
                DataTable stateData = DbInterface.GetStateList(connection);

                var content = new StringContent(JsonConvert.SerializeObject(stateData));
                responseMessage.Content = content;
                Status = "Success";
            }
            catch (Exception exp)
            {
                Status = "Failure";
                ErrorMessage = exp.Message;
                logger.WriteToLogFile("GetJALNEVIKLoadData", "Error: " + exp.ToString(), false);
            }
            // The headers are added after the try/catch so both paths carry them; on success
            // ErrorMessage is an empty string.
            responseMessage.Headers.Add("Status", Status);
            responseMessage.Headers.Add("ErrorMessage", ErrorMessage);
            return responseMessage;
        }
        #endregion
        #region GetJALNEVIKLoadData Method
        /// <summary>
        /// Returns the patient account record
        /// </summary>
        /// <param name="httpRequest"></param>
        /// <returns></returns>
        public HttpResponseMessage GetJALNEVIKLoadData(HttpRequestMessage httpRequest)
        {
            // Resolves a RefGUID, loads the charge rows for it, then fetches plan and account
            // details using a debtor number, client code and source system taken from the headers
            // or, where a header is missing, from the charge rows. Status reflects only whether a
            // RefGUID was found and whether charge rows came back; a skipped or empty plan lookup
            // just leaves the defaults in Accountdetails.
            HttpResponseMessage responseMessage = new HttpResponseMessage(HttpStatusCode.OK);
            string ErrorMessage = string.Empty;
            string Status = string.Empty;
            try
            {
                // A missing setting yields "" through the ?? operator, but a null Configuration
                // throws here and the request ends in the catch with Failure.
                var connectionstring = Configuration.GetSection("PaymentAPI").GetSection("ConnectionString").Value ?? "";
                // An absent header comes back as "", never null, so the later IsNullOrEmpty checks
                // treat a missing header and an empty one the same way.
                var debtornumber = GetHeaderOrDefault(httpRequest, "DebtorNumber");
                var sourcesystem = GetHeaderOrDefault(httpRequest, "SourceSystem");
                var clientcode = GetHeaderOrDefault(httpRequest, "ClientCode");
                var refguid = GetHeaderOrDefault(httpRequest, "RefGUID");
                var accountnbr = GetHeaderOrDefault(httpRequest, "AccountNumber");
                var lastname = GetHeaderOrDefault(httpRequest, "LastName");
                logger.WriteToLogFile("GetJALNEVIKLoadData", $"Debtor {debtornumber}, sourcesystem {sourcesystem}, clientcode {clientcode}, RefGUID {refguid}, AccountNumber {accountnbr}, LastName {lastname}", false);
                Accountdetails accountDetails = new Accountdetails();
                accountDetails.ChargeList = new List<ChargeData>();
                // A RefGUID header wins. The account-number lookup runs only when that header is
                // empty and both AccountNumber and LastName are present; otherwise refguid stays
                // empty and the else branch reports "RefGUID is empty".
                if (string.IsNullOrEmpty(refguid))
                {
                    if (!string.IsNullOrEmpty(accountnbr) && !string.IsNullOrEmpty(lastname))
                    {
                        //GetRefGUID
                        DataTable dtAccount = DbInterface.GetPatientAccountLastName(accountnbr, lastname, connectionstring);
                        if (dtAccount.Rows.Count > 0)
                        { 
                            // When several accounts match the number and last name, only the first
                            // row is used.
                            refguid = dtAccount.Rows[0]["RefGUID"].ToString() ?? "";
                        }
                        else
                        {
                            // This message is kept and later joined with the else branch text,
                            // giving "No Account found for AccountNumber …, LastName …; RefGUID is
                            // empty".
                            ErrorMessage = "No Account found for AccountNumber " + accountnbr + ", LastName " + lastname;
                            logger.WriteToLogFile("GetJALNEVIKLoadData", ErrorMessage, false);
                        }
                    }
                }
                if (!string.IsNullOrEmpty(refguid))
                {
                    DataTable dt = DbInterface.GetPatientPaymentDetails(refguid, connectionstring);
                    // The null-conditional comparison is false when dt is null, so a null result
                    // is treated like a result with no rows.
                    if (dt?.Rows?.Count > 0)
                    {
                        
                        foreach (DataRow dr in dt.Rows)
                        {
                            ChargeData chargeData = new ChargeData();
                            logger.WriteToLogFile("GetJALNEVIKLoadData", Convert.ToString(dr["DebtorNumber"]), false);
                            // An empty header value is filled from the first row whose column is
                            // non-empty and is never overwritten afterwards; e.g. with no
                            // DebtorNumber header and rows carrying 101 then 102, debtornumber
                            // becomes "101".
                            if (string.IsNullOrEmpty(debtornumber))
                                debtornumber = Convert.ToString(dr["DebtorNumber"]) ?? "";
                            if (string.IsNullOrEmpty(sourcesystem))
                                sourcesystem = Convert.ToString(dr["SourceSystem"]) ?? "";
                            // These Convert calls throw on DBNull or non-numeric text, which sends
                            // the whole request to the catch, so no partial ChargeList and no body
                            // are returned.
                            chargeData.PrimaryAccount = Convert.ToInt64(dr["PrimaryAccount"]);
                            chargeData.DebtorNumber = Convert.ToInt64(dr["DebtorNumber"]);
                            chargeData.SourceSystem = Convert.ToInt32(dr["SourceSystem"]);
                            logger.WriteToLogFile("GetJALNEVIKLoadData", Convert.ToString(dr["ClientCode"]), false);
                            if (string.IsNullOrEmpty(clientcode))
                                clientcode = Convert.ToString(dr["ClientCode"]) ?? "";
                            chargeData.ClientCode = Convert.ToString(dr["ClientCode"]) ?? "";
                            chargeData.RefGUID = Convert.ToString(dr["RefGUID"]) ?? "";
                            chargeData.Totalcharges = Convert.ToDecimal(dr["TotalCharges"]);
                            chargeData.InsPymtRec = Convert.ToDecimal(dr["InsPymtRec"]);
                            chargeData.PatPymtRec = Convert.ToDecimal(dr["PatPymtRec"]);
                            chargeData.CurrentBalance = Convert.ToDecimal(dr["CurrentBalance"]);
                            chargeData.StatusCode = Convert.ToString(dr["StatusCode"]) ?? "";
                            chargeData.ClientRef = Convert.ToString(dr["ClientRefNbr"]) ?? "";
                            chargeData.Date = Convert.ToString(dr["Date"]) ?? "";
                            chargeData.Name = Convert.ToString(dr["Name"]) ?? "";
                            chargeData.PlaceDate = Convert.ToString(dr["PlaceDate"]) ?? "";
                            accountDetails.ChargeList.Add(chargeData);
                        
                        }
                        Status = "Success";
                    }
                    else
                    {
                        Status = "Failure";
                        ErrorMessage = "No account data found";
                    }
                    // All three keys are required. If any of them is still empty, the plan dataset
                    // is skipped and the response keeps the default account record, empty lists,
                    // empty schedule and a discount of "0". Convert.ToInt32 throws here on a
                    // non-numeric sourcesystem.
                    if (!string.IsNullOrEmpty(debtornumber) && !string.IsNullOrEmpty(clientcode) && !string.IsNullOrEmpty(sourcesystem))
                    {
                        DataSet ds = DbInterface.Get_PlanAndAccountDetails(debtornumber, clientcode, Convert.ToInt32(sourcesystem), connectionstring);
                        if (ds != null && ds.Tables.Count > 0)
                        {
                            // Maps a column that only one result table carries to the activity
                            // name that PerformActivityOnTable expects, so tables are recognised
                            // by their columns rather than by position or table name.
                            Dictionary<string, string> activityMap = new Dictionary<string, string>
                            {
                                { "PTNameLast", "Account" },
                                { "Mobile", "Mobile" },
                                { "Email", "Email" },
                                { "TransactionId", "ScheduledPayments" },
                                { "PaymentAmount", "NextSchedule" },
                                { "Disc_Percentage", "Discount" }
                            };
                            ds.Tables.OfType<DataTable>().ToList().ForEach(table =>
                            {
                                // With no matching column, FirstOrDefault yields a default pair
                                // whose Value is null and the table is ignored; a table holding
                                // several mapped columns still goes to just one activity.
                                var activityKey = activityMap.FirstOrDefault(kvp => table.Columns.Contains(kvp.Key)).Value;
                                if (activityKey != null)
                                {
                                    // Tables are handled in dataset order; a later table mapped to
                                    // the same activity replaces what an earlier one wrote,
                                    // because each branch starts from a new object or list.
                                    PerformActivityOnTable(table, activityKey, ref accountDetails);
                                }
                            });
                        }

                    }
                }
                else
                {
                    Status = "Failure";
                    // Appends to any message from the account-number lookup, adding the "; "
                    // separator only when such a message exists.
                    ErrorMessage += (ErrorMessage == "" ? "" : "; ") + "RefGUID is empty";
                }
                // The body is the Accountdetails object even on Failure, so a missing account
                // still returns empty lists and default objects.
                var content = new StringContent(JsonConvert.SerializeObject(accountDetails));
                responseMessage.Content = content;
            }
            catch (Exception exp)
            {
                Status = "Failure";
                ErrorMessage = exp.Message;
                logger.WriteToLogFile("GetJALNEVIKLoadData", "Error: " + exp.ToString(), false);
            }
            // Same header scheme as the state list: the status code is always 200, and the outcome
            // is in Status and ErrorMessage.
            responseMessage.Headers.Add("Status", Status);
            responseMessage.Headers.Add("ErrorMessage", ErrorMessage);
            return responseMessage;
        }
        /// <summary>
        /// Copies one table into the part of accountDetails named by tableName; any other name
        /// changes nothing. Account, NextSchedule and Discount read only row 0, while the list
        /// activities read every row. Each branch first resets its target, so an empty table leaves
        /// a fresh empty value.
        /// </summary>
        private void PerformActivityOnTable(DataTable table,string tableName, ref Accountdetails accountDetails)
        {
            if (tableName == "Account")
            {
                accountDetails.AccountRecord = new AccountRecord();
                if (table.Rows.Count > 0)
                {
                    accountDetails.AccountRecord.CurrentBalance = Convert.ToString(table.Rows[0]["CurrentBalance"]);
                    accountDetails.AccountRecord.LastName = Convert.ToString(table.Rows[0]["PTNameLast"]);
                    accountDetails.AccountRecord.FirstName = Convert.ToString(table.Rows[0]["PTNameFirst"]);

                    // The raw text is kept when the value does not parse; a parsed value is
                    // rewritten as MM/dd/yyyy. TryParse uses the current culture, so an ambiguous
                    // day/month text is read in that culture's order.
                    string strDate = Convert.ToString(table.Rows[0]["PatientDOB"]);
                    DateTime patientDob;
                    if (DateTime.TryParse(table.Rows[0]["PatientDOB"].ToString(), out patientDob))
                    {
                        strDate = patientDob.ToString("MM/dd/yyyy");
                    }
                    accountDetails.AccountRecord.DOB = strDate;
                    strDate = Convert.ToString(table.Rows[0]["PlaceDate"]);
                    DateTime placeDate;
                    if (DateTime.TryParse(table.Rows[0]["PlaceDate"].ToString(), out placeDate))
                    {
                        strDate = placeDate.ToString("MM/dd/yyyy");
                    }
                    accountDetails.AccountRecord.PlaceDate = strDate;
                    accountDetails.AccountRecord.Address1 = Convert.ToString(table.Rows[0]["RPAddress1"]);
                    accountDetails.AccountRecord.Address2 = Convert.ToString(table.Rows[0]["RPAddress2"]);
                    accountDetails.AccountRecord.City = Convert.ToString(table.Rows[0]["RPCity"]);
                    accountDetails.AccountRecord.State = Convert.ToString(table.Rows[0]["RPState"]);
                    accountDetails.AccountRecord.ZipCode = Convert.ToString(table.Rows[0]["RPZipCode"]);
                    accountDetails.AccountRecord.Mobile = FormatPhoneNumber(Convert.ToString(table.Rows[0]["RPMobilePhone"]));
                    accountDetails.AccountRecord.Email = Convert.ToString(table.Rows[0]["RPEmailAddress"]);
                    accountDetails.AccountRecord.RPLastName = Convert.ToString(table.Rows[0]["RPNameLast"]);
                    accountDetails.AccountRecord.RPFirstName = Convert.ToString(table.Rows[0]["RPNameFirst"]);
                    // A DBNull or null opt-out cell counts as false; otherwise Convert.ToBoolean
                    // treats a nonzero number as true, accepts "True"/"False" text and throws on
                    // other text.
                    var mobileoptout = false;
                    var emailoptout = false;
                    if (table.Rows[0]["RPMobilePhoneOptOut"] != DBNull.Value && table.Rows[0]["RPMobilePhoneOptOut"] != null)
                    {
                        mobileoptout = Convert.ToBoolean(table.Rows[0]["RPMobilePhoneOptOut"]);
                    }
                    if (table.Rows[0]["RPEmailOptOut"] != DBNull.Value && table.Rows[0]["RPEmailOptOut"] != null)
                    {
                        emailoptout = Convert.ToBoolean(table.Rows[0]["RPEmailOptOut"]);
                    }
                    accountDetails.AccountRecord.MobileOptOut = mobileoptout;
                    accountDetails.AccountRecord.EmailOptOut = emailoptout;
                    accountDetails.AccountRecord.RPHomePhone = FormatPhoneNumber(Convert.ToString(table.Rows[0]["RPHomePhone"]));
                }
            }
            if (tableName == "Mobile")
            {
                accountDetails.MobileList = new List<string>();
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow dr in table.Rows)
                    {
                        // Each number is reduced to its digits; a blank entry is still added, as
                        // "".
                        string mobile = FormatPhoneNumber(Convert.ToString(dr["Mobile"]));
                        accountDetails.MobileList.Add(mobile);
                    }
                }
            }
            if (tableName == "Email")
            {
                accountDetails.EmailList = new List<string>();
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow dr in table.Rows)
                    {
                        string email = Convert.ToString(dr["Email"]);
                        accountDetails.EmailList.Add(email);
                    }
                }
            }
            if (tableName == "ScheduledPayments")
            {
                accountDetails.SPList = new List<ScheduledPayments>();
                
                if (table.Rows.Count > 0)
                {
                    foreach (DataRow dr in table.Rows)
                    {
                        ScheduledPayments scheduledPayments = new ScheduledPayments();
                        // The values keep the database's text form, so amounts and dates here are
                        // not reformatted, unlike the dates in the account record and the next
                        // schedule.
                        scheduledPayments.Date = Convert.ToString(dr["DATE"]);
                        scheduledPayments.Amount = Convert.ToString(dr["AMOUNT"]);
                        scheduledPayments.Status = Convert.ToString(dr["STATUS"]);
                        scheduledPayments.TransactionId = Convert.ToString(dr["TransactionId"]);
                        scheduledPayments.TotalAmount = Convert.ToString(dr["TotalAmount"]);
                        scheduledPayments.CreationOn = Convert.ToString(dr["CreatedOn"]);
                        accountDetails.SPList.Add(scheduledPayments);
                    }
                }
            }
            if (tableName == "NextSchedule")
            {
                accountDetails.NextSchedule = new NextSchedule();
                if (table.Rows.Count > 0)
                {
                    accountDetails.NextSchedule.PaymentAmount = Convert.ToString(table.Rows[0]["PaymentAmount"]);

                    string strDt = Convert.ToString(table.Rows[0]["PaymentStartDate"]);
                    DateTime paymentstartdate;
                    if (DateTime.TryParse(table.Rows[0]["PaymentStartDate"].ToString(), out paymentstartdate))
                    {
                        strDt = paymentstartdate.ToString("MM/dd/yyyy");
                    }
                    accountDetails.NextSchedule.PaymentStartDate = strDt;
                    accountDetails.NextSchedule.Terms = Convert.ToString(table.Rows[0]["Terms"]);
                    accountDetails.NextSchedule.Frequency = Convert.ToString(table.Rows[0]["Frequency"]);
                    // FrequencyName is read from the Termss column, which is separate from the
                    // Terms column above.
                    accountDetails.NextSchedule.FrequencyName = Convert.ToString(table.Rows[0]["Termss"]);
                    accountDetails.NextSchedule.CompletedPays = Convert.ToString(table.Rows[0]["CompletedPays"]);
                    // NextPaymentAmount comes from PaymentAmountPlanned, while PaymentAmount keeps
                    // the table's PaymentAmount column.
                    accountDetails.NextSchedule.NextPaymentAmount = Convert.ToString(table.Rows[0]["PaymentAmountPlanned"]);
                }
            }
            if (tableName == "Discount")
            {
                accountDetails.Discount = new Discount();
                if (table.Rows.Count > 0)
                {
                    accountDetails.Discount.DiscMessage = Convert.ToString(table.Rows[0]["DisplayMessage"]);
                    accountDetails.Discount.DiscPatientFlag = Convert.ToString(table.Rows[0]["Disc_Flag_Patient"]);
                    // ToUpper makes the check case-insensitive: "Yes" and "YES" read
                    // Disc_Percentage, while "Y", "No" or null keep the "0" default.
                    if (accountDetails.Discount.DiscPatientFlag?.ToUpper() == "YES")
                        accountDetails.Discount.DiscPercentage = Convert.ToString(table.Rows[0]["Disc_Percentage"]);
                }
            }
        }
        /// <summary>
        /// Keeps only the digits: "(555) 123-4567" gives "5551234567" and "+1 555.123.4567" gives
        /// "15551234567"; null, empty or whitespace input gives "". There is no length check, so
        /// partial numbers pass through.
        /// </summary>
        private string FormatPhoneNumber(string phoneNumber)
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                return "";
            }
            // Remove any non-numeric characters
            return System.Text.RegularExpressions.Regex.Replace(phoneNumber, @"\D", "");
        }
        /// <summary>
        /// Returns the headers in request
        /// </summary>
        /// <param name="httpRequest"></param>
        /// <param name="headerName"></param>
        /// <returns></returns>
        public string GetHeaderOrDefault(HttpRequestMessage httpRequest, string headerName)
        {
            // Returns the first value when the header is repeated and "" when it is absent, so
            // callers never receive null.
            var headerValue = string.Empty;
            if (!httpRequest.Headers.TryGetValues(headerName, out var headerValues))
                headerValue = "";
            else
                headerValue = headerValues.FirstOrDefault() ?? "";
            return headerValue;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Initializes the Configuracation manager
        /// </summary>
        /// <returns></returns>
        private IConfigurationRoot GetConfiguration()
        {
            // Reads appSettings.json from the process's current directory; AddJsonFile without the
            // optional flag makes Build throw when the file is missing.
            var builder = new ConfigurationBuilder()
                .SetBasePath(System.IO.Directory.GetCurrentDirectory())
                .AddJsonFile("appSettings.json");
            return builder.Build();
        }
        /// <summary>
        /// Enables the logger
        /// </summary>
        /// <param name="Logger"></param>
        /// <param name="IOManager"></param>
        /// <param name="FunName"></param>
        private void EnableLogger(ref Logstatus Logger, ref IOManager IOManager, string FunName)
        {
            // Gets the logger and IOManager instances, turns logging on with both the allowed and
            // the current process set to GetJALNEVIKLoadData, then creates the log file.
            Logger = Logstatus.GetInstance;
            //Initialize the IOmanager
            IOManager = Sympraxis.Common.IOManager.IOManager.GetInstance();
            if (Logger != null)
            {
                Logger.IslogEnabled = true;
                Logger.AllowedProcess = "GetJALNEVIKLoadData";
                Logger.XcludeProcess = String.Empty;
                Logger.CurrentProcess = "GetJALNEVIKLoadData";
                Logger.LoggerKey = String.Empty;
                Logger.xLoggerKey = String.Empty;
            }
            //Creating Log
            CreateLog(ref Logger, ref IOManager, FunName);
        }
        /// <summary>
        /// Creates the Logger, if exists opem
        /// </summary>
        /// <param name="Logger"></param>
        /// <param name="IOManager"></param>
        /// <param name="FunName"></param>
        private void CreateLog(ref Logstatus Logger, ref IOManager IOManager, String FunName)
        {
            // Returns without creating a file when AllowedProcess, a '|'-separated list, does not
            // contain CurrentProcess; EnableLogger sets both to the same name, so the check
            // passes.
            String LoggingPath = String.Empty;
            if (!string.IsNullOrEmpty(Logger.AllowedProcess))
            {
                if (!Logger.AllowedProcess.Split('|').Contains(Logger.CurrentProcess))        //Allow the mentioned log only
                    return;
            }
            // Log files are grouped in one folder per day, named MMddyyyy, under
            // DataProviderSettings:LogFilePath.
            LoggingPath = Configuration.GetSection("DataProviderSettings").GetSection("LogFilePath").Value + "\\" + DateTime.Now.ToString("MMddyyyy");
            IOManager.CreateDirectory(ref LoggingPath);
            Random rnd = new Random();
            // The name adds a timestamp to the millisecond with AM/PM and a random number below
            // 1,000,000,000, so two Init calls in the same millisecond are unlikely to collide;
            // FFF drops trailing zeros, so the length of the name varies.
            Logger.Filepath = LoggingPath + "\\" + FunName + "_" + DateTime.Now.ToString("MMddyyyyHHmmssFFFtt") + Convert.ToString(rnd.Next(1000000000)) + ".Slog";
            if (LoggingPath != String.Empty)
            {
                string OutFilePath = Logger.Filepath;
                // The path passes by ref and is read back, so the logger is pointed at the path
                // returned before the file is opened.
                IOManager.CreateFile2Stream(ref OutFilePath);      //CreateFile with Streamreader and update the path
                Logger.Filepath = OutFilePath;                          //Update the LogFile name in the Global Logger parameters
                Logger.openfile(OutFilePath);                               //Open the file for writing the contents from Buffer
                // The first entries record a start marker, the user account name and the machine
                // name.
                Logger.WriteToLogFile("GetJALNEVIKLoadData", "LogStarted",false);                     //Writes a Log file
                Logger.WriteToLogFile("GetJALNEVIKLoadData", "UserName:" + Environment.UserName,false);                     //Writes a Log file
                Logger.WriteToLogFile("GetJALNEVIKLoadData", "MachineName:" + Environment.MachineName,false);                     //Writes a Log file
            }
        }
        #endregion
    }
}
