/*
 * xUnit facts that drive GetLoadData the way a host does, creating a fresh plug-in, calling Init
 * and then ProcessRequest with request data carried as HTTP headers. The constructor makes one
 * call so that GetLoadData.Configuration holds the connection string, then uses Sql to reset and
 * seed the tables. Assertions read the Status and ErrorMessage response headers or the JSON body,
 * and one fact reads the log file the shared Logstatus instance points at. xUnit builds a new
 * class instance for each fact, so every fact begins from the seed rows.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;
using Sympraxis.Utilities.logger;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace TALNEREN.GetJALNEVIKLoadData.API.Tests
{
    // Each test starts from the same rows: the tables of the database that appSettings.json names are emptied first.
    public class GetLoadDataTests
    {
        /// <summary>
        /// Both account rows share refguid 'guid-1', so a lookup through either debtor number
        /// returns two charges. Only debtor 1001 has mobiles, e-mail, a scheduled payment, a plan
        /// and a discount. Its phones carry punctuation, while row 1002 leaves them NULL. The three
        /// FAQ rows cover (isauth, ppscore) pairs (0,0), (1,0) and (1,1), one question each.
        /// </summary>
        private const string Seed = @"
TRUNCATE account, accountmobile, accountemail, scheduledpayment, paymentplan, discount, statelist, faq, errorlog;
INSERT INTO account (debtornumber, clientcode, sourcesystem, primaryaccount, refguid, clientrefnbr, servicedate, providername, totalcharges, inspymtrec,
    patpymtrec, currentbalance, statuscode, placedate, ptnamelast, ptnamefirst, patientdob, rpnamelast, rpmobilephone, rpmobilephoneoptout, rphomephone)
VALUES (1001, 'CL1', 2, 1001, 'guid-1', 'R-1', '2026-10-01', 'General Hospital', 500, 300, 50, 150, 'A', '2026-11-02', 'Smith', 'Ann', '1980-04-05', 'Smith',
        '(555) 123-4567', true, '555.765.4321'),
       (1002, 'CL1', 2, 1001, 'guid-1', 'R-2', '2026-10-15', 'Day Clinic', 80, 0, 0, 80, 'A', '2026-11-20', 'Smith', 'Ann', '1980-04-05', 'Smith',
        NULL, NULL, NULL);
INSERT INTO accountmobile VALUES (1001, 'CL1', 2, '555-111-2222');
INSERT INTO accountemail VALUES (1001, 'CL1', 2, 'ann@example.com');
INSERT INTO scheduledpayment VALUES (1001, 'CL1', 2, 'T-1', '2026-12-20', 50, 'Scheduled', 150, '2026-12-01');
INSERT INTO paymentplan VALUES (1001, 'CL1', 2, 50, '2026-12-20', 3, 'M', 'Monthly', 0, 50);
INSERT INTO discount VALUES (1001, 'CL1', 2, 'Yes', 10, 'Pay today, save 10%');
INSERT INTO statelist VALUES ('TX', 'Texas'), ('OH', 'Ohio');
INSERT INTO faq (question, answer, isauth, ppscore) VALUES ('How do I pay?', 'Online.', 0, 0), ('Can I set up a plan?', 'Yes.', 1, 0), ('Scored?', 'Yes.', 1, 1);";

        public GetLoadDataTests()
        {
            // The OtherKey fact shows that this key gets an empty 200 response, so the call is
            // made only to load configuration before Sql needs it.
            Call("SomethingElse"); // Init loads appSettings.json, which names the database
            Sql(Seed);
        }

        [Fact]
        public void Init_StartsLogFileThatHoldsEachLoggedStep()
        {
            Call("GetILEVFAQData");

            var path = Logstatus.GetInstance.Filepath;
            Assert.Matches(@"^Logs/\d{8}/GetJALNEVIKLoadData_\w+\.Slog$", path);
            // Each line is split at its first tab to drop the time stamp, which leaves
            // "process<tab>text".
            var lines = File.ReadAllLines(path).Select(line => line.Split('\t', 2)[1]).ToArray();
            Assert.Equal("GetJALNEVIKLoadData\tLogStarted", lines[0]);
            Assert.Equal("GetJALNEVIKLoadData\tUserName:" + Environment.UserName, lines[1]);
            Assert.Equal("GetJALNEVIKLoadData\tMachineName:" + Environment.MachineName, lines[2]);
            Assert.Contains("GettingFAQData\tIsAuth: 0", lines);
            // The FAQ handler's End entry must be the last line written for this call.
            Assert.Equal("GettingFAQData\tEnd", lines.Last());
        }

        [Fact]
        public void LoadData_ByRefGuid_ReturnsChargesAndAccountParts()
        {
            var response = Call("GetJALNEVIKLoadData", ("RefGUID", "guid-1"));

            Assert.Equal("Success", Header(response, "Status"));
            // The body deserializes into Accountdetails; the charges come back ordered by debtor
            // number, as the query sorts.
            var details = JsonConvert.DeserializeObject<Accountdetails>(Body(response));
            Assert.Equal(new long[] { 1001, 1002 }, details.ChargeList.Select(c => c.DebtorNumber));
            var charge = details.ChargeList[0];
            // Dates come back as MM/DD/YYYY, the format that to_char produces in the query.
            Assert.Equal((2, "CL1", "R-1", "10/01/2026", "General Hospital", "11/02/2026"), (charge.SourceSystem, charge.ClientCode, charge.ClientRef, charge.Date, charge.Name, charge.PlaceDate));
            Assert.Equal((500m, 300m, 50m, 150m), (charge.Totalcharges, charge.InsPymtRec, charge.PatPymtRec, charge.CurrentBalance));
            var record = details.AccountRecord;
            // Phones come back as digits only, so '(555) 123-4567' becomes "5551234567".
            // EmailOptOut is false even though the seed leaves rpemailoptout NULL.
            Assert.Equal(("Smith", "Ann", "04/05/1980", "11/02/2026", "5551234567", "5557654321", true, false),
                (record.LastName, record.FirstName, record.DOB, record.PlaceDate, record.Mobile, record.RPHomePhone, record.MobileOptOut, record.EmailOptOut));
            Assert.Equal(new[] { "5551112222" }, details.MobileList);
            Assert.Equal(new[] { "ann@example.com" }, details.EmailList);
            Assert.Equal("T-1", Assert.Single(details.SPList).TransactionId);
            Assert.Equal(("12/20/2026", "Monthly", "3"), (details.NextSchedule.PaymentStartDate, details.NextSchedule.FrequencyName, details.NextSchedule.Terms));
            // A stored percentage of 10 is returned as the string "10.00".
            Assert.Equal(("Yes", "10.00"), (details.Discount.DiscPatientFlag, details.Discount.DiscPercentage));
        }

        [Fact]
        public void LoadData_ByAccountNumberAndLastName_FindsTheRefGuid()
        {
            // The name lookup compares lower() of both sides, so "smith" matches 'Smith'. The
            // RefGUID it finds then brings back both charges.
            var response = Call("GetJALNEVIKLoadData", ("AccountNumber", "1002"), ("LastName", "smith"));

            Assert.Equal("Success", Header(response, "Status"));
            Assert.Equal(2, JsonConvert.DeserializeObject<Accountdetails>(Body(response)).ChargeList.Count);
        }

        [Fact]
        public void LoadData_WithoutAccount_FailsWithReason()
        {
            var notFound = Call("GetJALNEVIKLoadData", ("AccountNumber", "1002"), ("LastName", "Jones"));
            Assert.Equal("Failure", Header(notFound, "Status"));
            // A failed account lookup names both inputs in ErrorMessage; an unknown RefGUID gives
            // the shorter message checked below.
            Assert.Equal("No Account found for AccountNumber 1002, LastName Jones; RefGUID is empty", Header(notFound, "ErrorMessage"));

            var noRows = Call("GetJALNEVIKLoadData", ("RefGUID", "guid-unknown"));
            Assert.Equal(("Failure", "No account data found"), (Header(noRows, "Status"), Header(noRows, "ErrorMessage")));
        }

        [Fact]
        public void StateList_ReturnsStateRows()
        {
            var response = Call("GetJALNEVIKStateList");

            Assert.Equal("Success", Header(response, "Status"));
            // Rows are sorted by statecode, so OH comes before TX. The quoted aliases keep their
            // capitals in the JSON names.
            Assert.Equal(@"[{""StateCode"":""OH"",""StateName"":""Ohio""},{""StateCode"":""TX"",""StateName"":""Texas""}]", Body(response));
        }

        [Fact]
        public void Faq_ReturnsRowsForIsAuthAndPPScore()
        {
            // FAQ replies carry Status and Data in the JSON body rather than in headers. IsAuth
            // "Y" with no PP_Score selects the (1,0) row, both "Y" select (1,1), and no headers
            // select (0,0).
            var auth = JObject.Parse(Body(Call("GetILEVFAQData", ("IsAuth", "Y"))));
            Assert.Equal("Success", auth["Status"]);
            Assert.Equal(@"[{""Question"":""Can I set up a plan?"",""Answer"":""Yes.""}]", auth["Data"].ToString(Formatting.None));

            var scored = JObject.Parse(Body(Call("GetILEVFAQData", ("IsAuth", "Y"), ("PP_Score", "Y"))));
            Assert.Equal("Scored?", scored["Data"].Single()["Question"]);

            var guest = JObject.Parse(Body(Call("GetILEVFAQData")));
            Assert.Equal("How do I pay?", guest["Data"].Single()["Question"]);
        }

        [Fact]
        public void Faq_WithoutRowsOrTable_Fails()
        {
            Sql("DELETE FROM faq");
            var empty = JObject.Parse(Body(Call("GetILEVFAQData")));
            Assert.Equal(("Failure", "No Data Found"), ((string)empty["Status"], (string)empty["ErrorMessage"]));

            // Renaming the table makes the query fail, which shows the database error text in
            // ErrorMessage and a matching errorlog row under process GettingFAQData.
            Sql("ALTER TABLE faq RENAME TO faq_hidden");
            try
            {
                var failed = JObject.Parse(Body(Call("GetILEVFAQData")));
                Assert.Equal("Failure", failed["Status"]);
                Assert.Contains("relation \"faq\" does not exist", (string)failed["ErrorMessage"]);
                Assert.Equal("GettingFAQData", Sql("SELECT process FROM errorlog WHERE message LIKE '%faq%' AND loggedon IS NOT NULL"));
            }
            finally
            {
                // The name is restored even when an assertion fails, so the next constructor's
                // TRUNCATE still finds faq.
                Sql("ALTER TABLE faq_hidden RENAME TO faq");
            }
        }

        [Fact]
        public void OtherKey_ReturnsOkWithNoContent()
        {
            var response = Call("SomethingElse");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Empty(Body(response));
        }

        private static HttpResponseMessage Call(string epKey, params (string Name, string Value)[] headers)
        {
            // Each call builds and initialises its own plug-in, matching the
            // Init-then-ProcessRequest order the host uses.
            var plugin = new GetLoadData();
            plugin.Init(new Sympraxis.Common.ConfigurationManager(), string.Empty, 0, string.Empty);
            var request = new HttpRequestMessage();
            foreach (var (name, value) in headers)
                request.Headers.Add(name, value);
            return plugin.ProcessRequest("GET", epKey, request);
        }

        private static object Sql(string sql)
        {
            // Sql opens its own connection with the connection string that Init loaded, which is
            // why the constructor calls Call before Sql.
            using var conn = new NpgsqlConnection(GetLoadData.Configuration["PaymentAPI:ConnectionString"]);
            conn.Open();
            // ExecuteScalar returns the first column of the first row, so the same helper runs
            // statements and reads single values.
            return new NpgsqlCommand(sql, conn).ExecuteScalar();
        }

        /// <summary>
        /// GetValues throws when the header is absent, and Single also fails unless exactly one
        /// value was sent.
        /// </summary>
        private static string Header(HttpResponseMessage response, string name) => response.Headers.GetValues(name).Single();

        private static string Body(HttpResponseMessage response) => response.Content.ReadAsStringAsync().Result;
    }
}
