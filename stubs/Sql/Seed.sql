-- Stand-in for the product's billing accounts and water meters (and a small seed of the module's reading cycles and routes).
-- Idempotent: runs after stubs/Sql/Stubs.sql and src/App_Data/Schema.sql; existing rows are kept.
-- Fixed keys from 2. Next reading dates lie in early 2027; "recent" dates are relative to the day the seed runs.

CREATE SCHEMA IF NOT EXISTS billing;
CREATE TABLE IF NOT EXISTS billing.account (
    accountkey int PRIMARY KEY,
    accountnumber varchar(20) UNIQUE,
    customername varchar(100),
    address varchar(200)
);

-- The product's water meters: route, account (NULL = none), position on the route and reading history.
CREATE TABLE IF NOT EXISTS metermanagement_water.meter (
    meterkey int PRIMARY KEY,
    meternumber varchar(20) NOT NULL UNIQUE,
    routekey int NOT NULL REFERENCES metermanagement_water.route (routekey),
    accountkey int NULL REFERENCES billing.account (accountkey),
    sequence int NOT NULL DEFAULT 0,
    installdate date,
    lastreaddate date,
    lastreading numeric(12, 2),
    lastbilleddate date,
    lastservicerequestdate date
);

INSERT INTO metermanagement_water.readingcycle (readingcyclekey, code, description) VALUES
    (2, 'C01', 'Cycle 01 - North district'),
    (3, 'C02', 'Cycle 02 - Central district'),
    (4, 'C03', 'Cycle 03 - South district')
ON CONFLICT DO NOTHING;

-- Route R0202 is out for a reading activity (outstanding).
INSERT INTO metermanagement_water.route
    (routekey, routeid, description, readingcyclekey, nextscheduleddatetime, timeinterval, timeintervalunit, isoutforactivity, isscheduledforexport) VALUES
    (2, 'R0101', 'North - Elm Street', 2, TIMESTAMP '2027-01-11 00:00', 1, 'M', 'N', 'N'),
    (3, 'R0102', 'North - Oak Avenue', 2, TIMESTAMP '2027-01-11 00:00', 1, 'M', 'N', 'N'),
    (4, 'R0201', 'Central - Market Square', 3, TIMESTAMP '2027-01-18 00:00', 2, 'W', 'N', 'N'),
    (5, 'R0202', 'Central - Station Road', 3, TIMESTAMP '2027-01-18 00:00', 2, 'W', 'Y', 'N'),
    (6, 'R0301', 'South - River Lane', 4, TIMESTAMP '2027-02-01 00:00', 1, 'M', 'N', 'N'),
    (7, 'R0302', 'South - Hill Crescent', 4, TIMESTAMP '2027-02-01 00:00', 10, 'D', 'N', 'N')
ON CONFLICT DO NOTHING;

INSERT INTO billing.account (accountkey, accountnumber, customername, address) VALUES
    (2, '100022', 'Anna Becker', '10 Elm Street, Welby'),
    (3, '100033', 'Brian Okafor', '14 Elm Street, Welby'),
    (4, '100044', 'Carla Mendes', '16 Elm Street, Welby'),
    (5, '100055', 'David Lindqvist', '10 Oak Avenue, Welby'),
    (6, '100066', 'Elena Rossi', '12 Oak Avenue, Welby'),
    (7, '100077', 'Farid Haddad', '14 Oak Avenue, Welby'),
    (8, '100088', 'Grace Kim', '16 Oak Avenue, Welby'),
    (9, '100099', 'Henry Novak', '10 Market Square, Welby'),
    (10, '100110', 'Ines Duarte', '12 Market Square, Welby'),
    (11, '100121', 'Jonas Weber', '14 Market Square, Welby'),
    (12, '100132', 'Karin Holm', '16 Market Square, Welby'),
    (13, '100143', 'Liam Byrne', '10 Station Road, Welby'),
    (14, '100154', 'Maya Patel', '12 Station Road, Welby'),
    (15, '100165', 'Nikolai Petrov', '14 Station Road, Welby'),
    (16, '100176', 'Olivia Grant', '16 Station Road, Welby'),
    (17, '100187', 'Pablo Ortega', '10 River Lane, Welby'),
    (18, '100198', 'Quinn Harper', '12 River Lane, Welby'),
    (19, '100209', 'Rosa Alvarez', '14 River Lane, Welby'),
    (20, '100220', 'Samuel Reid', '16 River Lane, Welby'),
    (21, '100231', 'Tara Nolan', '10 Hill Crescent, Welby'),
    (22, '100242', 'Umar Siddiqui', '12 Hill Crescent, Welby'),
    (23, '100253', 'Vera Kowalski', '14 Hill Crescent, Welby'),
    (24, '100264', 'Walter Brandt', '16 Hill Crescent, Welby')
