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
  MOBILE citext, DEFAULT_SERVER_ID int, LOG_ON_DEF_SVR_ONLY int DEFAULT 0, CALENDAR_ID int, EMAIL_ID citext);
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
  ORDER_TYPE_ID int, GENO_KEY int, START_DATE timestamp, END_DATE timestamp, CUSTOMER citext, ORDER_STATUS int NOT NULL DEFAULT 0, PROJECT_MANAGER citext, PM_DESIGNATION citext, AGING_DAYS int, ORDER_VIEW_ALL_RESOURCES int NOT NULL DEFAULT 0, MAN_HOUR_RATE numeric(18,2), DEAD_LINE_ORDER int NOT NULL DEFAULT 0, REOPEN_REMARKS citext, REOPENED_BY citext, REOPENED_ON timestamp);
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

-- Part "tools13": projects (orders), parts, BOMs, custom characteristics ------------------------------
-- Projects.
CREATE TABLE ORDER_RESOURCES (ORDER_ID int NOT NULL, LOGIN_NAME citext NOT NULL, PRIMARY KEY (ORDER_ID, LOGIN_NAME));
CREATE TABLE ORDER_VIEW_RESOURCES (ORDER_ID int NOT NULL, LOGIN_NAME citext NOT NULL, PRIMARY KEY (ORDER_ID, LOGIN_NAME));
CREATE TABLE ORDER_RES_GROUP (ORDER_ID int NOT NULL, USER_GROUP_ID int NOT NULL, LOGIN_NAME citext NOT NULL, PRIMARY KEY (ORDER_ID, USER_GROUP_ID, LOGIN_NAME));
CREATE TABLE ORDER_TYPE (ORDER_ID int NOT NULL, ORDER_TYPE_ID int NOT NULL, PRIMARY KEY (ORDER_ID, ORDER_TYPE_ID));
CREATE TABLE ORDER_SYSTEM_RESOURCES (ORD_SYS_ID int NOT NULL, LOGIN_NAME citext NOT NULL, USER_GROUP_ID int NOT NULL);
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

