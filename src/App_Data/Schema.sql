-- Tables of the water meter reading export module (schema metermanagement_water).
-- Idempotent: safe to run again. Keys start at 2: a key of 0 or 1 means "no record".
-- Flags are char(1) 'Y'/'N'; statuses are the numbers of ReadingExportStatus;
-- a time interval unit is the code letter of TimeUnit ('N', 'D', 'W', 'M').

CREATE SCHEMA IF NOT EXISTS metermanagement_water;

-- The export setup: the options every new export schedule copies.
CREATE SEQUENCE IF NOT EXISTS metermanagement_water.readingexportsetup_seq START WITH 2;
CREATE TABLE IF NOT EXISTS metermanagement_water.readingexportsetup (
    readingexportsetupkey integer PRIMARY KEY DEFAULT nextval('metermanagement_water.readingexportsetup_seq'),
    exporttype integer NOT NULL,
    exportdirectorypath varchar(260),
    exporttemplatefile varchar(100),
    sendercode varchar(20),
    receivercode varchar(20),
    sortbycolumns varchar(200),
    daysbeforenextreadingday integer NOT NULL DEFAULT 0,
    isconcatroutestoonefile char(1) NOT NULL DEFAULT 'N',
    isallowoutstandingroutes char(1) NOT NULL DEFAULT 'N',
    isdeletepreviousfileversion char(1) NOT NULL DEFAULT 'N',
    isfilearchivedflag char(1) NOT NULL DEFAULT 'N',
    isexcludebilled char(1) NOT NULL DEFAULT 'N',
    excludebilledbeforedays integer NOT NULL DEFAULT 0,
    isexcludeservicerequest char(1) NOT NULL DEFAULT 'N',
    excludeservicerequestbeforedays integer NOT NULL DEFAULT 0,
    excludeservicerequestafterdays integer NOT NULL DEFAULT 0,
    isexcludelastreadmeters char(1) NOT NULL DEFAULT 'N',
    excludelastreadbeforedays integer NOT NULL DEFAULT 0,
    isexcludenewmeters char(1) NOT NULL DEFAULT 'N',
    isexcludemeterswithzerousage char(1) NOT NULL DEFAULT 'N',
    isexcludemeterswithzeroreading char(1) NOT NULL DEFAULT 'N',
    isexcludemeterswithoutaccount char(1) NOT NULL DEFAULT 'N',
    isexcludeexceptionmeters char(1) NOT NULL DEFAULT 'N'
);

-- Reading cycles: groups of routes read together.
CREATE SEQUENCE IF NOT EXISTS metermanagement_water.readingcycle_seq START WITH 2;
CREATE TABLE IF NOT EXISTS metermanagement_water.readingcycle (
    readingcyclekey integer PRIMARY KEY DEFAULT nextval('metermanagement_water.readingcycle_seq'),
    code varchar(10) NOT NULL UNIQUE,
    description varchar(100)
);

-- Meter reading routes and their reading schedule.
CREATE SEQUENCE IF NOT EXISTS metermanagement_water.route_seq START WITH 2;
CREATE TABLE IF NOT EXISTS metermanagement_water.route (
    routekey integer PRIMARY KEY DEFAULT nextval('metermanagement_water.route_seq'),
    routeid varchar(20) NOT NULL UNIQUE,
    description varchar(100),
    readingcyclekey integer NOT NULL REFERENCES metermanagement_water.readingcycle (readingcyclekey),
    nextscheduleddatetime timestamp,
    timeinterval integer NOT NULL DEFAULT 0,
    timeintervalunit char(1) NOT NULL DEFAULT 'N',
    isoutforactivity char(1) NOT NULL DEFAULT 'N',
    isscheduledforexport char(1) NOT NULL DEFAULT 'N'
);