ON CONFLICT DO NOTHING;

INSERT INTO metermanagement_water.meter
    (meterkey, meternumber, routekey, accountkey, sequence, installdate, lastreaddate, lastreading, lastbilleddate, lastservicerequestdate) VALUES
    (2, 'WM-020110', 2, 2, 10, DATE '2016-04-18', DATE '2026-11-09', 1394.14, DATE '2026-11-16', NULL),
    (3, 'WM-020220', 2, NULL, 20, DATE '2016-04-18', DATE '2026-11-09', 1525.15, NULL, NULL), -- no account
    (4, 'WM-020330', 2, 3, 30, DATE '2016-04-18', DATE '2026-11-09', 1656.16, current_date - 3, NULL), -- billed recently
    (5, 'WM-020440', 2, 4, 40, DATE '2016-04-18', DATE '2026-11-09', 0, DATE '2026-11-16', NULL), -- zero last reading
    (6, 'WM-030110', 3, 5, 10, DATE '2016-04-18', DATE '2026-11-09', 1491.21, DATE '2026-11-16', NULL),
    (7, 'WM-030220', 3, 6, 20, current_date - 10, NULL, NULL, NULL, NULL), -- installed recently
    (8, 'WM-030330', 3, 7, 30, DATE '2016-04-18', DATE '2026-11-09', 1753.23, DATE '2026-11-16', current_date - 5), -- service request recently
    (9, 'WM-030440', 3, 8, 40, DATE '2016-04-18', current_date - 2, 1884.24, DATE '2026-11-16', NULL), -- read recently
    (10, 'WM-040110', 4, 9, 10, DATE '2016-04-18', DATE '2026-11-09', 1588.28, DATE '2026-11-16', NULL),
    (11, 'WM-040220', 4, 10, 20, DATE '2016-04-18', DATE '2026-11-09', 1719.29, DATE '2026-11-16', NULL),
    (12, 'WM-040330', 4, 11, 30, DATE '2016-04-18', DATE '2026-11-09', 1850.30, DATE '2026-11-16', NULL),
    (13, 'WM-040440', 4, 12, 40, DATE '2016-04-18', DATE '2026-11-09', 1981.31, DATE '2026-11-16', NULL),
    (14, 'WM-050110', 5, 13, 10, DATE '2016-04-18', DATE '2026-11-09', 1685.35, DATE '2026-11-16', NULL),
    (15, 'WM-050220', 5, 14, 20, DATE '2016-04-18', DATE '2026-11-09', 1816.36, DATE '2026-11-16', NULL),
    (16, 'WM-050330', 5, 15, 30, DATE '2016-04-18', DATE '2026-11-09', 1947.37, DATE '2026-11-16', NULL),
    (17, 'WM-050440', 5, 16, 40, DATE '2016-04-18', DATE '2026-11-09', 2078.38, DATE '2026-11-16', NULL),
    (18, 'WM-060110', 6, 17, 10, DATE '2016-04-18', DATE '2026-11-09', 1782.42, DATE '2026-11-16', NULL),
    (19, 'WM-060220', 6, 18, 20, DATE '2016-04-18', DATE '2026-11-09', 1913.43, DATE '2026-11-16', NULL),
    (20, 'WM-060330', 6, 19, 30, DATE '2016-04-18', DATE '2026-11-09', 2044.44, DATE '2026-11-16', NULL),
    (21, 'WM-060440', 6, 20, 40, DATE '2016-04-18', DATE '2026-11-09', 2175.45, DATE '2026-11-16', NULL),
    (22, 'WM-070110', 7, 21, 10, DATE '2016-04-18', DATE '2026-11-09', 1879.49, DATE '2026-11-16', NULL),
    (23, 'WM-070220', 7, 22, 20, DATE '2016-04-18', DATE '2026-11-09', 2010.50, DATE '2026-11-16', NULL),
    (24, 'WM-070330', 7, 23, 30, DATE '2016-04-18', DATE '2026-11-09', 2141.51, DATE '2026-11-16', NULL),
    (25, 'WM-070440', 7, 24, 40, DATE '2016-04-18', DATE '2026-11-09', 2272.52, DATE '2026-11-16', NULL)
