-- Stand-in for the product's batch processing tables (schema batchprocessing): batch servers,
-- tasks and their schedules, user exception codes, their links to processes (batch process
-- exceptions) and the user exceptions raised through those links. Idempotent; keys start at 2
-- (a key of 0 or 1 means "no record").

CREATE SCHEMA IF NOT EXISTS batchprocessing;

-- Batch servers; the one flagged isdefault = 'Y' is the batch manager's default server.
CREATE SEQUENCE IF NOT EXISTS batchprocessing.server_seq START WITH 2;
CREATE TABLE IF NOT EXISTS batchprocessing.server (
    serverkey   int PRIMARY KEY DEFAULT nextval('batchprocessing.server_seq'),
    servername  varchar(50) NOT NULL,
    isdefault   char(1) NOT NULL DEFAULT 'N'
);

-- Tasks: what a batch server runs (moniker = full class name of what runs it).
-- taskconfig holds the task's condition as XML (written by the task manager).
CREATE SEQUENCE IF NOT EXISTS batchprocessing.task_seq START WITH 2;
CREATE TABLE IF NOT EXISTS batchprocessing.task (
    taskkey     int PRIMARY KEY DEFAULT nextval('batchprocessing.task_seq'),
    taskname    varchar(100) NOT NULL DEFAULT '',
    tasktype    varchar(50) NOT NULL DEFAULT '',
    moniker     varchar(200) NOT NULL DEFAULT '',
    taskconfig  text
);

-- Schedules of a task: startingdate = when the next run is due, itemkey = the key of what the
-- run is for (e.g. the export schedule), as recorded by Task.ScheduleToRun; lastrundate = the
-- startingdate that the batch runner last ran (due again once startingdate differs from it).
CREATE SEQUENCE IF NOT EXISTS batchprocessing.schedule_seq START WITH 2;
CREATE TABLE IF NOT EXISTS batchprocessing.schedule (
    schedulekey   int PRIMARY KEY DEFAULT nextval('batchprocessing.schedule_seq'),
    taskkey       int NOT NULL REFERENCES batchprocessing.task (taskkey),
    serverkey     int REFERENCES batchprocessing.server (serverkey),
    startingdate  timestamp,
    itemkey       int,
    lastrundate   timestamp
);
ALTER TABLE batchprocessing.schedule ADD COLUMN IF NOT EXISTS lastrundate timestamp;

-- User exception codes of the product.
CREATE SEQUENCE IF NOT EXISTS batchprocessing.userexceptioncode_seq START WITH 2;
CREATE TABLE IF NOT EXISTS batchprocessing.userexceptioncode (
    userexceptioncodekey  int PRIMARY KEY DEFAULT nextval('batchprocessing.userexceptioncode_seq'),
    code                  varchar(20) NOT NULL UNIQUE,
    description           varchar(200) NOT NULL DEFAULT '',
    effectivedate         date,
    expiredate            date
);

-- Links of a user exception code to a process (processkey, e.g. the export setup key) with the
-- severity level: N = None, Q = Query, W = Warning, R = Reject.
CREATE SEQUENCE IF NOT EXISTS batchprocessing.batchprocessexception_seq START WITH 2;
CREATE TABLE IF NOT EXISTS batchprocessing.batchprocessexception (
    batchprocessexceptionkey  int PRIMARY KEY DEFAULT nextval('batchprocessing.batchprocessexception_seq'),
    processkey                int NOT NULL,
    userexceptioncodekey      int NOT NULL REFERENCES batchprocessing.userexceptioncode (userexceptioncodekey),
    severitylevel             char(1) NOT NULL DEFAULT 'Q'
);

-- User exceptions raised by a batch process through a link, for one item.
CREATE SEQUENCE IF NOT EXISTS batchprocessing.userexception_seq START WITH 2;
CREATE TABLE IF NOT EXISTS batchprocessing.userexception (
    userexceptionkey          int PRIMARY KEY DEFAULT nextval('batchprocessing.userexception_seq'),
    batchprocessexceptionkey  int NOT NULL REFERENCES batchprocessing.batchprocessexception (batchprocessexceptionkey),
    itemkey                   int,
    description               varchar(200) NOT NULL DEFAULT '',
    addeddate                 timestamp NOT NULL DEFAULT now()
);

-- Seed: the default batch server, six user exception codes, one link for process key 2 (the
-- first export setup) and one user exception using it, so that the link cannot be deleted.
INSERT INTO batchprocessing.server (serverkey, servername, isdefault)
VALUES (2, 'LOCAL', 'Y')
ON CONFLICT DO NOTHING;

INSERT INTO batchprocessing.userexceptioncode (userexceptioncodekey, code, description, effectivedate, expiredate)
VALUES (2, 'NOACCT',   'Meter without an account',              DATE '2020-01-01', NULL),
       (3, 'BILLED',   'Meter billed recently',                 DATE '2020-01-01', NULL),
       (4, 'ZEROREAD', 'Zero meter reading',                    DATE '2020-01-01', NULL),
       (5, 'NEWMETER', 'Meter installed recently',              DATE '2020-01-01', NULL),
       (6, 'SRVREQ',   'Open service request on the meter',     DATE '2020-01-01', NULL),
       (7, 'READREC',  'Meter read recently',                   DATE '2020-01-01', DATE '2030-12-31')
ON CONFLICT DO NOTHING;

INSERT INTO batchprocessing.batchprocessexception (batchprocessexceptionkey, processkey, userexceptioncodekey, severitylevel)
VALUES (2, 2, 2, 'Q')
ON CONFLICT DO NOTHING;

INSERT INTO batchprocessing.userexception (userexceptionkey, batchprocessexceptionkey, itemkey, description, addeddate)
VALUES (2, 2, 2, 'Meter has no account', TIMESTAMP '2026-01-05 08:00:00')
ON CONFLICT DO NOTHING;

-- Move each sequence past the seeded keys.
SELECT setval('batchprocessing.server_seq', COALESCE((SELECT max(serverkey) FROM batchprocessing.server), 1));
SELECT setval('batchprocessing.task_seq', COALESCE((SELECT max(taskkey) FROM batchprocessing.task), 1));
SELECT setval('batchprocessing.schedule_seq', COALESCE((SELECT max(schedulekey) FROM batchprocessing.schedule), 1));
SELECT setval('batchprocessing.userexceptioncode_seq', COALESCE((SELECT max(userexceptioncodekey) FROM batchprocessing.userexceptioncode), 1));
SELECT setval('batchprocessing.batchprocessexception_seq', COALESCE((SELECT max(batchprocessexceptionkey) FROM batchprocessing.batchprocessexception), 1));
SELECT setval('batchprocessing.userexception_seq', COALESCE((SELECT max(userexceptionkey) FROM batchprocessing.userexception), 1));
