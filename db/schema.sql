-- Schema of the suite's database on PostgreSQL (db/create.sh runs it after CREATE EXTENSION citext).
-- Text columns are citext: the suite's SQL compares text as SQL Server's case-insensitive collation does.
-- Ids and flags are int, *_ON and other dates timestamp.

-- SQL Server functions and operators that the given SQL uses, as PostgreSQL functions ------------------
CREATE FUNCTION getdate() RETURNS timestamp LANGUAGE sql STABLE AS $$ SELECT LOCALTIMESTAMP(3)::timestamp $$;
CREATE FUNCTION getutcdate() RETURNS timestamp LANGUAGE sql STABLE AS $$ SELECT (now() AT TIME ZONE 'UTC')::timestamp $$;
CREATE FUNCTION isnull(anycompatible, anycompatible) RETURNS anycompatible LANGUAGE sql IMMUTABLE AS $$ SELECT COALESCE($1, $2) $$;
CREATE FUNCTION len(text) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT length(rtrim($1)) $$;
CREATE FUNCTION charindex(text, text, int DEFAULT 1) RETURNS int LANGUAGE sql IMMUTABLE
  AS $$ SELECT CASE WHEN strpos(lower(substr($2, $3)), lower($1)) = 0 THEN 0 ELSE strpos(lower(substr($2, $3)), lower($1)) + $3 - 1 END $$;