ON CONFLICT DO NOTHING;

-- Keep the module's sequences past the seeded keys.
SELECT setval('metermanagement_water.readingcycle_seq', GREATEST((SELECT max(readingcyclekey) FROM metermanagement_water.readingcycle), 2));
SELECT setval('metermanagement_water.route_seq', GREATEST((SELECT max(routekey) FROM metermanagement_water.route), 2));

-- Stand-in tables of the sibling import module: import setup, import schedules, their routes and runs.
CREATE SEQUENCE IF NOT EXISTS metermanagement_water.readingimport_seq START WITH 2;
CREATE TABLE IF NOT EXISTS metermanagement_water.readingimportsetup (
    readingimportsetupkey int PRIMARY KEY DEFAULT nextval('metermanagement_water.readingimport_seq'),
    importtype int NOT NULL,
    isrejectnonexportedroute char(1) NOT NULL DEFAULT 'N');
CREATE TABLE IF NOT EXISTS metermanagement_water.readingimportschedule (
    readingimportschedulekey int PRIMARY KEY DEFAULT nextval('metermanagement_water.readingimport_seq'),
    readingexportschedulekey int NOT NULL DEFAULT 0,
    importrunnumber int NOT NULL DEFAULT 0,
    isselfimport char(1) NOT NULL DEFAULT 'N',
    schedulekey int NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS metermanagement_water.readingimportroute (
    readingimportroutekey int PRIMARY KEY DEFAULT nextval('metermanagement_water.readingimport_seq'),
    readingimportschedulekey int NOT NULL REFERENCES metermanagement_water.readingimportschedule ON DELETE CASCADE,
    routekey int NOT NULL,
    isexcludefromimport char(1) NOT NULL DEFAULT 'N');
CREATE TABLE IF NOT EXISTS metermanagement_water.readingimportactivity (
    readingimportactivitykey int PRIMARY KEY DEFAULT nextval('metermanagement_water.readingimport_seq'),
    readingimportschedulekey int NOT NULL REFERENCES metermanagement_water.readingimportschedule ON DELETE CASCADE,
    status int NOT NULL,
    rerunflag char(1) NOT NULL DEFAULT 'N',
    startdatetime timestamp);
CREATE TABLE IF NOT EXISTS metermanagement_water.readingimportroutedetail (
    readingimportroutedetailkey int PRIMARY KEY DEFAULT nextval('metermanagement_water.readingimport_seq'),
    readingimportactivitykey int NOT NULL REFERENCES metermanagement_water.readingimportactivity ON DELETE CASCADE,
    readingimportroutekey int NOT NULL REFERENCES metermanagement_water.readingimportroute ON DELETE CASCADE,
    importfilename varchar(260),
    status int NOT NULL,
    hasimportexception char(1) NOT NULL DEFAULT 'N');
-- The import setup of the entire database; it allows self imports (routes that were not exported).
INSERT INTO metermanagement_water.readingimportsetup (readingimportsetupkey, importtype, isrejectnonexportedroute)
    VALUES (2, 1, 'N') ON CONFLICT DO NOTHING;
