-- Tables of the patient-payment database that DBInterface.DbInterface reads and writes.
CREATE TABLE IF NOT EXISTS account (
    debtornumber bigint NOT NULL,
    clientcode text NOT NULL,
    sourcesystem int NOT NULL,
    primaryaccount bigint,
    refguid text,
    clientrefnbr text,
    servicedate date,
    providername text,
    totalcharges numeric(12,2) DEFAULT 0,
    inspymtrec numeric(12,2) DEFAULT 0,
    patpymtrec numeric(12,2) DEFAULT 0,
    currentbalance numeric(12,2) DEFAULT 0,
    statuscode text,
    placedate date,
    ptnamelast text,
    ptnamefirst text,
    patientdob date,
    rpnamelast text,
    rpnamefirst text,
    rpaddress1 text,
    rpaddress2 text,
    rpcity text,
    rpstate text,
    rpzipcode text,
    rpmobilephone text,
    rpmobilephoneoptout boolean,
    rpemailaddress text,
    rpemailoptout boolean,
    rphomephone text,
    PRIMARY KEY (debtornumber, clientcode, sourcesystem)
);
CREATE TABLE IF NOT EXISTS accountmobile (debtornumber bigint, clientcode text, sourcesystem int, mobile text);
CREATE TABLE IF NOT EXISTS accountemail (debtornumber bigint, clientcode text, sourcesystem int, email text);
CREATE TABLE IF NOT EXISTS scheduledpayment (debtornumber bigint, clientcode text, sourcesystem int, transactionid text, date date,
    amount numeric(12,2), status text, totalamount numeric(12,2), createdon timestamp DEFAULT now());
CREATE TABLE IF NOT EXISTS paymentplan (debtornumber bigint, clientcode text, sourcesystem int, paymentamount numeric(12,2), paymentstartdate date,
    terms int, frequency text, frequencyname text, completedpays int, paymentamountplanned numeric(12,2));
CREATE TABLE IF NOT EXISTS discount (debtornumber bigint, clientcode text, sourcesystem int, disc_flag_patient text, disc_percentage numeric(5,2), displaymessage text);
CREATE TABLE IF NOT EXISTS statelist (statecode text PRIMARY KEY, statename text);
CREATE TABLE IF NOT EXISTS faq (faqid serial PRIMARY KEY, question text, answer text, isauth int, ppscore int);
CREATE TABLE IF NOT EXISTS errorlog (errorid serial PRIMARY KEY, message text, stacktrace text, process text, ipaddress text, username text,
    browserdetails text, loggedon timestamp);