CREATE FUNCTION iif(boolean, anycompatible, anycompatible) RETURNS anycompatible LANGUAGE sql IMMUTABLE AS $$ SELECT CASE WHEN $1 THEN $2 ELSE $3 END $$;
CREATE FUNCTION newid() RETURNS text LANGUAGE sql VOLATILE AS $$ SELECT md5(random()::text || clock_timestamp()::text) $$;
CREATE FUNCTION sqlserver_concat(text, text) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT $1 || $2 $$;
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = sqlserver_concat);
CREATE FUNCTION dateadd(text, numeric, timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$
  SELECT $3 + CASE lower($1)
    WHEN 'year' THEN make_interval(years => $2::int) WHEN 'yy' THEN make_interval(years => $2::int) WHEN 'yyyy' THEN make_interval(years => $2::int)
    WHEN 'month' THEN make_interval(months => $2::int) WHEN 'mm' THEN make_interval(months => $2::int) WHEN 'm' THEN make_interval(months => $2::int)
    WHEN 'week' THEN make_interval(weeks => $2::int) WHEN 'wk' THEN make_interval(weeks => $2::int) WHEN 'ww' THEN make_interval(weeks => $2::int)
    WHEN 'hour' THEN make_interval(hours => $2::int) WHEN 'hh' THEN make_interval(hours => $2::int)
    WHEN 'minute' THEN make_interval(mins => $2::int) WHEN 'mi' THEN make_interval(mins => $2::int) WHEN 'n' THEN make_interval(mins => $2::int)
    WHEN 'second' THEN make_interval(secs => $2) WHEN 'ss' THEN make_interval(secs => $2) WHEN 's' THEN make_interval(secs => $2)
    ELSE make_interval(days => $2::int) END $$;
CREATE FUNCTION datediff(text, timestamp, timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE lower($1)
    WHEN 'year' THEN (date_part('year', $3) - date_part('year', $2))::int
    WHEN 'yy' THEN (date_part('year', $3) - date_part('year', $2))::int
    WHEN 'yyyy' THEN (date_part('year', $3) - date_part('year', $2))::int
    WHEN 'month' THEN ((date_part('year', $3) - date_part('year', $2)) * 12 + date_part('month', $3) - date_part('month', $2))::int
    WHEN 'mm' THEN ((date_part('year', $3) - date_part('year', $2)) * 12 + date_part('month', $3) - date_part('month', $2))::int
    WHEN 'hour' THEN floor(extract(epoch FROM date_trunc('hour', $3) - date_trunc('hour', $2)) / 3600)::int
    WHEN 'hh' THEN floor(extract(epoch FROM date_trunc('hour', $3) - date_trunc('hour', $2)) / 3600)::int
    WHEN 'minute' THEN floor(extract(epoch FROM date_trunc('minute', $3) - date_trunc('minute', $2)) / 60)::int
    WHEN 'mi' THEN floor(extract(epoch FROM date_trunc('minute', $3) - date_trunc('minute', $2)) / 60)::int
    WHEN 'n' THEN floor(extract(epoch FROM date_trunc('minute', $3) - date_trunc('minute', $2)) / 60)::int
    WHEN 'second' THEN floor(extract(epoch FROM date_trunc('second', $3) - date_trunc('second', $2)))::int
    WHEN 'ss' THEN floor(extract(epoch FROM date_trunc('second', $3) - date_trunc('second', $2)))::int
    ELSE ($3::date - $2::date) END $$;
CREATE FUNCTION datepart(text, timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE lower($1) WHEN 'yy' THEN date_part('year', $2) WHEN 'yyyy' THEN date_part('year', $2)
    WHEN 'mm' THEN date_part('month', $2) WHEN 'm' THEN date_part('month', $2) WHEN 'dd' THEN date_part('day', $2) WHEN 'd' THEN date_part('day', $2)
    WHEN 'hh' THEN date_part('hour', $2) WHEN 'mi' THEN date_part('minute', $2) WHEN 'ss' THEN date_part('second', $2)
    WHEN 'dw' THEN date_part('dow', $2) + 1 WHEN 'weekday' THEN date_part('dow', $2) + 1 WHEN 'wk' THEN date_part('week', $2)
    ELSE date_part(lower($1), $2) END::int $$;
CREATE FUNCTION year(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT date_part('year', $1)::int $$;
CREATE FUNCTION month(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT date_part('month', $1)::int $$;
CREATE FUNCTION day(timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT date_part('day', $1)::int $$;

-- Tables, by the part that brought them in -----------------------------------------------------------

-- Part "tools13": projects (orders), parts, BOMs, custom characteristics ------------------------------
-- Users and groups as the project pools read them.
CREATE TABLE USER_MSTR (LOGIN_NAME citext PRIMARY KEY, USER_NAME citext, EMAIL_ID citext);
CREATE TABLE USER_GROUP_MSTR (GROUP_CODE int PRIMARY KEY, GROUP_DESC citext);
CREATE TABLE USERS_IN_GROUP (GROUP_CODE int NOT NULL, LOGIN_NAME citext NOT NULL, PRIMARY KEY (GROUP_CODE, LOGIN_NAME));

-- Projects.
CREATE TABLE ORDER_MASTER (
  ORDER_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, ORDER_NO citext NOT NULL, ORDER_DESCRIPTION citext,
  ORDER_SHORT_DESCRIPTION citext, START_DATE timestamp, END_DATE timestamp, CUSTOMER citext, ORDER_STATUS int NOT NULL DEFAULT 0,
  PROJECT_MANAGER citext, PM_DESIGNATION citext, AGING_DAYS int, ORDER_VIEW_ALL_RESOURCES int NOT NULL DEFAULT 0, GENO_KEY int,
  MAN_HOUR_RATE numeric(18,2), DEAD_LINE_ORDER int NOT NULL DEFAULT 0,
  REOPEN_REMARKS citext, REOPENED_BY citext, REOPENED_ON timestamp);
CREATE TABLE ORDER_RESOURCES (ORDER_ID int NOT NULL, LOGIN_NAME citext NOT NULL, PRIMARY KEY (ORDER_ID, LOGIN_NAME));
CREATE TABLE ORDER_VIEW_RESOURCES (ORDER_ID int NOT NULL, LOGIN_NAME citext NOT NULL, PRIMARY KEY (ORDER_ID, LOGIN_NAME));
CREATE TABLE ORDER_RES_GROUP (ORDER_ID int NOT NULL, USER_GROUP_ID int NOT NULL, LOGIN_NAME citext NOT NULL, PRIMARY KEY (ORDER_ID, USER_GROUP_ID, LOGIN_NAME));
CREATE TABLE ORDER_TYPE_MSTR (ORDER_TYPE_ID int PRIMARY KEY, ORDER_TYPE_DESC citext);
CREATE TABLE ORDER_TYPE (ORDER_ID int NOT NULL, ORDER_TYPE_ID int NOT NULL, PRIMARY KEY (ORDER_ID, ORDER_TYPE_ID));
CREATE TABLE ORDER_SYSTEM (ORD_SYS_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, ORDER_ID int NOT NULL, PART_ID citext);
CREATE TABLE ORDER_SYSTEM_RESOURCES (ORD_SYS_ID int NOT NULL, LOGIN_NAME citext NOT NULL, USER_GROUP_ID int NOT NULL);
CREATE TABLE ORDER_AREA (ORD_AREA_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, AREACODE_ID int, ORDER_ID int NOT NULL, AREA_CODE citext);
CREATE TABLE ORDER_AREA_RESOURCES (ORD_AREA_ID int NOT NULL, LOGIN_NAME citext NOT NULL, USER_GROUP_ID int NOT NULL);
CREATE TABLE ORDER_APP_STATUS_CODES (ORDER_ID int NOT NULL, APP_STAT_CODE citext NOT NULL, REVISION_REQUIRED int, DESCRIPTION citext,
  CLIENT_CODE citext, FIRST_ANTICIPATED int, PERCENTAGE_APPROVAL numeric(5,2), PRIMARY KEY (ORDER_ID, APP_STAT_CODE));
CREATE TABLE APPROV_STAT_MSTR (APP_STAT_CODE citext PRIMARY KEY, DESCRIPTION citext, REVISION_REQUIRED int, RESPONSE_VALUE numeric(5,2),
  STAMP_FILE_ID int, ORIGINAL_F_NAME citext);
CREATE TABLE BOARD_MSTR (BOARD_CODE citext PRIMARY KEY, DESCRIPTION citext);
CREATE TABLE ORDER_MOM_BOARD (ORDER_ID int NOT NULL, BOARD_CODE citext NOT NULL, NEXT_SERIAL_NO int NOT NULL DEFAULT 1, PRIMARY KEY (ORDER_ID, BOARD_CODE));
CREATE TABLE WF_TEAM_STAGE_DET (WF_TEAM_ID int NOT NULL, STAGE_ID int NOT NULL, PRIMARY KEY (WF_TEAM_ID, STAGE_ID));
CREATE TABLE WF_TEAM_RES_DET (WF_TEAM_ID int NOT NULL, STAGE_ID int NOT NULL, LOGIN_NAME citext NOT NULL, GROUP_CODE int NOT NULL);
CREATE TABLE WF_TEAM_STAGE_RES_GROUP (WF_TEAM_ID int NOT NULL, STAGE_ID int NOT NULL, GROUP_CODE int NOT NULL);
-- Tasks (ALRARO) and documents, as far as project access and approval codes read them.
CREATE TABLE ALRARO_HEADER (ALRARO_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, ORDER_ID int);
CREATE TABLE ALRARO_DETAILS (ALRARO_ID int NOT NULL, TASK_ID int NOT NULL);
CREATE TABLE DOC_INFO (IDOC_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, DOC_NO citext, ORDER_ID int, GENO_KEY int, DOC_STATUS int NOT NULL DEFAULT 0);
CREATE TABLE DP_LEVEL_DOC_APPR_MAP (GENO_KEY int NOT NULL, APP_STAT_CODE citext NOT NULL, REVISION_REQUIRED int, DESCRIPTION citext,
  CLIENT_CODE citext, FIRST_ANTICIPATED int, RESPONSE_VALUE numeric(5,2), PRIMARY KEY (GENO_KEY, APP_STAT_CODE));
CREATE TABLE DP_LEVEL_DOC_RESOURCE_POOL (GENO_KEY int NOT NULL, LOGIN_NAME citext NOT NULL, PRIMARY KEY (GENO_KEY, LOGIN_NAME));
CREATE TABLE DP_LEVEL_DOC_GRP_RESOURCE_POOL (GENO_KEY int NOT NULL, GROUP_CODE int NOT NULL, PRIMARY KEY (GENO_KEY, GROUP_CODE));
-- The resource pool of a document genealogy: its named users and the members of its groups.
CREATE VIEW VIEW_DP_LEVEL_DOC_RESOURCE_POOL AS
  SELECT GENO_KEY, LOGIN_NAME FROM DP_LEVEL_DOC_RESOURCE_POOL
  UNION SELECT G.GENO_KEY, U.LOGIN_NAME FROM DP_LEVEL_DOC_GRP_RESOURCE_POOL G INNER JOIN USERS_IN_GROUP U ON U.GROUP_CODE = G.GROUP_CODE;
-- Correspondence linked to objects (OBJECT_TYPE 1 task, 5 project).
CREATE TABLE DOC_CORRESPONDENCE_DET (CORR_ID int NOT NULL, MAIL_ID int, PARENT_MAIL_ID int, GROUP_MAIL_ID int, GROUP_CORR_ID int,
  GROUP_CAPTION citext, OBJECT_TYPE int NOT NULL, OBJECT_ID int NOT NULL, REPLIED_BY citext);

-- Genealogy trees (GENO_KEY) of parts, documents and BOMs.
CREATE TABLE GENEALOGY (GENO_KEY int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, OBJECT int, OBJECT_CATEGORY int, GENEALOGY_STRING citext);

-- Parts.
CREATE TABLE PART_MASTER (
  PART_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, PART_NO citext NOT NULL, PART_DESC citext, GENO_KEY int,
  PART_STATUS int NOT NULL DEFAULT 0, PART_REV_NO int NOT NULL DEFAULT 0, IS_APPROVAL_REQD int NOT NULL DEFAULT 0,
  IS_UNDER_REV int NOT NULL DEFAULT 0, IS_ASSEMBLY_DRIVEN int NOT NULL DEFAULT 0, CREATED_BY citext, CREATED_ON timestamp,
  LAST_EDITED_BY citext, LAST_EDITED_ON timestamp, APPROVED_BY citext, APPROVED_ON timestamp, RELEASED_BY citext, RELEASED_ON timestamp);
CREATE TABLE PART_STATUS_HISTORY (PART_ID int NOT NULL, PART_REV_NO int NOT NULL, ACTION int NOT NULL, FROM_STATUS int, TO_STATUS int,
  COMMENTS citext, CHANGED_BY citext, CHANGED_ON timestamp);
CREATE TABLE PART_DOCUMENTS (PART_ID int NOT NULL, IDOC_ID int NOT NULL, LINK_TYPE int NOT NULL DEFAULT 0, PRIMARY KEY (PART_ID, IDOC_ID));
CREATE TABLE CONFIG_PART (REL_PART_ON_DOC_REL int);
CREATE TABLE CONFIG_ORDER (PROJ_REVISE_ON_LINE_ITEM_REVISION int);
CREATE TABLE MESSAGE_SETTING (LOGIN_NAME citext PRIMARY KEY, PART_RELEASE_MAIL int, PART_CREATE_MAIL int, PART_APPROVE_MAIL int);
-- The suite's own mail box: one row per recipient.
CREATE TABLE MAIL_BOX (MAIL_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, FROM_USER citext, TO_USER citext, SUBJECT citext,
  MESSAGE citext, OBJECT_TYPE citext, OBJECT_ID int, OPERATION_ID int, MAIL_DATE timestamp);
-- Change notices (CN) and change requests.
CREATE TABLE DCN_MST (DCN_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, DCN_REF_NO citext, DCN_STATUS int NOT NULL DEFAULT 0, IDOC_ID int);
CREATE TABLE DCN_OBJECTS (DCN_ID int NOT NULL, OBJECT_ID int NOT NULL, OBJECT_TYPE int NOT NULL);
CREATE TABLE DCN_REQUEST_DET (DCN_ID int, REQUEST_ID int NOT NULL, REQUEST_BY citext, REQUEST_ON timestamp, LAST_EDITED_BY citext,
  LAST_EDITED_ON timestamp, ACCEPTED_BY citext, ACCEPTED_ON timestamp, DESC_OF_CHANGE_NEEDED citext, REASON_FOR_CHANGE citext,
  REQUEST_STATUS int, CAUSE_CODE citext, PRIORITY citext, REQUEST_REMARKS citext, OBJECT_ID int, OBJECT_TYPE int, AUTOCREATE int);
CREATE TABLE CR_REQUESTS (REQUEST_ID int PRIMARY KEY, CR_ID int, OBJECT_ID int, OBJECT_TYPE int);
CREATE TABLE WF_RUN (RUN_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, OBJECT_ID int, OBJECT_TYPE citext);

-- BOMs: headers and their items (CHILD_BOM_ID: the BOM of a sub-assembly item).
CREATE TABLE BOM_HDR (
  BOM_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, PARENT_PART_ID int, BOM_CATEGORY_ID int, BOM_STATUS int NOT NULL DEFAULT 0,
  BOM_ALT int NOT NULL DEFAULT 1, IS_VARIANT int NOT NULL DEFAULT 0, BOM_USAGE_ID int NOT NULL DEFAULT 0, BOM_GROUP_ID int, ORDER_ID int,
  PLANT_ID citext, QTY numeric(18,3) NOT NULL DEFAULT 1, INT_REV_NO int NOT NULL DEFAULT 0, STD_BOM_ID int, STD_BOM_INT_REV_NO int,
  CREATED_BY citext, CREATED_ON timestamp, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp);
CREATE TABLE BOM (
  ITEM_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, BOM_ID int NOT NULL, SL_NO int, CHILD_PART_ID int, CHILD_BOM_ID int,
  QTY numeric(18,3) NOT NULL DEFAULT 1, ITEM_INDICATOR int NOT NULL DEFAULT 0, STD_BOM_ITEM_ID int, ORDER_ID int);
-- Releases a customer BOM (and its sub-assembly BOMs) whose items all came from a standard BOM.
-- Returns the number of BOM headers released.
CREATE FUNCTION RELEASEBOMHAVINGONLYSTDITEMS(p_bom_id int) RETURNS int LANGUAGE plpgsql AS $$
DECLARE
  n int := 0;
  r record;
BEGIN
  FOR r IN SELECT DISTINCT CHILD_BOM_ID FROM BOM WHERE BOM_ID = p_bom_id AND CHILD_BOM_ID > 0 AND CHILD_BOM_ID <> p_bom_id LOOP
    n := n + RELEASEBOMHAVINGONLYSTDITEMS(r.CHILD_BOM_ID);
  END LOOP;
  IF EXISTS (SELECT 1 FROM BOM WHERE BOM_ID = p_bom_id)
     AND NOT EXISTS (SELECT 1 FROM BOM WHERE BOM_ID = p_bom_id AND STD_BOM_ITEM_ID IS NULL) THEN
    UPDATE BOM_HDR SET BOM_STATUS = 1 WHERE BOM_ID = p_bom_id AND BOM_STATUS <> 1; -- 1: BOM_Status.RELEASED
    IF FOUND THEN n := n + 1; END IF;
  END IF;
  RETURN n;
END $$;

-- Custom characteristics: classes per object type (CustomPropertyTools), definitions and values.
CREATE TABLE CHAR_MSTR (CH_ID int PRIMARY KEY, CAPTION citext);
CREATE TABLE CLASS_MSTR (CL_ID int PRIMARY KEY, CL_DESCR citext);
CREATE TABLE CLASS_CHAR_MSTR (CL_ID int NOT NULL, CH_ID int NOT NULL, PRIMARY KEY (CL_ID, CH_ID));
CREATE TABLE OBJ_TYPE_CLASS (CL_ID int NOT NULL, TSKTYP_ID int, DOCTYP_CODE citext, ORDTYP_ID int, PARTGROUP_CODE citext);
CREATE TABLE CUSTOM_OBJ_TYPE_CLASS_LINK (O_C_LINK_ID int, CLASS_ID int, OBJ_TYPE int);
CREATE TABLE CUSTOM_CHAR_MSTR (CHAR_ID int PRIMARY KEY, CHAR_NAME citext, DATA_TYPE int, TABLE_ID int, LOV_TYPE int);
CREATE TABLE CUSTOM_OBJECT_TYPE_CHAR_LINK (CHAR_ID int NOT NULL, OBJECT_TYPE int NOT NULL, FIELD_NAME citext NOT NULL);
-- A part's characteristic values per revision: one column per characteristic, named by
-- CUSTOM_OBJECT_TYPE_CHAR_LINK.FIELD_NAME (OBJECT_TYPE 2), added when the characteristic is set up.
CREATE TABLE CUSTOM_PART_CHAR_DETAILS (OBJECT_ID int NOT NULL, OBJECT_REV_NO int NOT NULL, OBJECT_TYPE int NOT NULL DEFAULT 2,
  PRIMARY KEY (OBJECT_ID, OBJECT_REV_NO, OBJECT_TYPE));
