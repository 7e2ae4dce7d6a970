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

-- Login (frmLogin, Shared.Tools.Login, Nucleus_GateWay AccessControl/*) -------------------------------
CREATE TABLE SYS_CONFIG (
  ALLOW_SEL_CONNECTION int DEFAULT 0, ALLOW_LOGIN_WITH_EMAIL int DEFAULT 0, ALLOW_LOGIN_WITH_MOBILE_NO int DEFAULT 0,
  TASK_SECURITY int DEFAULT 0, ENABLE_ERR_LOG int DEFAULT 0, DISABLE_PRINT_SCREEN int DEFAULT 0, LIC_MODE citext,
  IS_STRONG_PWD int DEFAULT 0, MAINTENANCE_MODE int DEFAULT 0, CUSTOM_LOV_DISPLAY_STYLE int DEFAULT 0,
  MAX_FILE_SIZE_ALLOWED bigint DEFAULT 0, PRIVACY_POLICY citext);
CREATE TABLE SERVER_MST (
  SERVER_ID serial PRIMARY KEY, SERVER_DESC citext, SERVER_URL citext, EXT_SERVER_URL citext, WEB_API_SERVER_URL citext,
  WEB_API_SERVER_EXTERNAL_URL citext, INTERNAL_ATOM_URL citext, EXTERNAL_ATOM_URL citext, DISABLED int DEFAULT 0);
CREATE TABLE USER_MSTR (
  LOGIN_ID int, USER_ID serial UNIQUE, LOGIN_NAME citext PRIMARY KEY, USER_NAME citext, PASSWORD citext, TEMP_PASSWORD citext,
  VALID_FROM timestamp, VALID_TO timestamp, USERDISABLED int DEFAULT 0, ENABLE_PROJ_SECURITY int DEFAULT 0,
  SHOW_PROJ_INDEPENDENT_DOCS int DEFAULT 0, MAIL_INTERVEL int, IS_VIP_USER int DEFAULT 0, ORIGIN_CODE citext,
  PWD_LAST_EDITED_ON timestamp, SHOW_PERSONAL_FOLDER_ONLY int DEFAULT 0, SHOW_WRENCH_ENTERPRISE int DEFAULT 1,
  SHOW_PERSONAL_FOLDER int DEFAULT 1, SHOW_WS int DEFAULT 1, SHOW_TRANSMITTAL int DEFAULT 1, SHOW_DOC_SEARCH int DEFAULT 1,
  SHOW_PART_SEARCH int DEFAULT 1, SHOW_BOM_SEARCH int DEFAULT 1, SHOW_DASH_BOARD int DEFAULT 1, SHOW_CUSTOM_REPORT int DEFAULT 1,
  SHOW_CONTROL_PANEL int DEFAULT 1, SHOW_GENEALOGY int DEFAULT 1, SHOW_UTILITIES int DEFAULT 1, EXT_MAIL_ID citext,
  MOBILE citext, DEFAULT_SERVER_ID int, LOG_ON_DEF_SVR_ONLY int DEFAULT 0, CALENDAR_ID int);
CREATE TABLE USER_PLANTS (LOGIN_NAME citext, PLANT_ID int);
CREATE TABLE USER_AUTHENTICATION_DETAILS (
  USER_AUTHENTICATION_ID int, USER_ID int, LOGIN_NAME citext, DOMAIN_MACID citext, WINDOWS_USER_NAME citext);
CREATE TABLE PASSWORD_POLICIES (
  PWD_EXPIRY_DAYS int DEFAULT 0, MIN_PWD_LENGTH int DEFAULT 0, MIN_UPPER_CASE int DEFAULT 0, MIN_LOWER_CASE int DEFAULT 0,
  MIN_NUMERIC int DEFAULT 0, MIN_SPECIAL_CHAR int DEFAULT 0, DISPLAY_POLICIES citext);
CREATE TABLE ORG_STRUCTURE (ORG_KEY int);
CREATE TABLE CONFIG_DOC (ENABLE_PUBLISHING int DEFAULT 0, SHOW_UPLOAD_MANAGER int DEFAULT 0);
CREATE TABLE CONFIG_INTEGRATION (
  INTEGRATE_PART int DEFAULT 0, INTEGRATE_BOM int DEFAULT 0, INTEGRATE_CBS int DEFAULT 0, INTEGRATE_BLOG int DEFAULT 0,
  INTEGRATE_DASHBOARD int DEFAULT 0, INTEGRATE_FACTORYORDER int DEFAULT 0, INTEGRATE_PDFVIEWER int DEFAULT 0,
  CONTENT_SEARCH int DEFAULT 0, INTEGRATE_WRENCH_DRIVE int DEFAULT 0);
CREATE TABLE TIMESHEET_CONFIG (IS_DURATION_MANDATORY int DEFAULT 0);
CREATE TABLE DAILY_PEAKUSAGE (LOG_DATE timestamp, PEAK_USAGE int);
-- A session: LOGIN_DETAILS (the gateway's LOGIN_ID and TOKEN) and its USER_LOG row.
CREATE TABLE LOGIN_DETAILS (
  LOGIN_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, LOGIN_NAME citext, SERVER_ID int, LOGIN_DATE timestamp,
  LAST_ACCESS_TIME timestamp, TOKEN citext);
CREATE TABLE USER_LOG (
  LOG_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, LOGIN_NAME citext, SERVER_ID int, SRV_LOGIN_ID int,
  MACHINE_NAME citext, IP_ADDRESS citext, LOGIN_ON timestamp, LOGOUT_ON timestamp);
CREATE TABLE USER_GROUP_MSTR (GROUP_CODE int PRIMARY KEY, GROUP_DESC citext);
CREATE TABLE USERS_IN_GROUP (GROUP_CODE int, LOGIN_NAME citext);
CREATE TABLE MAPPING_MASTER (OBJECT_TYPE int, TABLE_NAME citext, FIELD_NAME citext, FIELD_NAME_DISPLAY citext);
CREATE TABLE FORM_LABELS (FORM_ID int, CONTROL_NAME citext, CAPTION citext);
CREATE TABLE GUI_CUSTOMISATION (ASSEMBLY_NAME citext, FORM_NAME citext, CONTROL_NAME citext, CAPTION citext, IS_VISIBLE int);
-- 1 where the login (or the e-mail id / mobile number the flags allow) is ADMIN or in the group ADMIN, else 0.
CREATE FUNCTION Security_Tools_GetAdminAccess(text, int, int, text) RETURNS TABLE (ADMIN_ACCESS int) LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN EXISTS (SELECT 1 FROM USER_MSTR U WHERE (U.LOGIN_NAME = $1::citext OR ($2 = 1 AND U.EXT_MAIL_ID = $1::citext)
      OR ($3 = 1 AND U.MOBILE = $1::citext)) AND (U.LOGIN_NAME = 'ADMIN' OR EXISTS (SELECT 1 FROM USERS_IN_GROUP G
      INNER JOIN USER_GROUP_MSTR M ON M.GROUP_CODE = G.GROUP_CODE WHERE G.LOGIN_NAME = U.LOGIN_NAME AND M.GROUP_DESC = 'ADMIN')))
    THEN 1 ELSE 0 END $$;

-- Gateway suite classes (FileManager, cUtilities cache, CacheManager, CSecurity) ---------------------------
-- The vault's index: one row per stored file; VAULT_PATH is the file's copy in the vault folder.
CREATE TABLE FILE_INDEX (
  FILE_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, ORIGINAL_F_NAME citext, FILE_TYPE citext, DOC_TYPE int,
  VAULT_PATH citext, SERVER_ID int, UPLOAD_STATUS int, PDF_CREATION_STATUS int DEFAULT 0, IDOC_ID int, VERSION_NO int,
  INT_REV_NO int, CREATED_BY citext, CREATED_ON timestamp, COUT_BY citext, COUT_ON timestamp, COUT_PATH citext,
  COUT_PC citext, COUT_MCID citext, COUT_COMMENT citext, CIN_PATH citext, CIN_COMMENT citext);
-- A user's remembered settings (cUtilities.CreateCache / GetCacheDetails).
CREATE TABLE USER_CACHE_DETAILS (
  LOGIN_NAME citext, CACHE_TYPE int, CACHE_ITEM_TYPE int, CACHE_ITEM_ID citext DEFAULT '', CACHE_VALUE citext,
  LAST_EDITED_ON timestamp, PRIMARY KEY (LOGIN_NAME, CACHE_TYPE, CACHE_ITEM_TYPE, CACHE_ITEM_ID));
-- The version of each master that sessions keep in memory (Shared.CacheManager).
CREATE TABLE CACHE_VERSION (CACHE_NAME citext PRIMARY KEY, VERSION_NO int, LAST_EDITED_ON timestamp);
-- The rights on a secured object, one row per group and right (a SecurityAccess name); an object without rows is open.
CREATE TABLE OBJECT_SECURITY (OBJECT_TYPE int, OBJECT_ID int, GROUP_CODE int, ACCESS_RIGHT citext);

-- pickers: master lists of the Search pickers and the message settings of the dialogs -------------------
CREATE TABLE ORDER_TYPE_MSTR (ORDER_TYPE_ID serial PRIMARY KEY, ORDER_TYPE_DESC citext NOT NULL);
CREATE TABLE ORDER_MASTER (
  ORDER_ID serial PRIMARY KEY, ORDER_NO citext NOT NULL, ORDER_DESCRIPTION citext, ORDER_SHORT_DESCRIPTION citext,
  ORDER_TYPE_ID int, GENO_KEY int, START_DATE timestamp, END_DATE timestamp);
CREATE TABLE ORDER_AREA (ORD_AREA_ID serial PRIMARY KEY, ORDER_ID int, AREACODE_ID int, AREA_CODE citext NOT NULL, AREA_DESC citext);
CREATE TABLE PART_GROUP_MSTR (GROUP_ID serial PRIMARY KEY, GROUP_CODE citext NOT NULL, GROUP_DESC citext);
CREATE TABLE ORDER_SYSTEM (ORD_SYS_ID serial PRIMARY KEY, ORDER_ID int, SYSTEM_CODE citext NOT NULL, PART_ID int);
CREATE TABLE PART_TYPE_MASTER (PART_TYPE_CODE citext PRIMARY KEY, PART_TYPE_DESC citext);
-- Origins: the four masters share one id sequence, so ORIGIN lists them with unique ORIGIN_IDs.
CREATE SEQUENCE ORIGIN_ID_SEQ;
CREATE TABLE DOC_ORG_MSTR (ID int PRIMARY KEY, CODE citext NOT NULL, DESCR citext, IS_DEFAULT int NOT NULL DEFAULT 0);
CREATE TABLE CUSTOMER_MSTR (ORIGIN_ID int PRIMARY KEY DEFAULT nextval('ORIGIN_ID_SEQ'), CUSTOMER_CODE citext NOT NULL UNIQUE, NAME citext);
CREATE TABLE VENDOR_HDR_MST (ORIGIN_ID int PRIMARY KEY DEFAULT nextval('ORIGIN_ID_SEQ'), VENDOR_CODE citext NOT NULL UNIQUE, VENDOR_NAME citext);
CREATE TABLE OTHUNIT_HDR_MSTR (ORIGIN_ID int PRIMARY KEY DEFAULT nextval('ORIGIN_ID_SEQ'), OTHER_UNIT_CODE citext NOT NULL UNIQUE, OTHER_UNIT_NAME citext);
CREATE TABLE DISCIPLINE_MSTR (ORIGIN_ID int PRIMARY KEY DEFAULT nextval('ORIGIN_ID_SEQ'), DISPLN_CODE citext NOT NULL UNIQUE, DISPLN_NAME citext);
-- ORIGIN: origin type 0 customer, 1 vendor, 2 other unit, 3 internal (discipline), as DOC_ORG_MSTR.ID.
CREATE VIEW ORIGIN AS
  SELECT M.ORIGIN_ID, 0 AS ORIGIN, T.DESCR AS ORIGIN_TYPE, M.CUSTOMER_CODE AS ORIGIN_CODE, M.NAME AS ORIGIN_NAME FROM CUSTOMER_MSTR M LEFT JOIN DOC_ORG_MSTR T ON T.ID = 0
  UNION ALL SELECT M.ORIGIN_ID, 1, T.DESCR, M.VENDOR_CODE, M.VENDOR_NAME FROM VENDOR_HDR_MST M LEFT JOIN DOC_ORG_MSTR T ON T.ID = 1
  UNION ALL SELECT M.ORIGIN_ID, 2, T.DESCR, M.OTHER_UNIT_CODE, M.OTHER_UNIT_NAME FROM OTHUNIT_HDR_MSTR M LEFT JOIN DOC_ORG_MSTR T ON T.ID = 2
  UNION ALL SELECT M.ORIGIN_ID, 3, T.DESCR, M.DISPLN_CODE, M.DISPLN_NAME FROM DISCIPLINE_MSTR M LEFT JOIN DOC_ORG_MSTR T ON T.ID = 3;
CREATE TABLE DOC_APR_REQ_CODES_MSTR (APR_REQ_CODE citext PRIMARY KEY, APR_REQ_DESC citext);
CREATE TABLE ASSOCIATION_PURPOSE (PURPOSE_ID serial PRIMARY KEY, ASSOC_PURPOSE citext NOT NULL);
CREATE TABLE TRANSMITTAL_TYPE_MSTR (TRANS_TYPE_ID serial PRIMARY KEY, TRANS_CODE citext NOT NULL, TRANS_DESC citext);
CREATE TABLE LIFECYCLE_STATUS_MASTER (STATUS_CODE citext PRIMARY KEY, STATUS_DESC citext);
CREATE TABLE INT_STAT_MSTR (INTR_STAT_ID serial PRIMARY KEY, INTR_STAT_CODE citext NOT NULL, INTR_STAT_DESC citext, REVISION_REQUIRED int, STAMP_FILE_ID int);
CREATE TABLE CR_CATEGORY_MSTR (CATEGORY_ID serial PRIMARY KEY, CATEGORY_DESCR citext NOT NULL);
CREATE TABLE GENEALOGY (
  GENO_KEY serial PRIMARY KEY, PARENT_GENO_KEY int, OBJECT int NOT NULL, OBJECT_CATEGORY int, LEVEL_NUMBER int, LEVEL_CODE citext,
  LEVEL_DESCRIPTION citext, GENEALOGY_STRING citext, GEN_STR_DISP_STYLE_CODE citext);
-- Last search texts of a user's search boxes (CommomSearch.SaveSearchCombo), per SearhModule.
CREATE TABLE SEARCH_COMBO_HISTORY (LOGIN_NAME citext NOT NULL, MODULE_ID int NOT NULL, SEARCH_TEXT citext NOT NULL, LAST_USED_ON timestamp NOT NULL);
-- A user's remembered answers of the message dialogs: one row per login, one column per question.
CREATE TABLE MESSAGE_SETTING (
  LOGIN_NAME citext PRIMARY KEY,
  ALRARO_DATE_VALIDATE int, PROJ_PLAN_TEPLATE int, PROJECT_PLAN_TEMPLATE int, ALERT_ON_FWD_ROUTE int, SAVE_TRAN_BY_RPT_ATTACH int,
  RESET_AUTO_SCH_DET_TASK int, RESET_AUTO_SCH_DET_ALRARO int, RESET_AUTO_SCH_DET_ON_DCR int, EDIT_ALRARO int, LOCK_ALRARO int,
  BLK_PRINT_MESS int, ALERT_PRED_INFO_FRM_TASK_DET int, ALERT_PRED_INFO_FRM_ALRARO int, DOC_REVOKE int, DOC_OBSOLETE int,
  DOC_RELEASE_MAIL int, DOC_UPDATION_MAIL int, ADD_DOC_MAIL int, CLIENTCOMMENT_ADD_OR_CHECKIN_MAIL int, REMOVE_TSK_RES_ON_FLUSH int,
  TSHT_MY int, TSHT_APPR int, SEND_MAIL_ON_CR_CREATION int, FASTTRACK_ASSIGN_WF int, PART_RELEASE_MAIL int, PART_CREATE_MAIL int,
  PART_APPROVE_MAIL int, BOM_COMPLETE_MAIL int, BOM_RELEASE_MAIL int, CAN_USE_NEW_REV_SER int, PART_RELEASE int,
  REVISE_TASK_ON_DOC_REVISE int, ADD_LINE_ITEM int, EXTEND_PART int, BOM_ACTION int, WARN_DOC_PREVIEW int,
  PERF_ADDITIONAL_OPERATION int, TRN_DOC_LCS_OVERRIDEN int, ALERT_ADDDOC_TO_RELEASE_TRANS int, CHECK_OUT_DOC_OVERWRITE int,
  TRANS_CHECK_IN_DELETE_FILES int, TRANS_CHECK_IN_OTHER_FILES int, PROMPT_SENT_OBJECT int, ASSIGN_UI_CN int, ASSIGN_UI_CR int,
  ASSIGN_UI_TSK int, ASSIGN_UI_DOC int, ASSIGN_UI_PART int, DOC_GENO_MSG int, TASK_RELATIONSHIP_WARNING int);
-- System / custom rules a smart folder of a type and subtype can be built on (frmSystemCriteria).
CREATE TABLE PF_SYSTEM_CRITERIA (
  SYS_CRITERIA_ID int PRIMARY KEY, SYS_CRITERIA_NAME citext NOT NULL, RULE_TYPE int NOT NULL DEFAULT 0, OBJECT_TYPE int NOT NULL, OBJECT_SUB_TYPE int);
CREATE TABLE USER_COST_DETAILS (USER_ID int NOT NULL, COST_PER_HR numeric(18,2) NOT NULL, WITH_EFFECT_FROM timestamp NOT NULL);
-- Project plan tasks (a task with PARENT_ID is under that task) and their rules, as the WBS and rule pickers read them.
CREATE TABLE ALRARO_DETAILS (TASK_ID serial PRIMARY KEY, ALRARO_ID int, PARENT_ID int, TASK_NAME citext, TASK_REVNO int);
CREATE TABLE ALRARO_TASK_RULES (RULE_ID int NOT NULL, TASK_ID int NOT NULL, TASK_REV_NO int, STAGE_NAME citext, SL_NO int, RULE_DESCRIPTION citext);