-- Export schedules: the setup's options copied at creation, and the batch schedule that runs it.
CREATE SEQUENCE IF NOT EXISTS metermanagement_water.readingexportschedule_seq START WITH 2;
CREATE TABLE IF NOT EXISTS metermanagement_water.readingexportschedule (
    readingexportschedulekey integer PRIMARY KEY DEFAULT nextval('metermanagement_water.readingexportschedule_seq'),
    schedulekey integer NOT NULL DEFAULT 0,
    exporttype integer NOT NULL,
    exportdirectorypath varchar(260),
    exporttemplatefile varchar(100),
    sendercode varchar(20),
    receivercode varchar(20),
    sortbycolumns varchar(200),
    daysbeforenextreadingday integer NOT NULL DEFAULT 0,
    isconcatroutestoonefile char(1) NOT NULL DEFAULT 'N',
    isallowoutstandingroutes char(1) NOT NULL DEFAULT 'N',
    isdeletepreviousfileversion char(1) NOT NULL DEFAULT 'N',
    isfilearchivedflag char(1) NOT NULL DEFAULT 'N',
    isexcludebilled char(1) NOT NULL DEFAULT 'N',
    excludebilledbeforedays integer NOT NULL DEFAULT 0,
    isexcludeservicerequest char(1) NOT NULL DEFAULT 'N',
    excludeservicerequestbeforedays integer NOT NULL DEFAULT 0,
    excludeservicerequestafterdays integer NOT NULL DEFAULT 0,
    isexcludelastreadmeters char(1) NOT NULL DEFAULT 'N',
    excludelastreadbeforedays integer NOT NULL DEFAULT 0,
    isexcludenewmeters char(1) NOT NULL DEFAULT 'N',
    isexcludemeterswithzerousage char(1) NOT NULL DEFAULT 'N',
    isexcludemeterswithzeroreading char(1) NOT NULL DEFAULT 'N',
    isexcludemeterswithnoaccount char(1) NOT NULL DEFAULT 'N',
    isexcludeexceptionmeters char(1) NOT NULL DEFAULT 'N',
    disableautoscheduling char(1) NOT NULL DEFAULT 'N',
    nextreadingdate timestamp,
    exportdate timestamp,
    runnumber integer NOT NULL DEFAULT 0,
    rerunnumber integer NOT NULL DEFAULT 0,
    isrerun char(1) NOT NULL DEFAULT 'N',
    addedby varchar(50),
    addeddate timestamp NOT NULL DEFAULT now()
);

-- The routes of an export schedule.
CREATE SEQUENCE IF NOT EXISTS metermanagement_water.readingexportroute_seq START WITH 2;
CREATE TABLE IF NOT EXISTS metermanagement_water.readingexportroute (
    readingexportroutekey integer PRIMARY KEY DEFAULT nextval('metermanagement_water.readingexportroute_seq'),
    readingexportschedulekey integer NOT NULL REFERENCES metermanagement_water.readingexportschedule (readingexportschedulekey),
    routekey integer NOT NULL REFERENCES metermanagement_water.route (routekey),
    isexportoutstanding char(1) NOT NULL DEFAULT 'N',
    havebeenoverwrittenflag char(1) NOT NULL DEFAULT 'N'
);

-- One run (or rerun) of an export schedule.
CREATE SEQUENCE IF NOT EXISTS metermanagement_water.readingexportactivity_seq START WITH 2;
CREATE TABLE IF NOT EXISTS metermanagement_water.readingexportactivity (
    readingexportactivitykey integer PRIMARY KEY DEFAULT nextval('metermanagement_water.readingexportactivity_seq'),
    readingexportschedulekey integer NOT NULL REFERENCES metermanagement_water.readingexportschedule (readingexportschedulekey),
    status integer NOT NULL DEFAULT 1,
    rerunflag char(1) NOT NULL DEFAULT 'N',
    startdatetime timestamp,
    stopdatetime timestamp,
    filename varchar(260),
    runnumber integer NOT NULL DEFAULT 0,
    rerunnumber integer NOT NULL DEFAULT 0,
    addedby varchar(50),
    addeddate timestamp NOT NULL DEFAULT now()
);

-- The outcome of one run for one route of the schedule.
CREATE SEQUENCE IF NOT EXISTS metermanagement_water.readingexportroutedetail_seq START WITH 2;
CREATE TABLE IF NOT EXISTS metermanagement_water.readingexportroutedetail (
    readingexportroutedetailkey integer PRIMARY KEY DEFAULT nextval('metermanagement_water.readingexportroutedetail_seq'),
    readingexportactivitykey integer NOT NULL REFERENCES metermanagement_water.readingexportactivity (readingexportactivitykey),
    readingexportroutekey integer NOT NULL REFERENCES metermanagement_water.readingexportroute (readingexportroutekey),
    filename varchar(260),
    status integer NOT NULL DEFAULT 1,
    exportedmeters integer NOT NULL DEFAULT 0,
    exceptionmeters integer NOT NULL DEFAULT 0,
    isimported char(1) NOT NULL DEFAULT 'N'
);

-- One meter of a run: exported, or an exception with its reason. meterkey points at
-- metermanagement_water.meter (the product's meters; a stand-in table).
CREATE SEQUENCE IF NOT EXISTS metermanagement_water.readingexportmeterdetail_seq START WITH 2;
CREATE TABLE IF NOT EXISTS metermanagement_water.readingexportmeterdetail (
    readingexportmeterdetailkey integer PRIMARY KEY DEFAULT nextval('metermanagement_water.readingexportmeterdetail_seq'),
    readingexportactivitykey integer NOT NULL REFERENCES metermanagement_water.readingexportactivity (readingexportactivitykey),
    readingexportroutedetailkey integer NOT NULL REFERENCES metermanagement_water.readingexportroutedetail (readingexportroutedetailkey),
    meterkey integer NOT NULL,
    isexported char(1) NOT NULL DEFAULT 'Y',
    meterreading numeric(12, 2),
    exceptiontype varchar(50),
    exceptiondescription varchar(200)
);
