-- The control tables of the sample data folder as the "Timberline Data" ODBC driver shows them:
-- company (TS_CTL_HEADER_1), file locations (TS_CTL_RECORD_1), interfaces (TS_CTL_RECORD_2) and
-- custom description sections (TS_CTL_RECORD_3).
CREATE TABLE IF NOT EXISTS TS_CTL_HEADER_1 (CMPNAME varchar(33), ADDR1 varchar(33), ADDR2 varchar(33), CMPCITY varchar(15),
    CMPSTAT varchar(4), CMPZIP varchar(10), CMPPHN varchar(15), BTCHTOT smallint, ACTMTHD varchar(10), DFTYPE varchar(12),
    CMPFAX varchar(15), CMPEML varchar(60), CMPWA varchar(60));
CREATE TABLE IF NOT EXISTS TS_CTL_RECORD_1 (FILEABR varchar(3) PRIMARY KEY, ASKNAME smallint, DATAPTH varchar(255));
CREATE TABLE IF NOT EXISTS TS_CTL_RECORD_2 (APPID varchar(8) PRIMARY KEY, POSTMTH smallint, INTACT smallint, CRTENT smallint);
CREATE TABLE IF NOT EXISTS TS_CTL_RECORD_3 (FLDCODE smallint, SECTION smallint, CNDESC varchar(15), CSLEN smallint,
    CNPUNCT varchar(1), CNTRJ smallint, CNTCAP smallint, PRIMARY KEY (FLDCODE, SECTION));

DELETE FROM TS_CTL_HEADER_1;
INSERT INTO TS_CTL_HEADER_1 VALUES ('Sample Company', '100 Main Street', 'Suite 4', 'Springfield', 'OR', '97477',
    '541-555-0100', 1, 'Accrual', 'Workstation', '541-555-0101', 'office@sample.example', 'www.sample.example');
INSERT INTO TS_CTL_RECORD_1 VALUES ('PRN', 1, ''), ('RPT', 0, '/tmp/lorrorio-timberline-reports')
    ON CONFLICT DO NOTHING;
INSERT INTO TS_CTL_RECORD_2 VALUES ('AP', 2, 1, 1), ('JC', 1, 1, 0), ('GL', 0, 0, 0)
    ON CONFLICT DO NOTHING;
INSERT INTO TS_CTL_RECORD_3 VALUES (12, 0, 'Job number', 11, '', 0, 1), (12, 1, 'Division', 2, '-', 0, 1),
    (12, 2, 'Area', 3, '-', 0, 1), (12, 3, 'Sequence', 4, '', 0, 1), (13, 0, 'Cost code', 8, '', 0, 0)
    ON CONFLICT DO NOTHING;

GRANT SELECT ON TS_CTL_HEADER_1, TS_CTL_RECORD_1, TS_CTL_RECORD_2, TS_CTL_RECORD_3 TO jcuser;