-- Plants (frmAssignPlantToUser, the grid stand-in's test dialog) -------------------------------------------
CREATE TABLE PLANT_MASTER (PLANT_ID serial PRIMARY KEY, PLANT_CODE citext, PLANT_DESC citext);
-- The user's default plant (1) among the plants assigned to the login.
ALTER TABLE USER_PLANTS ADD COLUMN IS_DEFAULT int DEFAULT 0;
-- mail12: the mail queue (Nucleus_GateWay.cMail), mail settings and templates (MailTools) ----------------------
-- A user who may get no external mail.
ALTER TABLE USER_MSTR ADD COLUMN DENY_EXT_MAIL int DEFAULT 0;
-- A mail queued by cMail (the internal mail, MAIL_BOX of tools13, from FROM_USER on MAIL_DATE) with its recipients and
-- attached documents; EXT_STATUS: 1 sent by SMTP, 0 no recipient with an address, -1 failed (EXT_REMARKS). Mails of one
-- bulk call share BATCH_MAIL_ID.
CREATE SEQUENCE MAIL_BATCH_SEQ;
ALTER TABLE MAIL_BOX ADD COLUMN BATCH_MAIL_ID int, ADD COLUMN PRIORITY int, ADD COLUMN EXT_MAIL_TYPE int, ADD COLUMN EXT_STATUS int,
  ADD COLUMN EXT_REMARKS citext, ADD COLUMN EXT_SENT_ON timestamp;
CREATE TABLE MAIL_BOX_RECIPIENTS (RECIPIENT_ID serial PRIMARY KEY, MAIL_ID int NOT NULL, LOGIN_NAME citext, EXTERNAL_MAIL_ID citext,
  MAIL_MODE int NOT NULL DEFAULT 0, READ_STATUS int NOT NULL DEFAULT 0);
CREATE TABLE MAIL_BOX_ATTACHMENTS (MAIL_ID int NOT NULL, IDOC_ID int, REV_NO int, DOC_ASSODOC int);
-- The system's mail switches (one row) and the font of mail bodies.
CREATE TABLE CONFIG_MAIL (ALLOW_INTERNAL_MAIL int DEFAULT 1, ALLOW_EXTERNAL_MAIL int DEFAULT 1, ALLOW_SMS int DEFAULT 0,
  SEND_MAIL_THROUGH_OUTLOOK int DEFAULT 0, SEND_OUTLOOK_MAIL_IMMEDIATELY int DEFAULT 0, SEND_OUTLOOK_MAIL_LATER int DEFAULT 0,
  MAIL_FONT citext, MAIL_FONT_STYLE citext, MAIL_FONT_SIZE citext);
-- Per sender and operation: may the user send external (SEND_MAIL_USER) and internal (SEND_INTR_MAIL_USER) mail.
CREATE TABLE CONFIG_EXTERNAL_MAIL (LOGIN_NAME citext NOT NULL, OPERATION_ID int NOT NULL, SEND_MAIL_USER int DEFAULT 1, SEND_INTR_MAIL_USER int DEFAULT 1);
-- External mail per operation: system-wide and per user.
CREATE TABLE MAIL_SETTINGS_SYS (OPERATION_ID int PRIMARY KEY, ENABLE_EXT_MAIL int DEFAULT 1);
CREATE TABLE MAIL_SETTINGS_USR (LOGIN_NAME citext NOT NULL, OPERATION_ID int NOT NULL, ENABLE_EXT_MAIL int DEFAULT 1);
-- Fixed mail texts (11290021: the mail to a new user).
CREATE TABLE MAIL_TEMPLATE_DEFAULT (TEMPLATE_DEFAULT_ID int PRIMARY KEY, SUBJECT citext, MESSAGE citext);
-- Mail templates of transmittals, submittals and correspondence: subject and header text with <<placeholders>>, and
-- the fields (<<Insert Table>>) of the document table, in SLNO order; which template a transmittal type and
-- operation use, per type or per project; the sort fields of the document table.
CREATE TABLE TRANS_MAIL_TMPL_MSTR (TRANS_MAIL_TMPL_ID serial PRIMARY KEY, CODE citext, DESCRIPTION citext, SUBJECT citext, HEADER_MESSGE citext, CATEGORY int);
CREATE TABLE TRANS_MAIL_TMPL_FIELD_DTLS (FIELD_ID serial PRIMARY KEY, FIELD_CAPTION citext, FIELD_NAME citext, COLUMN_LENGTH int);
CREATE TABLE TRANS_MAIL_TMPL_DTLS (TRANS_MAIL_TMPL_ID int NOT NULL, FIELD_ID int NOT NULL, SLNO int, ALIGNMENT int);
CREATE TABLE TYPE_MAIL_TEMP_DTLS (TRANS_TYPE_ID int NOT NULL, OPERATION_ID int NOT NULL, MAIL_TMPL_ID int);
CREATE TABLE ORDER_TRANS_TYPE_MAIL_TMPL (ORDER_ID int NOT NULL, TRANS_TYPE_CODE citext NOT NULL, OPERATION_ID int NOT NULL, MAIL_TMPL_ID int);
CREATE TABLE MAIL_TEMP_MAPP_ORDER (TEMPLATE_ID int NOT NULL, FIELD_NAME citext NOT NULL, SORT_ORDER int);
-- A task plan's own mail on an event (MAIL_EVENT 0: task scheduled).
CREATE TABLE ALRARO_NOTIFICATION_CONTENTS (ALRARO_ID int NOT NULL, MAIL_EVENT int NOT NULL, MAIL_SUBJECT citext, MAIL_MESSAGE citext);

-- The logins of a list "A,B,C" (split at the separator) with their place in it.
CREATE FUNCTION fnGetCustomTableUserName(p_list text, p_separator text) RETURNS TABLE (ITEM citext, SLNO int) LANGUAGE sql IMMUTABLE AS $$
  SELECT trim(t.item)::citext, t.n::int FROM unnest(string_to_array(p_list, p_separator)) WITH ORDINALITY AS t(item, n) WHERE trim(t.item) <> '' $$;

-- The text with its <<placeholders>> (also as the HTML editor writes them, &lt&lt...&gt&gt) filled with the properties
-- of the object. MAPPING_MASTER names them: FIELD_NAME_DISPLAY is the placeholder, FIELD_NAME a column or expression
-- over TABLE_NAME, read at the object's row (the routing's for WF_RUN_ROUTING_HISTORY). p_object_type is a table code
-- (DOC, TSK, ...) or a number (Nucleus_Objects or MAPPING_MASTER's OBJECT_TYPE). Unknown placeholders stay.
CREATE FUNCTION MAIL_MESSAGEINTERPRET(p_text text, p_object_id int, p_object_type text, p_kind text DEFAULT 'MESSAGE',
  p_server_id int DEFAULT 0, p_routing_id int DEFAULT 0, p_routing_sub_id int DEFAULT 0) RETURNS TABLE (MESSAGE text) LANGUAGE plpgsql STABLE AS $$
DECLARE
  v_type int; v_text text := COALESCE(p_text, ''); r record; v_key text; v_value text;
BEGIN
  v_type := CASE upper(trim(p_object_type)) WHEN 'DOC' THEN 0 WHEN 'TSK' THEN 1 WHEN 'PRT' THEN 2 WHEN 'CR' THEN 3 WHEN 'DCR' THEN 3
    WHEN 'BOM' THEN 8 WHEN 'TRN' THEN 13 ELSE NULL END;
  IF v_type IS NULL AND trim(p_object_type) ~ '^-?[0-9]+$' THEN
    v_type := CASE trim(p_object_type)::int WHEN 50 THEN 3 WHEN 52 THEN 8 WHEN 53 THEN 13 ELSE trim(p_object_type)::int END;
  END IF;
  FOR r IN SELECT DISTINCT TABLE_NAME::text AS TNAME, FIELD_NAME::text AS FNAME, FIELD_NAME_DISPLAY::text AS CAPTION FROM MAPPING_MASTER
           WHERE OBJECT_TYPE = v_type AND COALESCE(FIELD_NAME_DISPLAY, '') <> '' LOOP
    IF strpos(v_text, '<<' || r.CAPTION || '>>') = 0 AND strpos(v_text, '&lt&lt' || r.CAPTION || '&gt&gt') = 0 THEN CONTINUE; END IF;
    v_key := CASE upper(r.TNAME) WHEN 'DOC_INFO' THEN 'IDOC_ID' WHEN 'ALRARO_DETAILS' THEN 'TASK_ID' WHEN 'ALRARO_HEADER' THEN 'ALRARO_ID'
      WHEN 'PART_MASTER' THEN 'PART_ID' WHEN 'BOM_HDR' THEN 'BOM_ID' WHEN 'DCR_MST' THEN 'DCR_ID' WHEN 'DCN_MST' THEN 'DCN_ID'
      WHEN 'CR_MST' THEN 'CR_ID' WHEN 'TRANSMITTAL_MST' THEN 'TRANS_ID' WHEN 'DOC_CORRESPONDENCE' THEN 'CORR_ID'
      WHEN 'WF_RUN_ROUTING_HISTORY' THEN 'ROUTING_ID' ELSE NULL END;
    IF v_key IS NULL THEN CONTINUE; END IF;
    EXECUTE format('SELECT (%s)::text FROM %s WHERE %s = $1 LIMIT 1', r.FNAME, r.TNAME, v_key) INTO v_value
      USING CASE WHEN upper(r.TNAME) = 'WF_RUN_ROUTING_HISTORY' THEN p_routing_id ELSE p_object_id END;
    v_text := replace(replace(v_text, '<<' || r.CAPTION || '>>', COALESCE(v_value, '')), '&lt&lt' || r.CAPTION || '&gt&gt', COALESCE(v_value, ''));
  END LOOP;
  RETURN QUERY SELECT v_text;
END $$;

-- users6: users and groups administration (frmBasicDetails, frmGroups, frmGroupList, calendars, issue 6) -----------------
-- Groups: the type flags frmAddNewGroup sets, the last editor, the notification calendar; members and their primary group;
-- the administrators of a group (USER_GROUP_ACCESS).
ALTER TABLE USER_GROUP_MSTR ADD COLUMN IS_HOD int DEFAULT 0, ADD COLUMN IS_PM int DEFAULT 0, ADD COLUMN IS_PE int DEFAULT 0,
  ADD COLUMN IS_TC int DEFAULT 0, ADD COLUMN IS_VCA int DEFAULT 0, ADD COLUMN IS_SEC int DEFAULT 0, ADD COLUMN IS_VEND int DEFAULT 0,
  ADD COLUMN IS_CUST int DEFAULT 0, ADD COLUMN IS_CONS int DEFAULT 0, ADD COLUMN IS_OU int DEFAULT 0, ADD COLUMN LAST_EDITED_BY citext,
  ADD COLUMN LAST_EDITED_ON timestamp, ADD COLUMN SRV_ID int, ADD COLUMN CALENDAR_ID int;
ALTER TABLE USERS_IN_GROUP ADD COLUMN IS_PRIMARY int DEFAULT 0;
CREATE TABLE USER_GROUP_ACCESS (GROUP_CODE int NOT NULL, LOGIN_NAME citext NOT NULL);
-- One-row counters that Tools.GetNextID moves on.
CREATE TABLE SYS_COUNTERS (NEXT_GROUP_CODE int, NEXT_LOGIN_ID int);
CREATE TABLE COUNTERS_MASTER (NEXT_USER_AUTHENTICATION_ID int);
-- Working calendars (frmCalendarUserList picks one for a user or a group).
CREATE TABLE CALENDAR_MASTER (CALENDAR_ID serial PRIMARY KEY, CALENDAR_NAME citext NOT NULL);
-- Project rights on a genealogy node (OBJECT_TYPE 5: project) for a user and for a group; a project resource's edit right.
CREATE TABLE SEC_GENEALOGY_USER (GENO_KEY int NOT NULL, OBJECT_TYPE int NOT NULL, LOGIN_NAME citext NOT NULL, CAN_EDIT int DEFAULT 0);
CREATE TABLE SEC_GENEALOGY_USER_GRP (GENO_KEY int NOT NULL, OBJECT_TYPE int NOT NULL, USER_GROUP_ID int NOT NULL, CAN_EDIT int DEFAULT 0);
ALTER TABLE ORDER_RESOURCES ADD COLUMN EDIT_PROJECT int DEFAULT 0;
