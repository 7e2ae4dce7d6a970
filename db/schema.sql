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
-- 1 where the text is a number (digits, a sign, a decimal point), else 0 (numbering of client comment documents).
CREATE FUNCTION isnumeric(text) RETURNS int LANGUAGE sql IMMUTABLE AS $$ SELECT CASE WHEN $1 ~ '^\s*[-+]?([0-9]+\.?[0-9]*|\.[0-9]+)\s*$' THEN 1 ELSE 0 END $$;

-- Tables, by the part that brought them in -----------------------------------------------------------

-- Login (frmLogin, Shared.Tools.Login, Nucleus_GateWay AccessControl/*) -------------------------------
CREATE TABLE SYS_CONFIG (
  ALLOW_SEL_CONNECTION int DEFAULT 0, ALLOW_LOGIN_WITH_EMAIL int DEFAULT 0, ALLOW_LOGIN_WITH_MOBILE_NO int DEFAULT 0,
  TASK_SECURITY int DEFAULT 0, ENABLE_ERR_LOG int DEFAULT 0, DISABLE_PRINT_SCREEN int DEFAULT 0, LIC_MODE citext,
  IS_STRONG_PWD int DEFAULT 0, MAINTENANCE_MODE int DEFAULT 0, CUSTOM_LOV_DISPLAY_STYLE int DEFAULT 0,
  MAX_FILE_SIZE_ALLOWED bigint DEFAULT 0, PRIVACY_POLICY citext,
  -- Whether a task's check list must be complete before it closes (CloseTask).
  CHKLST_TOBE_COMPLETED int DEFAULT 0,
  -- Settings of documents.
  PERMENANT_DELETE_DOCUMENT int DEFAULT 0, PDF_SERVER_ID int, SHARED_DRIVE_PATH citext, SHARED_DRIVE_LETTER citext,
  DEFAULT_COMMENT_SHARE_TYPE int DEFAULT 0, GENO_SECURITY int, RECENT_ITEMS int DEFAULT 5, SYSTEM_VAULT_PATH citext,
  AUTHENTICATION_TYPE int DEFAULT 0,
  -- The calendar of correspondence reply dates where the project has none (DocumentTools.GetCorrespondanceReplyDate).
  CALENDAR_ID int,
  -- How list values are written (FORMAT_CUST_LOV 0 value, 1 description, 2 value(description), 3 description(value)).
  FORMAT_CUST_LOV int DEFAULT 0,
  -- Numbers shown with comma separators: the system default that a new user takes.
  USE_COMMA_SEPERATD_FOR_NUMERIC_VALUES int DEFAULT 0,
  -- The currency of costs; the project security default (0: a new user has project security and sees
  -- project-independent documents, 1: security only, 2: neither).
  CURRENCY_SYMBOL citext, PROJECT_SEC_BEHAVIOR int DEFAULT 2,
  -- Viewing and printing: the viewer (GetViewerServer) and the watermark texts per document status, with (WM_HDR_FTR 1)
  -- or without the printing user and time.
  VIEWER_TYPE int DEFAULT 0, WM_WIP citext, WM_RELESAED citext, WM_WF_COMPLETED citext, WM_APPROVED citext, WM_UNDER_REVISION citext,
  WM_OBSOLETE citext, WM_HDR_FTR int DEFAULT 0,
  -- A check-out goes to the linked file's source folder (1) where no other folder is set.
  CHECKOUT_TO_SOURCE int DEFAULT 0);
CREATE TABLE SERVER_MST (
  SERVER_ID serial PRIMARY KEY, SERVER_DESC citext, SERVER_URL citext, EXT_SERVER_URL citext, WEB_API_SERVER_URL citext,
  WEB_API_SERVER_EXTERNAL_URL citext, INTERNAL_ATOM_URL citext, EXTERNAL_ATOM_URL citext, DISABLED int DEFAULT 0,
  IS_PDF_SERVER int DEFAULT 0,
  -- The login's server for the network drive: the share and the drive letter to map it to.
  WRENCH_DRIVE_SHARED_PATH citext, WRENCH_DRIVE_LETTER citext,
  -- The server's addresses.
  SERVER_INTERNAL_IP citext, SERVER_EXTERNAL_IP citext);
CREATE TABLE USER_MSTR (
  LOGIN_ID int, USER_ID serial UNIQUE, LOGIN_NAME citext PRIMARY KEY, USER_NAME citext, PASSWORD citext, TEMP_PASSWORD citext,
  VALID_FROM timestamp, VALID_TO timestamp, USERDISABLED int DEFAULT 0, ENABLE_PROJ_SECURITY int DEFAULT 0,
  SHOW_PROJ_INDEPENDENT_DOCS int DEFAULT 0, MAIL_INTERVEL int, IS_VIP_USER int DEFAULT 0, ORIGIN_CODE citext,
  PWD_LAST_EDITED_ON timestamp, SHOW_PERSONAL_FOLDER_ONLY int DEFAULT 0, SHOW_WRENCH_ENTERPRISE int DEFAULT 1,
  SHOW_PERSONAL_FOLDER int DEFAULT 1, SHOW_WS int DEFAULT 1, SHOW_TRANSMITTAL int DEFAULT 1, SHOW_DOC_SEARCH int DEFAULT 1,
  SHOW_PART_SEARCH int DEFAULT 1, SHOW_BOM_SEARCH int DEFAULT 1, SHOW_DASH_BOARD int DEFAULT 1, SHOW_CUSTOM_REPORT int DEFAULT 1,
  SHOW_CONTROL_PANEL int DEFAULT 1, SHOW_GENEALOGY int DEFAULT 1, SHOW_UTILITIES int DEFAULT 1, EXT_MAIL_ID citext,
  MOBILE citext, DEFAULT_SERVER_ID int, LOG_ON_DEF_SVR_ONLY int DEFAULT 0, CALENDAR_ID int, EMAIL_ID citext,
  -- A user who may get no external mail; the user's discipline.
  DENY_EXT_MAIL int DEFAULT 0, DISPLN_CODE citext,
  -- A user's choices for local copies: delete the local file after undoing a check-out (LOCAL_FILE_DELETION), after
  -- adding (ON_ADDING_DELETE_LOCAL_FILE), the default check-out and copy-out folders, what follows a single (S_COPY_OPT)
  -- and a bulk (M__COPY_OPT) copy out: 0 ask, 1 open the file, 2 open its folder, 3 nothing; the common folder of
  -- external references.
  LOCAL_FILE_DELETION int DEFAULT 0, ON_ADDING_DELETE_LOCAL_FILE int DEFAULT 0, DEFAULT_CHECK_OUT_PATH citext, S_COPY_OPT int DEFAULT 0,
  M__COPY_OPT int DEFAULT 0, DEFAULT_COPY_OUT_PATH citext, COMMON_XREF_LOCATION citext,
  -- Own preferences: the start module (an index of the preferences' list, or 'DashBoard') and the photo (FILE_INDEX).
  STARTUP_MODULE citext, IMAGE_FILE_ID int DEFAULT 0,
  -- Remembered choices that the clear-cache dialog resets.
  MAPP_TEMPLATE int DEFAULT 0, PURGE_XREF int DEFAULT 0, AUDIT_XREF int DEFAULT 0, PRT_GENO_KEY int DEFAULT 0, NO_TIME_LOGS int DEFAULT 25,
  -- The user's own signature image stamped on PDFs (0: none), and the stamp password.
  SIGN_FILE_ID int DEFAULT 0, STAMP_PASSWORD citext,
  -- A user's e-mail signature (Shared.CorrObjects).
  EMAIL_SIGNATURE citext,
  -- A user's basic and advanced details (frmBasicDetails, frmUserDetails): origin and discipline, designation, initials,
  -- address and phones, validity, the user's signature file (0: none), login rights, pop-up message, who made and last
  -- edited the user; IS_DELETED 1 for a deleted user.
  AD_USER_NAME citext, SRV_ID int, ORIGIN_ID int, DESIGNATION citext, INITIAL citext, WITH_VALID_FROM timestamp, DENY_SMS int DEFAULT 0,
  DENY_EXT_URL_ACCESS int DEFAULT 0, POP_MSG int DEFAULT 0, MESSAGE_TO_POP citext, STAFF_CODE citext, NATIONALITY citext, ADD1 citext,
  ADD2 citext, ADD3 citext, ADD4 citext, CITY citext, PIN citext, PHONE citext, MOBILE_NO citext, COUNTRY_CODE citext, FAX citext,
  SEC_ORDER_MANAGE int DEFAULT 0, SEC_ALRARO_MANAGE int DEFAULT 0, SEC_ALRARO_APPROVE int DEFAULT 0,
  USE_COMMA_SEPERATD_FOR_NUMERIC_VALUES int DEFAULT 0, IS_DELETED int DEFAULT 0, CREATED_BY citext, CREATED_ON timestamp,
  LAST_EDITED_BY citext, LAST_EDITED_ON timestamp,
  -- The views a new user gets (the task and document search view files) and the defaults of external references.
  ALRARO_VIEW_FILE_ID int, DOC_SEARCH_VIEW_FILE_ID int, XREF_GENO_KEY int, XREF_SHT_SIZE int,
  -- Users imported from a table (DocumentTools.AddUsers/UpdateUsers): the Windows domain a user came from.
  AD_DOMAIN_NAME citext,
  -- A user's choice of the Excel writer (1 with header and footer) for template properties (Synchronize_WriteAll).
  ENABLE_HEADER_FOOTER int DEFAULT 0);
CREATE TABLE USER_PLANTS (LOGIN_NAME citext, PLANT_ID int,
  -- The user's default plant (1) among the plants assigned to the login; the user's USER_ID.
  IS_DEFAULT int DEFAULT 0, USER_ID int);
CREATE TABLE USER_AUTHENTICATION_DETAILS (
  USER_AUTHENTICATION_ID int, USER_ID int, LOGIN_NAME citext, DOMAIN_MACID citext, WINDOWS_USER_NAME citext);
CREATE TABLE PASSWORD_POLICIES (
  PWD_EXPIRY_DAYS int DEFAULT 0, MIN_PWD_LENGTH int DEFAULT 0, MIN_UPPER_CASE int DEFAULT 0, MIN_LOWER_CASE int DEFAULT 0,
  MIN_NUMERIC int DEFAULT 0, MIN_SPECIAL_CHAR int DEFAULT 0, DISPLAY_POLICIES citext,
  -- How many of a user's last passwords a new one must differ from (frmChangePassword).
  DIFF_PREV_PASS_COUNT int DEFAULT 0);
CREATE TABLE ORG_STRUCTURE (ORG_KEY int);
CREATE TABLE CONFIG_DOC (ENABLE_PUBLISHING int DEFAULT 0, SHOW_UPLOAD_MANAGER int DEFAULT 0,
  -- The next id of a document, file or association (Tools.GetNextID, next_doc_id()).
  NEXT_DOC_ID int NOT NULL DEFAULT 1,
  -- The next durable id of an association added from a caller's row (DocumentTools.Add_Associated).
  NEXT_ASSO_ID int NOT NULL DEFAULT 1,
  -- The document level client comments are filed under where a document's own level names none.
  DEF_GENO_KEY_COMMENT int);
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
-- Groups: the notification calendar, the type flags frmAddNewGroup sets, the last editor; members (USER_ID the member's)
-- and their primary group.
CREATE TABLE USER_GROUP_MSTR (GROUP_CODE int PRIMARY KEY, GROUP_DESC citext, CALENDAR_ID int, IS_HOD int DEFAULT 0, IS_PM int DEFAULT 0,
  IS_PE int DEFAULT 0, IS_TC int DEFAULT 0, IS_VCA int DEFAULT 0, IS_SEC int DEFAULT 0, IS_VEND int DEFAULT 0, IS_CUST int DEFAULT 0,
  IS_CONS int DEFAULT 0, IS_OU int DEFAULT 0, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp, SRV_ID int);
CREATE TABLE USERS_IN_GROUP (GROUP_CODE int, LOGIN_NAME citext, IS_PRIMARY int DEFAULT 0, USER_ID int);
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
-- A document's id comes from CONFIG_DOC.NEXT_DOC_ID (Tools.GetNextID), also where a row is inserted without one.
CREATE FUNCTION next_doc_id() RETURNS int LANGUAGE sql VOLATILE AS $$
  UPDATE CONFIG_DOC SET NEXT_DOC_ID = NEXT_DOC_ID + 1 RETURNING NEXT_DOC_ID - 1 $$;
-- The vault's index: one row per stored file; VAULT_PATH is the file's copy in the vault folder. (The document a file
-- belongs to is in DOC_INFO, DOC_INFO_REV or DOC_INFO_ASSO: the code joins them to FILE_INDEX on FILE_ID.)
-- Who stored a file and when are STORED_BY / STORED_ON: CREATED_BY and CREATED_ON are the document's (SQL joining the
-- two tables names them without a table).
-- A file's id, and an association's DOC_ID_ASSO (DocumentTools takes it from Get_NextDocumentObjectID), come from the
-- document counter too: DocumentTools.GetDocumentType tells what an id is by the table it is found in.
CREATE TABLE FILE_INDEX (
  FILE_ID int PRIMARY KEY DEFAULT next_doc_id(), ORIGINAL_F_NAME citext, FILE_TYPE citext, DOC_TYPE int,
  VAULT_PATH citext, SERVER_ID int, UPLOAD_STATUS int, PDF_CREATION_STATUS int DEFAULT 0, STORED_BY citext, STORED_ON timestamp, COUT_BY citext, COUT_ON timestamp, COUT_PATH citext,
  COUT_PC citext, COUT_MCID citext, COUT_COMMENT citext, CIN_PATH citext, CIN_COMMENT citext,
  -- Files of the vault: kept encrypted, marked for the search index. A file's document, revision and version are read
  -- from DOC_INFO (the SQL joining DOC_INFO and FILE_INDEX names IDOC_ID, INT_REV_NO and VERSION_NO without a table).
  ENCRYPTED int DEFAULT 0, GENO_SECURED int,
  -- Where a linked file came from (a check-out may go back there).
  SOURCE_LOCATION citext);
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
  ORDER_TYPE_ID int, GENO_KEY int, START_DATE timestamp, END_DATE timestamp, CUSTOMER citext, ORDER_STATUS int NOT NULL DEFAULT 0, PROJECT_MANAGER citext, PM_DESIGNATION citext, AGING_DAYS int, ORDER_VIEW_ALL_RESOURCES int NOT NULL DEFAULT 0, MAN_HOUR_RATE numeric(18,2), DEAD_LINE_ORDER int NOT NULL DEFAULT 0, REOPEN_REMARKS citext, REOPENED_BY citext, REOPENED_ON timestamp,
  -- A project's calendar and the days a correspondence of high, medium and low priority waits for its reply.
  CALENDAR_ID int, AGEING_DAYS_HIGH int, AGEING_DAYS_MEDIUM int, AGEING_DAYS_LOW int,
  -- A project's completion (UpdateActualCompletion).
  PERCENTAGE_COMPLETED_ORDER numeric(18,4), REMARKS citext, SRV_ID int, DOC_REV_SERIES_ID int, LAST_EDITED_BY citext,
  LAST_EDITED_ON timestamp, MAIL_ID citext, MAIL_GENO_KEY int, PROJECT_ENQUIRY int, CUSTOMER_NAME citext);
CREATE TABLE ORDER_AREA (ORD_AREA_ID serial PRIMARY KEY, ORDER_ID int, AREACODE_ID int, AREA_CODE citext NOT NULL, AREA_DESC citext);
CREATE TABLE PART_GROUP_MSTR (GROUP_ID serial PRIMARY KEY, GROUP_CODE citext NOT NULL, GROUP_DESC citext);
CREATE TABLE ORDER_SYSTEM (ORD_SYS_ID serial PRIMARY KEY, ORDER_ID int, SYSTEM_CODE citext NOT NULL, PART_ID int);
CREATE TABLE PART_TYPE_MASTER (PART_TYPE_CODE citext PRIMARY KEY, PART_TYPE_DESC citext, PART_TYPE_ID int);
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
  ASSIGN_UI_TSK int, ASSIGN_UI_DOC int, ASSIGN_UI_PART int, DOC_GENO_MSG int, TASK_RELATIONSHIP_WARNING int,
  -- The remembered answers to locking and unlocking a plan for editing (EditorLockAlraro through ShowRememberMessage).
  MSG_ALL_USERS_FILE int DEFAULT 2, MSG_ALL_USERS_UNLOCK_FILE int DEFAULT 2,
  -- The remembered answers of the document prompts (1 yes, 0 no, 2 or none ask).
  MSG_REPAIR_DOC int DEFAULT 2, MSG_DOCUMENT_SAVE int DEFAULT 2, MSG_DOCUMENT_REVISE int DEFAULT 2, MSG_DOCUMENT_DELETE int DEFAULT 2,
  MSG_OBJECT_PRINT int DEFAULT 2, MSG_AUTOVUE_ANNOTATE int DEFAULT 2, MSG_ERROR_YES_BAR_NO int DEFAULT 2, MSG_IS_DRL int DEFAULT 2,
  MSG_IS_NOT_DRL int DEFAULT 2);
-- System / custom rules a smart folder of a type and subtype can be built on (frmSystemCriteria).
CREATE TABLE PF_SYSTEM_CRITERIA (
  SYS_CRITERIA_ID int PRIMARY KEY, SYS_CRITERIA_NAME citext NOT NULL, RULE_TYPE int NOT NULL DEFAULT 0, OBJECT_TYPE int NOT NULL, OBJECT_SUB_TYPE int);
CREATE TABLE USER_COST_DETAILS (USER_ID int NOT NULL, COST_PER_HR numeric(18,2) NOT NULL, WITH_EFFECT_FROM timestamp NOT NULL);
-- Project plan tasks (a task with PARENT_ID is under that task) and their rules, as the WBS and rule pickers read them.
CREATE TABLE ALRARO_DETAILS (TASK_ID serial PRIMARY KEY, ALRARO_ID int, PARENT_ID int, TASK_NAME citext, TASK_REVNO int DEFAULT 0,
  -- A task as the task jobs read and write it (see Tasks (ALRARO) below).
  TASK_CODE citext, GENO_KEY int, DOC_GENO_KEY int, PART_GENO_KEY int, STATUS int NOT NULL DEFAULT 0, FORECAST_START_DATE timestamp,
  FORECAST_FINISH_DATE timestamp, ACT_START_DATE timestamp, ACT_FINISH_DATE timestamp, ACT_START_DATE_MANUAL timestamp,
  ACT_FINISH_DATE_MANUAL timestamp, INTR_START_DATE timestamp, INTR_FINISH_DATE timestamp, FORCAST_DATE timestamp, MEETING_DATE timestamp,
  PLAN_START_DATE timestamp, PLAN_FINISH_DATE timestamp, BASELINE_START_DATE timestamp, BASELINE_FINISH_DATE timestamp,
  BASELINE_DURATION numeric(18,2), PERCENT_COMPLETED numeric(6,2) NOT NULL DEFAULT 0, WORK_PERCENT numeric(6,2),
  SCHEDULED_PERCENT numeric(6,2), REMARKS citext, WF_TEAM_ID int, PRIORITY int, STATUS_UPDATE_METHOD int,
  IS_MILESTONE int NOT NULL DEFAULT 0, IS_CUST_SCH int NOT NULL DEFAULT 0, IS_EXPORTABLE int, IS_DOCUMENTTASK int NOT NULL DEFAULT 0,
  IS_SUMMARY int NOT NULL DEFAULT 0, CUST_WEIGHTAGE numeric(18,4), BUDGETED_DURATION numeric(18,2), BUDGETED_COST numeric(18,2),
  KEY_TASK_ID int, CHECKLIST_ID int, DOC_ORGIN_CODE int, ORGIN_NAME_CODE citext, APR_REQ_CODE citext, DOC_NO citext, SHEET_NO citext,
  CLIENT_DOC_NO citext, VENDOR_DOC_NO citext, TASK_CHAR_GROUP_ID int, SYSTEM_ID int, AREACODE_ID int, APP_STATUS_CODE citext, REV_REQ int,
  CLIENT_REF citext, RECIVE_BACK_ON timestamp, IS_DELAYED int, TASK_LEVEL int, SLNO int, AUTO_SCH_OPTION int, CREATED_BY citext,
  CREATED_ON timestamp, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp, APPROVED_BY citext, APPROVED_ON timestamp, CLOSED_BY citext,
  CLOSED_ON timestamp, RELEASED_BY citext, RELEASED_ON timestamp);
CREATE TABLE ALRARO_TASK_RULES (RULE_ID int NOT NULL, TASK_ID int NOT NULL, TASK_REV_NO int DEFAULT 0, STAGE_NAME citext, SL_NO int, RULE_DESCRIPTION citext,
  -- Progress rules of a task: reaching a workflow stage (STAGE_NAME), an approval status (APP_STAT_CODE) or a
  -- lifecycle status (LCS_CODE) completes COMPLETION_PERCENTAGE of the task.
  RULE_SET_ID int, FORECAST_FINISH_DATE timestamp, ACT_FINISH_DATE timestamp, PLAN_FINISH_DATE timestamp,
  COMPLETION_PERCENTAGE numeric(6,2), APP_STAT_CODE citext, LCS_CODE citext);

-- Projects (orders), parts, BOMs, custom characteristics ------------------------------
-- Projects.
CREATE TABLE ORDER_RESOURCES (ORDER_ID int NOT NULL, LOGIN_NAME citext NOT NULL,
  -- A project resource's edit right.
  EDIT_PROJECT int DEFAULT 0, PRIMARY KEY (ORDER_ID, LOGIN_NAME));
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
CREATE TABLE WF_TEAM_STAGE_DET (WF_TEAM_ID int NOT NULL, STAGE_ID int NOT NULL, STAGE_NAME citext, PERCENT_COMP numeric(6,2),
  -- STAGE_TYPE 1 start, IS_COND conditional.
  IS_COND int DEFAULT 0, STAGE_TYPE int DEFAULT 0,
  -- Escalation of the stage (see WF_TEAM_ESCAL_USER).
  TIME_ALLOT numeric(18,2), ESC_MAIL_MODE int DEFAULT 0, ESC_MAIL_SUB citext, ESC_MAIL_MESS citext, FILTER_ESC_MAIL_USR_USING_PRJ int DEFAULT 0,
  FILTER_ESC_MAIL_GRP_USING_PRJ int DEFAULT 0,
  -- Whether the stage approves (APPROVAL_OF_STAGE 1 or 2), and its other approval settings.
  APPROVAL_OF_STAGE int, APPROVAL_OF_PARALLEL_STAGES int, ACCEPTED citext, REJECTED citext, MOREINFO citext, PRIMARY KEY (WF_TEAM_ID, STAGE_ID));
CREATE TABLE WF_TEAM_RES_DET (WF_TEAM_ID int NOT NULL, STAGE_ID int NOT NULL, LOGIN_NAME citext NOT NULL, GROUP_CODE int NOT NULL);
CREATE TABLE WF_TEAM_STAGE_RES_GROUP (WF_TEAM_ID int NOT NULL, STAGE_ID int NOT NULL, GROUP_CODE int NOT NULL);
-- Tasks (ALRARO) and documents, as far as project access and approval codes read them.
CREATE TABLE ALRARO_HEADER (ALRARO_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, ORDER_ID int,
  -- A plan as the task jobs read and write it (see Tasks (ALRARO) below).
  STATUS int NOT NULL DEFAULT 0,
  -- The plan's name (DocumentTools.ShowDocumentDeletionFailureHelp lists it with the task holding the document).
  ALRARO_NAME citext,
  ALRARO_REVNO int NOT NULL DEFAULT 0, EARNED_VALUE numeric(18,4), LOCKED_BY citext, LOCKED_ON timestamp, CREATED_BY citext,
  CREATED_ON timestamp, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp, SRV_ID int, APPROVED_BY citext, APPROVED_ON timestamp,
  CLOSED_BY citext, CLOSED_ON timestamp, REMARKS citext);
-- DOC_INFO: one row per document at its present revision (INT_REV_NO, VERSION_NO); its main file FILE_ID. DOC_STATUS
-- 0 work in progress, 1 released, 2 issued, 4 obsolete. IS_CHECKEDOUT mirrors FILE_INDEX.COUT_BY of the main file.
CREATE TABLE DOC_INFO (IDOC_ID int PRIMARY KEY DEFAULT next_doc_id(), DOC_NO citext, ORDER_ID int, GENO_KEY int, DOC_STATUS int NOT NULL DEFAULT 0,
  DOC_DESCRIPTION citext, SHEET_NO citext, CLIENT_DOC_NO citext, VENDOR_DOC_NO citext, INT_REV_NO int NOT NULL DEFAULT 0,
  APP_STAT_CODE citext, FILE_ID int, PERCENTAGE_COMPLETED_DOC int, EXT_AGENCY_TRN_NO citext, EXT_AGENCY_TRN_RCPT_DATE timestamp,
  DOC_ORIGIN_TYPE int, DOC_ORIGIN citext, RELEASED_BY citext, RELEASED_ON timestamp, VERSION_NO int NOT NULL DEFAULT 0, REV_NO_INDEX int,
  REV_NO_VALUE citext, SHEET_SIZE int, NO_OF_SHEETS int, SRV_ID int, REV_SERIES_ID int, FILE_COMPOSITION int DEFAULT 0,
  IS_CHECKEDOUT int NOT NULL DEFAULT 0, REV_REQ int, CLIENT_REF citext, RECIVE_BACK_ON timestamp, AUTOCAD_SPACE int, ASSOCIATION_STATUS int,
  LCS_CODE citext, INT_APPR_STATUS_CODE citext, APR_REQ_CODE citext, EXPECTED_RCPT_DATE timestamp, REV_REQ_INTERNAL int,
  IS_PUBLISHED int DEFAULT 0, TEMPLATE_ID int, USER_REV_SERIES_ID int, USER_REV_NO_VALUE citext, USER_REV_NO_STATUS int,
  END_OF_LIFE timestamp, OBSOLETE_BY citext, OBSOLETE_ON timestamp, STATUS_ON_OBSOLETE int, OBSOLETE_COMMENTS citext, REVOKED_BY citext,
  REVOKED_ON timestamp, REVOKE_COMMENTS citext, APPROVED_BY citext, APPROVED_ON timestamp, DOC_WF_TEAM_ID int, CREATED_BY citext,
  CREATED_ON timestamp, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp, IS_EMPTY_FILE int DEFAULT 0, FETCH_MODE int, FETCH_OPTION int,
  OVERRIDEN_BY citext,
  -- The transmittal a document revision went out with before, the document's system (ORDER_SYSTEM).
  PREV_TRANS_ID int, SYSTEM_ID int, USER_REV_NO_INDEX int);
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
  LAST_EDITED_BY citext, LAST_EDITED_ON timestamp, APPROVED_BY citext, APPROVED_ON timestamp, RELEASED_BY citext, RELEASED_ON timestamp,
  -- A part's revision as a task's revision copies it (TaskRevisedFromDCR reads PART_MASTER.INT_REV_NO).
  INT_REV_NO int NOT NULL DEFAULT 0,
  -- A part's revision series and index in it, its unit, shape, source and type (the template and watermark queries).
  REV_SERIES_ID int, INT_REV_NO_INDEX int DEFAULT 0, UOM_CODE citext, SHAPE_ID int, SOURCE_ID int, PART_TYPE_ID int);
CREATE TABLE PART_STATUS_HISTORY (PART_ID int NOT NULL, PART_REV_NO int NOT NULL, ACTION int NOT NULL, FROM_STATUS int, TO_STATUS int,
  COMMENTS citext, CHANGED_BY citext, CHANGED_ON timestamp);
CREATE TABLE PART_DOCUMENTS (PART_ID int NOT NULL, IDOC_ID int NOT NULL, LINK_TYPE int NOT NULL DEFAULT 0, PRIMARY KEY (PART_ID, IDOC_ID));
CREATE TABLE CONFIG_PART (REL_PART_ON_DOC_REL int);
CREATE TABLE CONFIG_ORDER (PROJ_REVISE_ON_LINE_ITEM_REVISION int);
-- The suite's own mail box: one row per recipient.
CREATE TABLE MAIL_BOX (MAIL_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, FROM_USER citext, TO_USER citext, SUBJECT citext,
  MESSAGE citext, OBJECT_TYPE citext, OBJECT_ID int, OPERATION_ID int, MAIL_DATE timestamp,
  -- A mail queued by cMail: EXT_STATUS 1 sent by SMTP, 0 no recipient with an address, -1 failed (EXT_REMARKS).
  -- Mails of one bulk call share BATCH_MAIL_ID (MAIL_BATCH_SEQ).
  BATCH_MAIL_ID int, PRIORITY int, EXT_MAIL_TYPE int, EXT_STATUS int, EXT_REMARKS citext, EXT_SENT_ON timestamp);
-- Change notices (CN) and change requests.
CREATE TABLE DCN_MST (DCN_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, DCN_REF_NO citext, DCN_STATUS int NOT NULL DEFAULT 0, IDOC_ID int,
  RAISED_BY citext, RAISED_ON timestamp, APPROVED_BY citext, APPROVED_ON timestamp, CANCELLED_BY citext, CANCELLED_ON timestamp, STATUS int,
  CHECKLIST_ID int, SERVER_ID int, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp, ADDED_FROM int, TASK_ID int, SUBMITTED_BY citext,
  SUBMITTED_ON timestamp, CR_ID int, REMARKS citext);
CREATE TABLE DCN_OBJECTS (DCN_ID int NOT NULL, OBJECT_ID int NOT NULL, OBJECT_TYPE int NOT NULL);
CREATE TABLE DCN_REQUEST_DET (DCN_ID int, REQUEST_ID int NOT NULL, REQUEST_BY citext, REQUEST_ON timestamp, LAST_EDITED_BY citext,
  LAST_EDITED_ON timestamp, ACCEPTED_BY citext, ACCEPTED_ON timestamp, DESC_OF_CHANGE_NEEDED citext, REASON_FOR_CHANGE citext,
  REQUEST_STATUS int, CAUSE_CODE citext, PRIORITY citext, REQUEST_REMARKS citext, OBJECT_ID int, OBJECT_TYPE int, AUTOCREATE int);
CREATE TABLE CR_REQUESTS (REQUEST_ID int PRIMARY KEY, CR_ID int, OBJECT_ID int, OBJECT_TYPE int);
CREATE TABLE WF_RUN (RUN_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, OBJECT_ID int, OBJECT_TYPE citext, WF_TEAM_ID int,
  STATUS int NOT NULL DEFAULT 0, GUIDED_UNGUIDED int);

-- BOMs: headers and their items (CHILD_BOM_ID: the BOM of a sub-assembly item).
CREATE TABLE BOM_HDR (
  BOM_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, PARENT_PART_ID int, BOM_CATEGORY_ID int, BOM_STATUS int NOT NULL DEFAULT 0,
  BOM_ALT int NOT NULL DEFAULT 1, IS_VARIANT int NOT NULL DEFAULT 0, BOM_USAGE_ID int NOT NULL DEFAULT 0, BOM_GROUP_ID int, ORDER_ID int,
  PLANT_ID citext, QTY numeric(18,3) NOT NULL DEFAULT 1, INT_REV_NO int NOT NULL DEFAULT 0, STD_BOM_ID int, STD_BOM_INT_REV_NO int,
  CREATED_BY citext, CREATED_ON timestamp, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp,
  -- The BOM's revision series (the template queries).
  REV_SERIES_ID int);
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
-- Classes of an object type's genealogy (OBJ_TYPE_ID); a characteristic's field name, size, mandatory flag and default value.
CREATE TABLE CUSTOM_OBJ_TYPE_CLASS_LINK (O_C_LINK_ID int, CLASS_ID int, OBJ_TYPE int, OBJ_TYPE_ID int, FIELD_OBJECT_TYPE int);
CREATE TABLE CUSTOM_CHAR_MSTR (CHAR_ID int PRIMARY KEY, CHAR_NAME citext, DATA_TYPE int, TABLE_ID int, LOV_TYPE int, FIELD_NAME citext,
  FIELD_SIZE int, DECIMAL_SIZE int, IS_MANDATORY int DEFAULT 0, DEFAULT_VALUE citext);
CREATE TABLE CUSTOM_OBJECT_TYPE_CHAR_LINK (CHAR_ID int NOT NULL, OBJECT_TYPE int NOT NULL, FIELD_NAME citext NOT NULL);
-- A part's characteristic values per revision: one column per characteristic, named by
-- CUSTOM_OBJECT_TYPE_CHAR_LINK.FIELD_NAME (OBJECT_TYPE 2), added when the characteristic is set up.
CREATE TABLE CUSTOM_PART_CHAR_DETAILS (OBJECT_ID int NOT NULL, OBJECT_REV_NO int NOT NULL, OBJECT_TYPE int NOT NULL DEFAULT 2,
  PRIMARY KEY (OBJECT_ID, OBJECT_REV_NO, OBJECT_TYPE));

-- Plants (frmAssignPlantToUser, the grid stand-in's test dialog) -------------------------------------------
CREATE TABLE PLANT_MASTER (PLANT_ID serial PRIMARY KEY, PLANT_CODE citext, PLANT_DESC citext);

-- The mail queue (Nucleus_GateWay.cMail), mail settings and templates (MailTools) ----------------------
-- A mail queued by cMail (the internal mail, MAIL_BOX, from FROM_USER on MAIL_DATE) with its recipients and
-- attached documents; EXT_STATUS: 1 sent by SMTP, 0 no recipient with an address, -1 failed (EXT_REMARKS). Mails of one
-- bulk call share BATCH_MAIL_ID.
CREATE SEQUENCE MAIL_BATCH_SEQ;
CREATE TABLE MAIL_BOX_RECIPIENTS (RECIPIENT_ID serial PRIMARY KEY, MAIL_ID int NOT NULL, LOGIN_NAME citext, EXTERNAL_MAIL_ID citext,
  MAIL_MODE int NOT NULL DEFAULT 0, READ_STATUS int NOT NULL DEFAULT 0);
CREATE TABLE MAIL_BOX_ATTACHMENTS (MAIL_ID int NOT NULL, IDOC_ID int, REV_NO int, DOC_ASSODOC int);
-- The system's mail switches (one row) and the font of mail bodies.
CREATE TABLE CONFIG_MAIL (ALLOW_INTERNAL_MAIL int DEFAULT 1, ALLOW_EXTERNAL_MAIL int DEFAULT 1, ALLOW_SMS int DEFAULT 0,
  SEND_MAIL_THROUGH_OUTLOOK int DEFAULT 0, SEND_OUTLOOK_MAIL_IMMEDIATELY int DEFAULT 0, SEND_OUTLOOK_MAIL_LATER int DEFAULT 0,
  MAIL_FONT citext, MAIL_FONT_STYLE citext, MAIL_FONT_SIZE citext);
-- Per sender and operation: may the user send external (SEND_MAIL_USER) and internal (SEND_INTR_MAIL_USER) mail.
CREATE TABLE CONFIG_EXTERNAL_MAIL (LOGIN_NAME citext NOT NULL, OPERATION_ID int NOT NULL, SEND_MAIL_USER int DEFAULT 1, SEND_INTR_MAIL_USER int DEFAULT 1);
-- External mail per operation: system-wide and per user; also internal mail and SMS.
CREATE TABLE MAIL_SETTINGS_SYS (OPERATION_ID int PRIMARY KEY, ENABLE_EXT_MAIL int DEFAULT 1, ENABLE_INT_MAIL int DEFAULT 1,
  ENABLE_SMS int DEFAULT 0);
CREATE TABLE MAIL_SETTINGS_USR (LOGIN_NAME citext NOT NULL, OPERATION_ID int NOT NULL, ENABLE_EXT_MAIL int DEFAULT 1,
  ENABLE_INT_MAIL int DEFAULT 1, ENABLE_SMS int DEFAULT 0);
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
      WHEN 'WF_RUN_ROUTING_HISTORY' THEN 'ROUTING_ID' WHEN 'SUBMITTAL_DET' THEN 'SUBMITTAL_ID' ELSE NULL END;
    IF v_key IS NULL THEN CONTINUE; END IF;
    EXECUTE format('SELECT (%s)::text FROM %s WHERE %s = $1 LIMIT 1', r.FNAME, r.TNAME, v_key) INTO v_value
      USING CASE WHEN upper(r.TNAME) = 'WF_RUN_ROUTING_HISTORY' THEN p_routing_id ELSE p_object_id END;
    v_text := replace(replace(v_text, '<<' || r.CAPTION || '>>', COALESCE(v_value, '')), '&lt&lt' || r.CAPTION || '&gt&gt', COALESCE(v_value, ''));
  END LOOP;
  RETURN QUERY SELECT v_text;
END $$;

-- Tasks (ALRARO): plans (ALRARO_HEADER), their tasks (ALRARO_DETAILS), task links to documents, parts, BOMs and
-- other tasks (ALRARO_OBJECTS; OBJECT_TYPE 0 document, 1 task, 2 part, 9 action item; LINK_TYPE 0 linked,
-- 1 referred), each with its *_REV copy per revision. Task STATUS: 0 created, 1 scheduled, 2 sent to its
-- workflow, 3 paused, 4 closed.
CREATE TABLE ALRARO_DETAILS_REV (LIKE ALRARO_DETAILS, ALRARO_REVNO int);
-- What checks whether master data may still be deleted reads (ALRAROPublicTools.Can_DeleteOrginName).
CREATE TABLE TSHT_ACTIVITY_DISCIPLINE (ACTIVITY_ID int, DISCPLINE_CODE citext NOT NULL);
-- A task's characteristic values per revision (OBJECT_TYPE 1), one column per characteristic as CUSTOM_PART_CHAR_DETAILS.
CREATE TABLE CUSTOM_TASK_CHAR_DETAILS (OBJECT_ID int NOT NULL, OBJECT_REV_NO int NOT NULL, OBJECT_TYPE int NOT NULL DEFAULT 1,
  PRIMARY KEY (OBJECT_ID, OBJECT_REV_NO, OBJECT_TYPE));
CREATE TABLE ALRARO_OBJECTS (
  TASK_ID int NOT NULL, TASK_REV_NO int NOT NULL DEFAULT 0, OBJECT_ID int NOT NULL, OBJECT_TYPE int NOT NULL, LINK_TYPE int NOT NULL DEFAULT 0,
  WEIGHTAGE numeric(18,4), PERCENTAGE_PROGRESS numeric(6,2), WORK_PERCENT numeric(6,2), PROGRESS_AND_CLOSURE int, IS_BOMPARTDOC int,
  LAST_EDITED_BY citext, LAST_EDITED_ON timestamp);
CREATE TABLE ALRARO_OBJECTS_REV (
  TASK_ID int NOT NULL, TASK_REVNO int, ALRARO_ID int, ALRARO_REVNO int, OBJECT_ID int, REVISION_NO int, OBJECT_TYPE int, LINK_TYPE int,
  WEIGHTAGE numeric(18,4), PERCENTAGE_PROGRESS numeric(6,2), WORK_PERCENT numeric(6,2), PROGRESS_AND_CLOSURE int,
  LAST_EDITED_BY citext, LAST_EDITED_ON timestamp);
CREATE TABLE ALRARO_COUNTERS (NEXT_ALRARO_ID int);
CREATE TABLE ALRARO_EDIT_USERS (ALRARO_ID int NOT NULL, LOGIN_NAME citext NOT NULL, EDITED_ON timestamp, MACHINE_ID citext, MACHINE_IP citext);
CREATE TABLE ALRARO_OPERATION_LOG (OPERATION_TYPE int, OBJECT_TYPE int, OBJECT_ID int, LOGIN_NAME citext, LOG_TIME timestamp,
  DESCRIPTION citext, REVISION_NO int, IP_ADDRESS citext);
CREATE TABLE ALRARO_TASK_USERS (TASK_ID int NOT NULL, TASK_REVNO int NOT NULL DEFAULT 0, LOGIN_NAME citext NOT NULL,
  LAST_EDITED_BY citext, LAST_EDITED_ON timestamp);
CREATE TABLE ALRARO_TASK_USERS_REV (LIKE ALRARO_TASK_USERS);
CREATE TABLE ALRARO_TASK_RESOURCE_DUR (TASK_ID int NOT NULL, TASK_REVNO int NOT NULL DEFAULT 0, LOGIN_NAME citext, GROUP_CODE int,
  DURATION numeric(18,2), ACTUAL_DURATION numeric(18,2), LAST_EDITED_BY citext, LAST_EDITED_ON timestamp);
CREATE TABLE ALRARO_TASK_RESOURCE_DUR_REV (LIKE ALRARO_TASK_RESOURCE_DUR);
-- The progress rules (ALRARO_TASK_RULES) per revision, their details and rule sets.
CREATE TABLE ALRARO_TASK_RULES_REV (RULE_ID int NOT NULL, TASK_ID int NOT NULL, TASK_REV_NO int NOT NULL, STAGE_NAME citext, SL_NO int,
  RULE_DESCRIPTION citext, FORECAST_FINISH_DATE timestamp, ACT_FINISH_DATE timestamp, COMPLETION_PERCENTAGE numeric(6,2),
  APP_STAT_CODE citext, LCS_CODE citext, PLAN_FINISH_DATE timestamp);
CREATE TABLE ALRARO_TASK_RULES_DTL (RULE_ID int NOT NULL, TASK_ID int NOT NULL, TASK_REV_NO int NOT NULL DEFAULT 0, ATTRIBUTE_ID int, ATTRIBUTE_VALUE citext);
CREATE TABLE ALRARO_TASK_RULES_DTL_REV (LIKE ALRARO_TASK_RULES_DTL);
CREATE TABLE ALRARO_TASK_RULE_SET (RULE_SET_ID int NOT NULL, TASK_ID int NOT NULL, TASK_REV_NO int NOT NULL DEFAULT 0);
CREATE TABLE ALRARO_TASK_RULE_SET_REV (LIKE ALRARO_TASK_RULE_SET);
CREATE TABLE TASK_LINKED_ALRARO (TASK_ID int NOT NULL, ALRARO_ID int NOT NULL, PRE_TASKS citext, SUC_TASKS citext, CREATED_BY citext,
  CREATED_ON timestamp, TASK_REVNO int NOT NULL DEFAULT 0);
CREATE TABLE TASK_LINKED_ALRARO_REV (LIKE TASK_LINKED_ALRARO);
CREATE TABLE ALRARO_WFSTAGEDETAILS (TASK_ID int NOT NULL, TASK_REVNO int NOT NULL DEFAULT 0, RULE_ID int, RULE_SET_ID int,
  PLAN_COMP_DATE timestamp, COMP_DATE timestamp, COMPLETION_PERCENTAGE numeric(6,2));
CREATE TABLE CONFIG_ALRARO (DEF_GENO_KEY int, ALLOW_START_WF_WITHOUT_SCHEDULING int NOT NULL DEFAULT 0);
-- Task levels of the genealogy (GENO_KEY): their document task default and workflow team.
CREATE TABLE DP_LEVEL_TASK (GENO_KEY int PRIMARY KEY, IS_DOCUMENT_TASK int NOT NULL DEFAULT 0, DEF_DOC_GENO_KEY int, DOC_NO_REQ_SCHE int NOT NULL DEFAULT 0,
  WORK_FLOW_TEAM_ID int);
-- Document levels: the default task level (DEF_TSK_GENO) that referring a document proposes, and how: AUTO_TSK_LINK
-- 1 links the document, 2 refers it, matched on AUTO_TSK_LINK_BASED_ON (-1 document number, -2 client number,
-- -3 vendor number, -4 document and sheet number, above 0 a custom characteristic).
CREATE TABLE DP_LEVEL_DOC (GENO_KEY int PRIMARY KEY, WORK_FLOW_TEAM_ID int, IS_MANDATORY_APP_S_CODE int NOT NULL DEFAULT 0,
  AUTO_TSK_LINK int NOT NULL DEFAULT 0, AUTO_TSK_LINK_BASED_ON int, DEF_TSK_GENO int,
  -- Document levels of correspondence (GENO_CORRES 1) or documents (0).
  GENO_CORRES int DEFAULT 0,
  -- Whether the documents a level's comments add are added released (Add_Associated_Docs).
  ADD_AS_RELEASED int DEFAULT 0,
  -- Common check-out and copy-out folders for the level's documents (DOC_CHECKOUT_PATH_CONFIG, DOC_COPYOUT_PATH_CONFIG),
  -- the days its correspondence of high, medium and low priority waits for a reply.
  ENABLE_COMMN_CHKOUT_PATH int DEFAULT 0, ENABLE_COMMN_COPYOUT_PATH int DEFAULT 0, AGEING_DAYS_HIGH int, AGEING_DAYS_MEDIUM int,
  AGEING_DAYS_LOW int,
  -- What a level distributes by mail (see DISTRIBUTION_OPTION_GENEALOGY), the origin of its documents, the updating of
  -- their file templates.
  SPECTER_DISPOSITION int DEFAULT 0, DISTRIBUTION_OPTION int DEFAULT 0, DOC_ORIGIN_CODE int, CHAR_UPDATION_MODE int,
  -- A correspondence level's mails (CORRESPONDENCE_TYPE 1 incoming, 2 outgoing), where they come from, and the level
  -- client comments on its documents are filed under.
  CORRESPONDENCE_TYPE int, CORR_SOURCE int DEFAULT 0, DEF_GENO_KEY_COMMENT int);
CREATE TABLE WF_TEAM_MST (WF_TEAM_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, WF_TEAM_NAME citext NOT NULL,
  -- The workflow the team works (WF_MST).
  WF_ID int);
-- Stage states of a workflow run: 0 open, 1 closed, 3 skipped.
CREATE TABLE WF_RUN_STAGE_STATUS (RUN_ID int NOT NULL, STAGE_ID int NOT NULL, STATUS int NOT NULL DEFAULT 0, OPENED_ON timestamp, CLOSED_ON timestamp,
  -- The routing step that opened the stage; whether it is external.
  ROUTING_ID int, IS_EXTERNAL int DEFAULT 0,
  -- When the stage became active (the template routing details): when it opened.
  ACTIVATED_ON timestamp GENERATED ALWAYS AS (OPENED_ON) STORED);
-- The routing steps of a workflow run (Nucleus_GateWay.cWorkFlow): who a step went to, whether it is read, alerted, on hold.
CREATE TABLE WF_RUN_ROUTING_HISTORY (RUN_ID int NOT NULL, ROUTING_ID int NOT NULL, ROUTING_SUB_ID int NOT NULL DEFAULT 0, FROM_ROUT_SUB_ID int,
  SENT_TO_STAGE_ID int, SENT_BY citext, SENT_TO citext, SENT_DATE timestamp, STATUS int NOT NULL DEFAULT 0, WF_ON_HOLD int NOT NULL DEFAULT 0,
  IS_READ int NOT NULL DEFAULT 0, ALERT_DATE timestamp, ALERT_STATUS int, GUIDED_UNGUIDED int, ROUTE_SUB_TYPE int, ROUTING_COMMENTS citext,
  -- What the workspace shows of a step sent to a user (DocumentTools.GetWorkSpaceObj): the step's stage and access
  -- (USR_ACCESS 1 edit, 2 view), its due date and request, a comment kept once in MESSAGE_CONTENT_MASTER.
  FROM_STAGE_ID int, USR_ACCESS int, REQUEST int, PROGRESS_MODE int, DUE_DATE timestamp, ROUTING_COMMENTS_ID int, PROGRESS_AND_CLOSURE int,
  -- Who redirected the step (empty: not redirected).
  REDIRECTED_BY citext);
-- Action items of meetings (OBJECT_TYPE 9 of ALRARO_OBJECTS): STATUS 0 open.
CREATE TABLE MOM_DETAILS (ITEM_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, ITEM_DESC citext, STATUS int NOT NULL DEFAULT 0,
  -- The item's meeting and due date (escalated by MOM_ESCAL).
  MOM_ID int, ITEM_DESCRIPTION citext, COMP_DATE timestamp);
-- Check lists a task must have ticked off before it completes (CheckList.Functions).
CREATE TABLE CHECK_LIST_MSTR (CHECKLIST_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, CHECK_LIST_DESC citext);
CREATE TABLE CHECK_LIST_ITEMS (CHECKLIST_ID int NOT NULL, ITEM_NO int NOT NULL, ITEM_DESC citext, IS_MANDATORY int NOT NULL DEFAULT 1,
  IS_COMPLETED int NOT NULL DEFAULT 0, COMPLETED_BY citext, COMPLETED_ON timestamp, PRIMARY KEY (CHECKLIST_ID, ITEM_NO));
-- Rolls a summary task up from its children: progress as the children's average weighted by CUST_WEIGHTAGE
-- (1 where unset), forecast and actual dates as their span (actual finish once every child has finished).
CREATE FUNCTION ALRARO_ROLL_UP_TASK(p_task_id int) RETURNS int LANGUAGE plpgsql AS $$
BEGIN
  UPDATE ALRARO_DETAILS P SET
    WORK_PERCENT = C.WORK_PERCENT, PERCENT_COMPLETED = C.PERCENT_COMPLETED,
    FORECAST_START_DATE = C.FS, FORECAST_FINISH_DATE = C.FF, ACT_START_DATE = C.AS_, ACT_FINISH_DATE = C.AF
  FROM (SELECT round(sum(COALESCE(WORK_PERCENT, 0) * COALESCE(NULLIF(CUST_WEIGHTAGE, 0), 1)) / sum(COALESCE(NULLIF(CUST_WEIGHTAGE, 0), 1)), 2) AS WORK_PERCENT,
          round(sum(COALESCE(PERCENT_COMPLETED, 0) * COALESCE(NULLIF(CUST_WEIGHTAGE, 0), 1)) / sum(COALESCE(NULLIF(CUST_WEIGHTAGE, 0), 1)), 2) AS PERCENT_COMPLETED,
          min(FORECAST_START_DATE) AS FS, max(FORECAST_FINISH_DATE) AS FF, min(ACT_START_DATE) AS AS_,
          CASE WHEN count(*) = count(ACT_FINISH_DATE) THEN max(ACT_FINISH_DATE) END AS AF
        FROM ALRARO_DETAILS WHERE PARENT_ID = p_task_id HAVING count(*) > 0) C
  WHERE P.TASK_ID = p_task_id;
  RETURN 1;
END $$;
-- Brings the summary tasks up to date: above one task (p_task_id > 0), or all of a plan's, deepest first.
CREATE FUNCTION UPDATE_PARENT_TASK_DETAILS(p_alraro_id int, p_task_id int) RETURNS int LANGUAGE plpgsql AS $$
DECLARE
  v_parent int;
  n int := 0;
  r record;
BEGIN
  IF p_task_id > 0 THEN
    SELECT PARENT_ID INTO v_parent FROM ALRARO_DETAILS WHERE TASK_ID = p_task_id;
    WHILE v_parent IS NOT NULL AND n < 100 LOOP
      n := n + ALRARO_ROLL_UP_TASK(v_parent);
      SELECT PARENT_ID INTO v_parent FROM ALRARO_DETAILS WHERE TASK_ID = v_parent;
    END LOOP;
  ELSIF p_alraro_id > 0 THEN
    FOR r IN WITH RECURSIVE T AS (
          SELECT TASK_ID, 0 AS DEPTH FROM ALRARO_DETAILS WHERE ALRARO_ID = p_alraro_id AND PARENT_ID IS NULL
          UNION ALL SELECT D.TASK_ID, T.DEPTH + 1 FROM ALRARO_DETAILS D INNER JOIN T ON D.PARENT_ID = T.TASK_ID WHERE T.DEPTH < 100)
        SELECT TASK_ID FROM T WHERE EXISTS (SELECT 1 FROM ALRARO_DETAILS C WHERE C.PARENT_ID = T.TASK_ID) ORDER BY DEPTH DESC LOOP
      n := n + ALRARO_ROLL_UP_TASK(r.TASK_ID);
    END LOOP;
  END IF;
  RETURN n;
END $$;
-- Sets an object's progress on its task links (and a document's own PERCENTAGE_COMPLETED_DOC): only upwards unless
-- p_dropped is 1; then each task holding it (LINK_TYPE 0) takes its links' average weighted by WEIGHTAGE, and
-- the summary tasks above follow.
CREATE FUNCTION UTIL_ALRARO_UPDATE_DOC_PERCENTAGE(p_object_type int, p_object_id int, p_percentage int, p_dropped int) RETURNS int LANGUAGE plpgsql AS $$
DECLARE
  r record;
  n int := 0;
BEGIN
  IF p_object_type = 0 THEN
    UPDATE DOC_INFO SET PERCENTAGE_COMPLETED_DOC = CASE WHEN p_dropped = 1 THEN p_percentage
      ELSE GREATEST(COALESCE(PERCENTAGE_COMPLETED_DOC, 0), p_percentage) END WHERE IDOC_ID = p_object_id;
  END IF;
  UPDATE ALRARO_OBJECTS SET PERCENTAGE_PROGRESS = CASE WHEN p_dropped = 1 THEN p_percentage
    ELSE GREATEST(COALESCE(PERCENTAGE_PROGRESS, 0), p_percentage) END WHERE OBJECT_TYPE = p_object_type AND OBJECT_ID = p_object_id;
  FOR r IN SELECT DISTINCT TASK_ID FROM ALRARO_OBJECTS WHERE OBJECT_TYPE = p_object_type AND OBJECT_ID = p_object_id AND LINK_TYPE = 0 LOOP
    UPDATE ALRARO_DETAILS SET PERCENT_COMPLETED = (
      SELECT round(sum(COALESCE(PERCENTAGE_PROGRESS, 0) * COALESCE(NULLIF(WEIGHTAGE, 0), 1)) / sum(COALESCE(NULLIF(WEIGHTAGE, 0), 1)), 2)
      FROM ALRARO_OBJECTS WHERE TASK_ID = r.TASK_ID AND LINK_TYPE = 0) WHERE TASK_ID = r.TASK_ID;
    PERFORM UPDATE_PARENT_TASK_DETAILS(0, r.TASK_ID);
    n := n + 1;
  END LOOP;
  RETURN n;
END $$;
CREATE FUNCTION ALRARO_GET_TASK_STATUS(p_task_id int) RETURNS int LANGUAGE plpgsql AS $$
BEGIN
  RETURN (SELECT COALESCE(STATUS, 0) FROM ALRARO_DETAILS WHERE TASK_ID = p_task_id);
END $$;
-- The numbers of the task's documents whose external agency transmittal or its receipt is not recorded (NULL when none).
CREATE FUNCTION UTIL_ALRARO_CHECK_DOC_WIHTOUT_EXTERN_TRANSNO(p_task_id int) RETURNS text LANGUAGE plpgsql AS $$
BEGIN
  RETURN (SELECT string_agg(DI.DOC_NO::text, ', ') FROM ALRARO_OBJECTS WO INNER JOIN DOC_INFO DI ON DI.IDOC_ID = WO.OBJECT_ID
    WHERE WO.TASK_ID = p_task_id AND WO.OBJECT_TYPE = 0 AND WO.LINK_TYPE = 0
      AND (COALESCE(DI.EXT_AGENCY_TRN_NO, '') = '' OR DI.EXT_AGENCY_TRN_RCPT_DATE IS NULL));
END $$;

-- Documents and their files (DocumentTools; Nucleus_GateWay.cDocument, cFileManager;
-- CContentSearch, CDesktopSearch) ------------------------------------------------------------------------------
-- Earlier revisions of documents (cDocument.Revise keeps the row it replaces), and documents deleted to the recycle
-- bin (cDocument.DeleteDocument; their files stay in the vault for FileManager.CopyBinFile).
CREATE TABLE DOC_INFO_REV (IDOC_ID int NOT NULL, INT_REV_NO int NOT NULL, VERSION_NO int, DOC_NO citext, REV_NO_VALUE citext, DOC_DESCRIPTION citext,
  FILE_ID int, DOC_STATUS int, FILE_COMPOSITION int, CREATED_BY citext, CREATED_ON timestamp,
  -- An earlier revision of a document keeps the DOC_INFO row it had (cDocument.Revise, DocumentTools.ReviseDependentFiles),
  -- with the remark of the revision (REVISION_REMARKS).
  SHEET_NO citext, SHEET_SIZE int, NO_OF_SHEETS int, ORDER_ID int, SRV_ID int, TEMPLATE_ID int, APPROVED_BY citext, APPROVED_ON timestamp,
  RELEASED_BY citext, RELEASED_ON timestamp, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp, REV_REQ int, APP_STAT_CODE citext,
  CLIENT_REF citext, RECIVE_BACK_ON timestamp, IS_EMPTY_FILE int, APR_REQ_CODE citext, ASSOCIATION_STATUS int, LCS_CODE citext,
  REV_SERIES_ID int, USER_REV_NO_VALUE citext, GENO_KEY int, CLIENT_DOC_NO citext, VENDOR_DOC_NO citext, INT_APPR_STATUS_CODE citext,
  EXPECTED_RCPT_DATE timestamp, EXT_AGENCY_TRN_NO citext, EXT_AGENCY_TRN_RCPT_DATE timestamp, IS_PUBLISHED int, REV_NO_INDEX int,
  REVISION_REMARKS citext, END_OF_LIFE timestamp, OBSOLETE_BY citext, OBSOLETE_ON timestamp, STATUS_ON_OBSOLETE int,
  OBSOLETE_COMMENTS citext, REVOKED_BY citext, REVOKED_ON timestamp, REVOKE_COMMENTS citext, FETCH_MODE int, FETCH_OPTION int,
  PERCENTAGE_COMPLETED_DOC int, PREV_TRANS_ID int, PRIMARY KEY (IDOC_ID, INT_REV_NO));
CREATE TABLE DOC_INFO_DEL (IDOC_ID int NOT NULL, INT_REV_NO int, VERSION_NO int, DOC_NO citext, DOC_DESCRIPTION citext, REV_NO_VALUE citext,
  FILE_ID int, DOC_STATUS int, GENO_KEY int, ORDER_ID int, CREATED_BY citext, CREATED_ON timestamp, DELETED_BY citext, DELETED_ON timestamp);
-- Files associated with an object (a document when LINK_OBJECT_TYPE is 0) at a revision: attachments, comments,
-- markups, specter (viewable) files. ASSO_ID is DOC_ID_ASSO. ASSOCIATION_TYPE: 0 markup, 1 comment, 4 specter,
-- 6 attachment, 8 client comment. Comments given with an association stand in DOC_ASSO_COMMENTS.
-- An association's id comes from CONFIG_DOC.NEXT_DOC_ID, as DocumentTools' own inserts of DOC_INFO_ASSO take it
-- (Get_NextDocumentObjectID), also where a row is inserted without one (the gateway's AddAssoDocument).
CREATE TABLE DOC_INFO_ASSO (DOC_ID_ASSO int PRIMARY KEY DEFAULT next_doc_id(), ASSO_ID int, LINK_OBJECT_ID int NOT NULL,
  LINK_OBJECT_TYPE int DEFAULT 0, LINK_OBJECT_INT_REV_NO int DEFAULT 0, LINK_OBJECT_VER_NO int DEFAULT 0, ASSOCIATION_TYPE int NOT NULL,
  SHARE_TYPE int DEFAULT 0, FILE_ID int, DESCRIPTION citext, ASSOC_PURPOSE citext, RUN_ID int, ROUTING_ID int, ROUTING_SUB_ID int,
  AUTO_ATTACH int DEFAULT 0, CREATED_BY citext, CREATED_ON timestamp, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp,
  -- A markup is an association of its own version number (DocumentTools.CreateMarkup).
  ASSO_VER_NO int,
  -- The association's own revision beside ASSO_VER_NO, copied as it is with an auto-attached spec to a document's new
  -- revision (DocumentTools.LinkAutoAttachSpecter); nothing reads it further.
  ASSO_INT_REV_NO int);
CREATE TABLE DOC_ASSO_COMMENTS (DOC_ID_ASSO int NOT NULL, TITLE citext, COMMENT_TEXT citext, CREATED_BY citext, CREATED_ON timestamp);
-- Documents a document refers to, at a revision (DocumentTools.Add_Referenced / Remove_Referenced).
CREATE TABLE DOC_REF_DOC (IDOC_ID int NOT NULL, REF_IDOC_ID int NOT NULL, REF_INT_REV_NO int NOT NULL DEFAULT 0, LAST_EDITED_BY citext,
  LAST_EDITED_ON timestamp,
  -- The revision of the document that refers to another and the referred revision's user revision.
  DOC_INT_REV_NO int NOT NULL DEFAULT 0, REF_USER_REV_NO_VALUE citext,
  -- The referred version, listed with the references whose files a mail gathers (MailTools.CopyFilesLocally).
  REF_VERSION_NO int,
  -- A reference is made once (Add_Referenced takes a failed insert as a refusal).
  PRIMARY KEY (IDOC_ID, REF_IDOC_ID, REF_INT_REV_NO));
-- What was done to documents (cDocument) and to objects (Tools.WriteLog).
CREATE TABLE DOC_OPERATION_LOG (OPERATION_TYPE int, IDOC_ID int, FILE_ID int, INT_REV_NO int, VERSION_NO int, DESCRIPTION citext,
  LOGIN_NAME citext, OPERATION_ON timestamp);
CREATE TABLE OBJECT_LOG (OPERATION int, OBJECT_TYPE int, OBJECT_ID int, REV_NO int, VER_NO int, REF_ID int, DESCRIPTION citext,
  REMARKS citext, LOGIN_NAME citext, LOG_ON timestamp);
-- Requests of PDFs of files, and copies of files asked of other servers (FILE_REPLICA, STATUS 0 waiting, 1 done,
-- -1 withdrawn).
-- Queue of PDF conversions and publishing requests that the PDF server reads (DocumentTools.RaisePDFRequest and the
-- gateway): QUEUE_ID (PDF_COUNTERS.NEXT_PDF_QUEUE_ID) per request, PROCESS_QUEUE per call, PARENT_ID 0 for a main
-- request; STATUS 0 new, 1 in process, 2 completed (PDF_FILE_ID), 3 failed, 4 requeued, 5 discarded.
CREATE TABLE PDF_CONVERSION_REQUEST (REQUEST_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, FILE_ID int, DOC_ID int, OBJECT_TYPE int,
  PURPOSE int, PRIORITY int, STATUS int DEFAULT 0, PDF_FILE_ID int, CREATED_BY citext, CREATED_ON timestamp, QUEUE_ID int,
  PROCESS_QUEUE int, IS_MAIN int DEFAULT 1, LOGIN_NAME citext, ORIGINAL_FILENAME citext, PUBLISH_SERV_ID int, DOC_REV_NO int,
  DOC_VER_NO int, QUE_OBJECT_TYPE int, QUE_OBJECT_ID int, PARENT_ID int DEFAULT 0, REPORT_TYPE int, REPORT_VIEW_NAME citext,
  PS_FILE_PATH citext, OUTPUT_PDF_PATH citext, DOC_FILE_PATH citext, NUMBER_OF_PENDING_QUEUE int, ERROR_MESSAGE citext,
  GENERIC_ERROR citext, PROCESS_PRIORITY_SEQUENCE_NUMBER int, RUN_MODE int);
CREATE TABLE FILE_REPLICA (FILE_ID int NOT NULL, SERVER_ID int NOT NULL, STATUS int DEFAULT 0, PRIORITY int, SOURCE_PATH citext,
  REQUESTED_BY citext, REQUESTED_ON timestamp);
-- Viewing: the viewer per file type and mode (ControlSettings.ViewerSettings), the viewer servers.
CREATE TABLE FILE_VIEWER (FILE_TYPE citext NOT NULL, VIEW_MODE int NOT NULL, VIEWER int NOT NULL);
CREATE TABLE VIEWER_SERVER_MSTR (SERVER_ID int PRIMARY KEY, SERVER_NAME citext, URL citext, UNC_PATH citext, IP_ADDRESS citext);
-- File types that may not be added (with or without the dot).
CREATE TABLE RESTRICTED_FILE_TYPES (FILE_TYPE citext PRIMARY KEY);
-- External references of CAD documents: the document (IDOC_ID at INT_REV_NO) uses X_IDOC_ID at X_INT_REV_NO, found at
-- LINK_FILE_LOCATION; RESET_XREF_PATH 1 clears the reference paths at check-out. The places the references were
-- found at, per document revision, stand in DOC_INFO_LINKS_LOCATIONS.
CREATE TABLE DOC_INFO_LINKS (IDOC_ID int NOT NULL, INT_REV_NO int DEFAULT 0, X_IDOC_ID int, X_INT_REV_NO int, LINK_TYPE int DEFAULT 0,
  LINK_FILE_LOCATION citext, RESET_XREF_PATH int DEFAULT 0,
  -- A dependent reference (IS_DEPENDENT 1) is approved with the document that uses it.
  IS_DEPENDENT int DEFAULT 0,
  -- Copied as it is to a document's new revision (DocumentTools.ReviseDependentFiles).
  QUANTITY int);
CREATE TABLE DOC_INFO_LINKS_LOCATIONS (IDOC_ID int NOT NULL, INT_REV_NO int DEFAULT 0, LINK_FILE_NAME citext, LINK_FILE_LOCATION citext);
-- A document's custom characteristic values per revision (OBJECT_TYPE 0), one column per characteristic.
CREATE TABLE CUSTOM_DOC_CHAR_DETAILS (OBJECT_ID int NOT NULL, OBJECT_REV_NO int NOT NULL, OBJECT_TYPE int NOT NULL DEFAULT 0,
  PRIMARY KEY (OBJECT_ID, OBJECT_REV_NO, OBJECT_TYPE));
-- Smart (personal) folders of a login, their rules, and the objects put into them by hand.
CREATE TABLE PERSONAL_FOLDER (FOLDER_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, FOLDER_NAME citext NOT NULL, PARENT_FOLDER_ID int,
  OBJECT_TYPE int, OBJECT_SUB_TYPE int, SYS_CRITERIA_ID int, VIEW_MODE int DEFAULT 0, IS_SYSTEM_DEFAULT int DEFAULT 0, LOGIN_NAME citext,
  CREATED_ON timestamp,
  -- The custom rule a folder is built on, its maker's USER_ID.
  CUST_CRITERIA_ID int, CREATED_USER_ID int);
CREATE TABLE PERSONAL_FOLDER_RULES (FOLDER_ID int NOT NULL, SL_NO int, PROPERTY_ID int, PROPERTY_TYPE int, PROPERTY_VALUE citext,
  PROPERTY_KEY_VALUE citext, OPERATOR int, CONDITION1 citext, CONDITION2 citext, CONDITION3 citext,
  -- The rule's id (the dialog edits and deletes rules by it) and whether it was added to the sub-folders too.
  PF_CRITERIA_ID int GENERATED BY DEFAULT AS IDENTITY, EXTENT_REQUIED int DEFAULT 0);
CREATE TABLE PERSONAL_FOLDER_LINKS (FOLDER_ID int NOT NULL, OBJECT_ID int NOT NULL, LINKED_BY citext, LINKED_ON timestamp);
-- Masters read with documents: statuses, sheet sizes, revision series.
CREATE TABLE DOC_STATUS_MSTR (DOC_STATUS_ID int PRIMARY KEY, DOC_STATUS_DESC citext);
CREATE TABLE DOC_SIZE_MSTR (SHT_SIZE int PRIMARY KEY, SHT_DESC citext);
CREATE TABLE REV_SERIES_HDR_MST (REV_SERIES_ID serial PRIMARY KEY, DESCR citext, SERIES_FOR int DEFAULT 0);
CREATE TABLE REV_SERIES_DTL_MSTR (REV_SERIES_ID int NOT NULL, INTERNAL_REV_NO int NOT NULL, EXTERNAL_REV_NO citext, PRIMARY KEY (REV_SERIES_ID, INTERNAL_REV_NO));
-- Whether a document is checked out: who has its main file (empty when no one).
CREATE FUNCTION doc_is_checkedout(int) RETURNS citext LANGUAGE sql STABLE AS $$
  SELECT COALESCE((SELECT FI.COUT_BY FROM DOC_INFO DI INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.IDOC_ID = $1), '')::citext $$;
-- Change requests, and the deleted change requests, change notices, meetings, transmittals, projects and plans kept
-- for the recycle bin (DocumentTools.InsertDeleteDetailsfor*).
CREATE TABLE CR_MST (CR_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, CR_REF_NO citext, RAISED_BY citext, RAISED_ON timestamp,
  APPROVED_BY citext, APPROVED_ON timestamp, CANCELLED_BY citext, CANCELLED_ON timestamp, STATUS int DEFAULT 0, CHECKLIST_ID int,
  LAST_EDITED_BY citext, LAST_EDITED_ON timestamp, SUBMITTED_BY citext, SUBMITTED_ON timestamp, CR_CATEGORY int, REMARKS citext,
  IS_IMPORTED int DEFAULT 0, ROUTING_TYPE int, EXPECT_COMP_DATE timestamp);
CREATE TABLE CR_OBJECTS (CR_ID int NOT NULL, OBJECT_ID int NOT NULL, OBJECT_TYPE int DEFAULT 0);
CREATE TABLE CR_MST_DEL (CR_ID int, CR_REF_NO citext, RAISED_BY citext, RAISED_ON timestamp, APPROVED_BY citext, APPROVED_ON timestamp,
  CANCELLED_BY citext, CANCELLED_ON timestamp, STATUS int, CHECKLIST_ID int, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp,
  SUBMITTED_BY citext, SUBMITTED_ON timestamp, CR_CATEGORY int, REMARKS citext, IS_IMPORTED int, ROUTING_TYPE int, EXPECT_COMP_DATE timestamp,
  IDOC_ID int);
CREATE TABLE DCN_MST_DEL (DCN_ID int, DCN_REF_NO citext, RAISED_BY citext, RAISED_ON timestamp, APPROVED_BY citext, APPROVED_ON timestamp,
  CANCELLED_BY citext, CANCELLED_ON timestamp, STATUS int, CHECKLIST_ID int, SERVER_ID int, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp,
  ADDED_FROM int, TASK_ID int, SUBMITTED_BY citext, SUBMITTED_ON timestamp, CR_ID int, REMARKS citext, IDOC_ID int);
CREATE TABLE MOM_MASTER (MOM_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, MOM_REF_NO citext, OBJECT_ID int, OBJECT_TYPE citext,
  BOARD_CODE citext, CREATED_ON timestamp, REMARKS citext, ADDL_DETAILS citext, CREATED_BY citext, CONCLUSION citext, STATUS int DEFAULT 0);
CREATE TABLE MOM_MASTER_DEL (MOM_ID int, MOM_REF_NO citext, OBJECT_ID int, OBJECT_TYPE citext, BOARD_CODE citext, CREATED_ON timestamp,
  REMARKS citext, ADDL_DETAILS citext, CREATED_BY citext, CONCLUSION citext, STATUS int);
CREATE TABLE TRANSMITTAL_MST (TRANS_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, TRANS_REF_NO citext, TRANS_CATEGORY int,
  TRANS_TYPE_CODE citext, PROJECT_ID int, TRANS_DESC citext, TRANS_STATUS int DEFAULT 0, FILE_ID int, CREATED_BY citext, CREATED_ON timestamp,
  RELEASED_BY citext, RELEASED_ON timestamp, SERVER_ID int, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp, ACKNOWLEDGE_BY citext,
  ACKNOWLEDGE_ON timestamp, ACK_REMARKS citext, ACK_REF citext, ACK_BY_SYS citext, ACK_ON_SYS timestamp, LOCKED_BY citext, LOCKED_ON timestamp,
  LCS_CODE citext, REPORT_FILE_ID int, RELEASED_ON_SYS timestamp, CREATED_ON_SYS timestamp);
CREATE TABLE TRANSMITTAL_MST_DEL (TRANS_ID int, TRANS_REF_NO citext, TRANS_CATEGORY int, TRANS_TYPE_CODE citext, PROJECT_ID int, TRANS_DESC citext,
  TRANS_STATUS int, CREATED_BY citext, CREATED_ON timestamp, RELEASED_BY citext, RELEASED_ON timestamp, SERVER_ID int, LAST_EDITED_BY citext,
  LAST_EDITED_ON timestamp, ACKNOWLEDGE_BY citext, ACKNOWLEDGE_ON timestamp, ACK_REMARKS citext, ACK_REF citext, ACK_BY_SYS citext,
  ACK_ON_SYS timestamp, LOCKED_BY citext, LOCKED_ON timestamp, LCS_CODE citext, REPORT_FILE_ID int, RELEASED_ON_SYS timestamp, CREATED_ON_SYS timestamp);
CREATE TABLE ORDER_MASTER_DEL (ORDER_ID int, ORDER_NO citext, ORDER_DESCRIPTION citext, ORDER_SHORT_DESCRIPTION citext, REMARKS citext,
  START_DATE timestamp, END_DATE timestamp, CUSTOMER citext, ORDER_STATUS int, SRV_ID int, PROJECT_MANAGER citext, PM_DESIGNATION citext,
  MAN_HOUR_RATE numeric(18,2), DOC_REV_SERIES_ID int, AGING_DAYS int, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp, MAIL_ID citext,
  MAIL_GENO_KEY int, PERCENTAGE_COMPLETED_ORDER numeric(6,2), PROJECT_ENQUIRY int, CUSTOMER_NAME citext, GENO_KEY int);
CREATE TABLE ALRARO_HEADER_DEL (ALRARO_ID int, STATUS int, ALRARO_REVNO int, ORDER_ID int, SRV_ID int, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp,
  APPROVED_BY citext, APPROVED_ON timestamp, CLOSED_BY citext, CLOSED_ON timestamp, REMARKS citext, LOCKED_BY citext, LOCKED_ON timestamp);

-- Preferences, saved views, menus and nav bars, module settings -------------------------------------
-- Counters of the suite's ids (Tools.GetNextID): one row, a NEXT_* column per counter.
CREATE TABLE SYS_COUNTERS (NEXT_MENU_ID int, NEXT_VIEW_ID int, NEXT_OBJ_GENO_VIEW_ID int, NEXT_PDF_QUEUE_ID int, NEXT_PROCESS_QUEUE int,
  NEXT_CORR_ID int, NEXT_GROUP_CODE int, NEXT_LOGIN_ID int);
-- A user's remembered choices: the applications whose files open after check-out (1 = open).
CREATE TABLE USER_CACHE (LOGIN_NAME citext PRIMARY KEY, OPEN_AUTOCAD int DEFAULT 0, OPEN_EXCEL int DEFAULT 0, OPEN_MICROSTATION int DEFAULT 0,
  OPEN_PPT int DEFAULT 0, OPEN_SOLIDWORKS int DEFAULT 0, OPEN_VISIO int DEFAULT 0, OPEN_WORD int DEFAULT 0, OPEN_OTHERAPPS int DEFAULT 0,
  -- More remembered choices (check-out, comments, mail options, workflow grid), reset by the clear-cache dialog.
  DEFAULT_CHECKOUT_STATE int DEFAULT 0, SHOW_CHECKOUT_DIALOG int DEFAULT 0, SEND_MAIL_THROUGH_OUTLOOK int DEFAULT 0, CLOSE_COMMENT citext,
  HOLD_COMMENT citext, COMPLETION_COMMENT citext, RESUME_COMMENT citext, SEND_MAIL_OPTION int, SEND_MAIL_DOCUMENT int,
  SEND_MAIL_SPECTER int, SEND_MAIL_ATTACHMENTS int, SEND_MAIL_COMMENTS int, SEND_MAIL_CLIENT_COMMENTS int,
  SEND_MAIL_SQUADCHECK_COMMENTS int, WF_GRID_STYLE int DEFAULT 0);
-- Saved grid layouts (frmCustomView): the layout file in the vault (FILE_ID), public or the owner's (LOGIN_NAME).
CREATE TABLE CUSTOM_VIEWS (VIEW_ID int, VIEW_NAME citext NOT NULL, IS_PUBLIC int NOT NULL DEFAULT 0, FILE_ID int, LOGIN_NAME citext,
  VIEW_OBJECT int, OBJECT_TYPE int, VIEW_TYPE int, DOC_TYPE int, CONTROL_TYPE int, FOLDER_ID int DEFAULT 0, INCLUDE_PLAN_TEMPLATE int DEFAULT 0,
  INCLUDE_CURRENT_STAGE int DEFAULT 0, FOLDER_TYPE int DEFAULT 0, FOLDER_SUB_TYPE int DEFAULT 0, FOLDER_CRITERIA_ID int DEFAULT 0,
  CORR_SOURCE int DEFAULT 0, LAST_EDITED_ON timestamp);
-- Customised views of an object kind (CUSTOMIZE_VIEW: Nucleus_Objects, e.g. 50 change requests) and their fields per genealogy
-- (GENO_KEY); the fields an object kind offers (OBJECT_FIELD_MSTR) in groups (OBJECT_GENO_GROUP); a user's own layout.
CREATE TABLE OBJECT_GENO_VIEWS (VIEW_ID int PRIMARY KEY, VIEW_NAME citext NOT NULL, IS_BASIC int DEFAULT 1, CUSTOMIZE_VIEW int);
CREATE TABLE OBJECT_GENO_FIELDS (GENO_KEY int, GROUP_ID int, FIELD_NAME citext, IS_MANDATORY int DEFAULT 0, DEFAULT_VALUE citext,
  IS_CORRESPONDENCE int DEFAULT 0, VIEW_ID int, IS_SELECTED_VIEW int DEFAULT 0, IS_MODIFIED int DEFAULT 0, DEFAULT_VALUE_INTERNAL citext,
  DEFAULT_VALUE_INTERNAL_ID int DEFAULT 0, IS_CUSTOM int DEFAULT 0, SL_NO int, DISPLAY int DEFAULT 1, CUSTOMIZE_OBJECT int);
CREATE TABLE OBJECT_GENO_FIELDS_PERSONALIZE (LIKE OBJECT_GENO_FIELDS INCLUDING DEFAULTS, LOGIN_NAME citext);
CREATE TABLE OBJECT_GENO_GROUP (GROUP_ID int PRIMARY KEY, GROUP_DESCRIPTION citext, CUSTOMIZE_GROUP int, IS_BASIC int DEFAULT 0);
CREATE TABLE OBJECT_FIELD_MSTR (FIELD_NAME citext NOT NULL, FIELD_DESCRIPTION citext, IS_MANDATORY int DEFAULT 0, GROUP_ID int,
  FIELD_SIZE int, DATA_TYPE int, CUSTOMIZE_OBJECT int NOT NULL);
-- The views a user's lists last used, per object kind (dropped when the default view changes).
CREATE TABLE OBJECT_VIEWS_CACHE (LOGIN_NAME citext, CUSTOMIZE_OBJECT int, VIEW_ID int, IS_PERSONALIZE int DEFAULT 0);
-- Custom characteristics in classes (IS_MANDATORY).
CREATE TABLE CUSTOM_CLASS_CHAR_MSTR (CLASS_ID int NOT NULL, CHAR_ID int NOT NULL, IS_MANDATORY int DEFAULT 0, MULTIPLE_LOV int DEFAULT 0,
  IS_OBSOLETE int DEFAULT 0);
-- Customised context menus and nav bars per login, form and menu (the login WRENCH holds the defaults); their items in order,
-- shown or not, denied by the administrator; nav-bar groups a user added.
CREATE TABLE FORM_MENU_MSTR (MENU_ID int PRIMARY KEY, FORM_NAME citext, MENU_NAME citext, PROJECT citext, LOGIN_NAME citext, OBJECT int,
  IS_NAVBAR int DEFAULT 0);
CREATE TABLE MENU_ITEM_DETAILS (MENU_ID int NOT NULL, MENU_ITEM_NAME citext, VISIBLE int DEFAULT 1, SL_NO int, MENU_ORDER int, IS_DENIED int DEFAULT 0,
  NAVBAR_GROUP_NAME citext, NAVBAR_GROUP_NAME_ORIGINAL citext);
CREATE TABLE NAVBAR_GROUP_CUSTOMISATION (NAVBAR_ID int PRIMARY KEY, NAVBAR_GROUP_NAME citext, LOGIN_NAME citext, OBJECT_TYPE int);
-- Change request / notice settings (one row); numbering templates; revision series; BOM settings (one row).
CREATE TABLE CONFIG_CR (CR_REFNO_AUTO_GEN int DEFAULT 0, PRESET_ROUTING int DEFAULT 0, ROUTING_TYPE int DEFAULT 0, AUTO_CN int DEFAULT 0,
  CN_CREATION_TYPE int DEFAULT 0, CN_ATTACH_IS_MANDATORY int DEFAULT 0, CN_REL_TYPE int DEFAULT 0, IS_CR_REQ_PART int DEFAULT 0, CN_TEMP_ID int,
  CN_REFNO_AUTO_GEN int DEFAULT 0, APPROVE_CR_WITHOUT_SUBMIT int DEFAULT 0, IS_OBJ_REV_CR_APP int DEFAULT 1, REV_HDR_SHT_WITH_DOCS int DEFAULT 0,
  PMT_HDR_SHT_REV int DEFAULT 0, ALLOW_CN_GEN_FRM_CR int DEFAULT 0, IS_BOM_REDLINE_ENABLED int DEFAULT 0, DEF_CR_VIEW_ID int DEFAULT 0);
CREATE TABLE NGEN_TEMPLATE_MASTER (TEMPLATE_ID serial PRIMARY KEY, TEMPLATE_DESC citext, OBJECT_TYPE int, TEMPLATE_FORMAT citext);
CREATE TABLE CONFIG_BOM (REV_SERIES_ID int, COMP_BOM_CHILD_BOM_REL int DEFAULT 0, COMP_BOM_CHILD_PART_REL int DEFAULT 0,
  COMP_BOM_PARENT_PART_NOT_REL int DEFAULT 0, ALLOW_PART_NO_DUPLICATE_BOM int DEFAULT 0, RESTRICT_DELETED_ITEM_IN_BOM int DEFAULT 0,
  BOM_ROUTING int DEFAULT 0, QTY_SAME_GROSS_WT int DEFAULT 0);
-- Workflow teams: stages (STAGE_TYPE 1 start, IS_COND conditional), links between stages (LINK_TYPE 0 approve, 1 reject) and the
-- mail per link and response (RESPONSE 0 OK, 1 rejected, 2 more information) with <<placeholders>>.
CREATE TABLE WF_TEAM_LINK_DET (WF_TEAM_ID int NOT NULL, SOURCE_STAGE_ID int NOT NULL, DESTINATION_STAGE_ID int NOT NULL, LINK_TYPE int DEFAULT 0);
CREATE TABLE WF_TEAM_MAIL_MAPPING_DTLS (WF_TEAM_ID int NOT NULL, SOURCE_STAGE_ID int, DESTINATION_STAGE_ID int, RESPONSE int DEFAULT 0,
  SUBJECT citext, MESSAGE citext, OBJECT_TYPE int);
-- Storage path of the network drive: general (one row) or per project; PATH_CREATION_TYPE 0 a path made of the properties of
-- WRENCH_DRIVE_PATH_DYNAMIC_DET in SL_NO order (FIELD_MODULE_TYPE 3 genealogy level, 18 custom characteristic), 1 the fixed path.
CREATE TABLE LEVEL_MASTER (OBJECT int NOT NULL, LEVEL_NUMBER int NOT NULL, LEVEL_NAME citext, LEVEL_FIELD_NAME citext);
CREATE TABLE GEN_CONFIG_WRENCH_DRIVE (GEN_DISP_STYLE int DEFAULT 0, PATH_CREATION_TYPE int DEFAULT 0);
CREATE TABLE ORDER_CONFIG_WRENCH_DRIVE (ORDER_ID int NOT NULL, GEN_DISP_STYLE int DEFAULT 0, PATH_CREATION_TYPE int DEFAULT 0, ORDER_ROOT_PATH citext);
CREATE TABLE WRENCH_DRIVE_PATH_DYNAMIC_DET (SL_NO int NOT NULL, FIELD_NAME citext NOT NULL, FIELD_MODULE_TYPE int NOT NULL);

-- Workspace folders and rules, smart (personal) folders, genealogy pickers --------------
-- Workspace folders: a tree per login (LOGIN_NAME NULL: shared by all); WS_OBJECT_TYPE names the kind of item kept
-- (WS the workspace root, TSK, DOC, DCR, DCN, MOM, MYD, PRT, BOM, OUT, SIT).
CREATE TABLE WS_FOLDER (WS_FOLDER_ID int PRIMARY KEY, WS_FOLDER_NAME citext NOT NULL, WS_PARENT_FOLDER_ID int,
  WS_OBJECT_TYPE citext, IS_FAVORITE int, LOGIN_NAME citext);
-- Values of an attribute's list of values, by the attribute's data type.
CREATE TABLE ATTRIBUTE_NUM_LOV (LOV_ID serial PRIMARY KEY, ATTRIBUTE_ID int NOT NULL, LOV_VALUE numeric(18,4), LOV_DESCRIPTION citext);
CREATE TABLE ATTRIBUTE_TEXT_LOV (LOV_ID serial PRIMARY KEY, ATTRIBUTE_ID int NOT NULL, LOV_VALUE citext, LOV_DESCRIPTION citext);
CREATE TABLE ATTRIBUTE_DATE_LOV (LOV_ID serial PRIMARY KEY, ATTRIBUTE_ID int NOT NULL, LOV_VALUE timestamp, LOV_DESCRIPTION citext);
-- Document genealogies linked to a part genealogy (OBJECT_GENO_KEY) or to one part (OBJECT_ID).
CREATE TABLE DP_LEVEL_LINK_GENO (OBJECT_GENO_KEY int NOT NULL, LINKED_GENO_KEY int NOT NULL, OBJECT int);
CREATE TABLE DP_OBJECT_LINK_GENO (LINKED_GENO_KEY int NOT NULL, OBJECT_ID int NOT NULL, OBJECT int);
-- GENEALOGY_LEVELS 'PARENTS', key, 0: the genealogy node and the nodes above it, with the columns of the genealogy picker.
CREATE FUNCTION GENEALOGY_LEVELS(p_mode text, p_geno_key int, p_option int)
  RETURNS TABLE (ICHK int, GENO_KEY int, PARENT_GENO_KEY int, OBJECT int, LEVEL_NUMBER int, LEVEL_CODE citext,
    LEVEL_DESCRIPTION citext, GENEALOGY_STRING citext, GEN_STR_DISP_STYLE_CODE citext, GENO_CORRES int, IS_PARENT int)
  LANGUAGE sql AS $$
  WITH RECURSIVE UP AS (
    SELECT G.* FROM GENEALOGY G WHERE G.GENO_KEY = p_geno_key AND upper(p_mode) = 'PARENTS'
    UNION ALL SELECT G.* FROM GENEALOGY G INNER JOIN UP ON G.GENO_KEY = UP.PARENT_GENO_KEY)
  SELECT 0, U.GENO_KEY, U.PARENT_GENO_KEY, U.OBJECT, U.LEVEL_NUMBER, U.LEVEL_CODE, U.LEVEL_DESCRIPTION, U.GENEALOGY_STRING,
    U.GEN_STR_DISP_STYLE_CODE, D.GENO_CORRES, CASE WHEN EXISTS (SELECT 1 FROM GENEALOGY C WHERE C.PARENT_GENO_KEY = U.GENO_KEY) THEN 1 ELSE 0 END
  FROM UP U LEFT JOIN DP_LEVEL_DOC D ON D.GENO_KEY = U.GENO_KEY $$;
-- The system properties a smart-folder rule of an object type can test (FIELD_TYPE 0 text, 1 number, 2 date, 3 list,
-- 4 an object picked; TABLE_ALIAS the table they come from; SYS_CRITERIA_ID: only with that system rule), and the values
-- of the list properties (LOV_INT_VALUE stored in the rule, LOV_VALUE shown).
CREATE TABLE PF_PROPERTY_MSTR (PF_PROPERTY_ID int PRIMARY KEY, OBJECT_TYPE int NOT NULL, PROPERTY_ID int NOT NULL, FIELD_NAME citext NOT NULL,
  DISPLAY_FIELD_NAME citext NOT NULL, TABLE_ALIAS citext, FIELD_TYPE int NOT NULL DEFAULT 0, SYS_CRITERIA_ID int);
CREATE TABLE PF_PROPERTY_LOV (PROPERTY_ID int NOT NULL, LOV_VALUE citext NOT NULL, LOV_INT_VALUE int NOT NULL);
-- The properties of smart-folder rules: system properties (PROPERTY_TYPE 1) and the object type's custom characteristics
-- (PROPERTY_TYPE 2, typed by DATA_TYPE and LOV_TYPE; PF_PROPERTY_ID 'C' and the CHAR_ID).
CREATE VIEW PF_PROPERTIES AS
  SELECT PF_PROPERTY_ID::text AS PF_PROPERTY_ID, OBJECT_TYPE, PROPERTY_ID, 1 AS PROPERTY_TYPE, FIELD_NAME, DISPLAY_FIELD_NAME, TABLE_ALIAS, FIELD_TYPE,
    NULL::int AS DATA_TYPE, NULL::int AS LOV_TYPE, SYS_CRITERIA_ID FROM PF_PROPERTY_MSTR
  UNION ALL SELECT 'C' || C.CHAR_ID, L.OBJECT_TYPE, C.CHAR_ID, 2, L.FIELD_NAME, C.CHAR_NAME, NULL::citext, NULL::int, C.DATA_TYPE, C.LOV_TYPE, NULL::int
    FROM CUSTOM_CHAR_MSTR C INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK L ON L.CHAR_ID = C.CHAR_ID;
-- The brackets a rule can open (IS_OPEN_BRACKET 1) or close (0).
CREATE TABLE PERSONAL_FOLDER_BRACKETS (BRACKET_ID int PRIMARY KEY, BRACKET citext NOT NULL, IS_OPEN_BRACKET int NOT NULL);
-- How the folders made from a genealogy are named, per object: 0 code, 1 description, 2 code(description), 3 description(code).
CREATE TABLE GENEALOGY_VIEW_SETTINGS (OBJECT int PRIMARY KEY, VIEW_TYPE int NOT NULL DEFAULT 0);
-- Workspace rules: the folder incoming items of a kind go to, and the conditions (FIELD_NAME ORDER_ID, LOGIN_NAME, PURPOSE).
CREATE TABLE WS_RULE_MASTER (RULE_ID int PRIMARY KEY, LOGIN_NAME citext, CREATED_ON timestamp, FOLDER_ID int NOT NULL, OBJECT_TYPE citext NOT NULL);
CREATE TABLE WS_RULE_DETAIL (RULE_ID int NOT NULL, FIELD_NAME citext NOT NULL, VALUE citext, DATE timestamp);
-- List values of custom characteristics per class (the rule editors' value pickers).
CREATE TABLE CUSTOM_LOV_MSTR (LOV_ID serial PRIMARY KEY, CLASS_ID int, CHAR_ID int NOT NULL, LOV_VALUE citext, LOV_DESCRIPTION citext, LOV_DISPLAY citext);
-- Classes of characteristics by genealogy (the smart-folder dialog lists the characteristics of leaf genealogies).
CREATE TABLE DP_LEVEL_PART (GENO_KEY int PRIMARY KEY);
CREATE TABLE DP_LEVEL_PROJECT (GENO_KEY int PRIMARY KEY);
-- A user's recently used objects (GROUP_TYPE 0: pinned, kept), newest by LAST_USED_DATE.
CREATE TABLE RESENT_LIST (OBJECT_ID int NOT NULL, OBJECT_TYPE int NOT NULL, ICON_TYPE citext, LAST_USED_DATE timestamp, LOGIN_NAME citext NOT NULL, GROUP_TYPE int);

-- Revision, approval, PDF requests, viewing, stamping, commenting, security, transmittal support (DocumentTools;
-- RevisionManagement; TransmittalTools) ---------------------------------------------------------
-- The references of a document at a revision, as a tree ('CHILDREN': the document itself at LEVEL 1, then what it uses,
-- X_IDOC_ID being the document using the row's IDOC_ID) or upwards ('PARENTS': the documents using it, X_IDOC_ID the
-- one they use; not the document itself, so a document nothing uses has no rows).
CREATE FUNCTION GENEALOGY_DOCS(p_mode text, p_doc_id int, p_rev_no int) RETURNS TABLE (IDOC_ID int, INT_REV_NO int, X_IDOC_ID int,
  X_INT_REV_NO int, "LEVEL" int, IS_DEPENDENT int, DOC_NO citext, DOC_DESCRIPTION citext, FILE_ID int, ORIGINAL_F_NAME citext, COUT_PATH citext,
  LINK_FILE_LOCATION citext, IS_PUBLISHED int) LANGUAGE sql STABLE AS $$
  WITH RECURSIVE T (IDOC_ID, INT_REV_NO, X_IDOC_ID, X_INT_REV_NO, LVL, IS_DEPENDENT, LINK_FILE_LOCATION, PATH) AS (
    SELECT p_doc_id, p_rev_no, NULL::int, NULL::int, 1, 0, NULL::citext, ARRAY[p_doc_id]
    UNION ALL
    SELECT CASE WHEN upper(p_mode) = 'PARENTS' THEN L.IDOC_ID ELSE L.X_IDOC_ID END,
           CASE WHEN upper(p_mode) = 'PARENTS' THEN L.INT_REV_NO ELSE COALESCE(L.X_INT_REV_NO, D.INT_REV_NO) END,
           T.IDOC_ID, T.INT_REV_NO, T.LVL + 1, COALESCE(L.IS_DEPENDENT, 0), L.LINK_FILE_LOCATION,
           T.PATH || CASE WHEN upper(p_mode) = 'PARENTS' THEN L.IDOC_ID ELSE L.X_IDOC_ID END
    FROM T INNER JOIN DOC_INFO_LINKS L ON (upper(p_mode) = 'PARENTS' AND L.X_IDOC_ID = T.IDOC_ID)
                                      OR (upper(p_mode) <> 'PARENTS' AND L.IDOC_ID = T.IDOC_ID AND COALESCE(L.INT_REV_NO, 0) = T.INT_REV_NO)
    LEFT JOIN DOC_INFO D ON D.IDOC_ID = L.X_IDOC_ID
    WHERE NOT (CASE WHEN upper(p_mode) = 'PARENTS' THEN L.IDOC_ID ELSE L.X_IDOC_ID END) = ANY (T.PATH))
  SELECT T.IDOC_ID, T.INT_REV_NO, T.X_IDOC_ID, T.X_INT_REV_NO, T.LVL, T.IS_DEPENDENT, DI.DOC_NO, DI.DOC_DESCRIPTION, DI.FILE_ID,
         FI.ORIGINAL_F_NAME, FI.COUT_PATH, T.LINK_FILE_LOCATION, COALESCE(DI.IS_PUBLISHED, 0)
  FROM T LEFT JOIN DOC_INFO DI ON DI.IDOC_ID = T.IDOC_ID LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID
  WHERE upper(p_mode) <> 'PARENTS' OR T.LVL > 1 $$;
-- The PDF servers (publishing servers) of each suite server, and the one a user chose.
CREATE TABLE PUBLISH_MST (PUBLISH_SERV_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, PUBLISH_SERVER_URL citext, SERVER_ID int,
  IS_DELETED int NOT NULL DEFAULT 0);
CREATE TABLE USER_PERSONAL_SETTINGS (LOGIN_NAME citext NOT NULL, PUBLISH_SERV_ID int);
-- The PDF queue's counters (SYS_COUNTERS, also read as PDF_COUNTERS by Tools.GetNextID with TableCounter_PDF).
CREATE VIEW PDF_COUNTERS AS SELECT NEXT_PDF_QUEUE_ID, NEXT_PROCESS_QUEUE FROM SYS_COUNTERS;
-- SQL Server's OBJECT_ID: the table's id, NULL where there is none.
CREATE FUNCTION object_id(text) RETURNS int LANGUAGE sql STABLE AS $$ SELECT to_regclass($1)::oid::int $$;

-- Recipients, escalations, transmittals and distribution of the mail jobs (MailTools, the document notification mails of DocumentTools) -----
-- A date compared with a date written as text (SQL Server converts the text): WFST.PLAN_FINISH_DATE < CONVERT(NVARCHAR, GETDATE(), 102).
CREATE FUNCTION sqlserver_ts_lt_text(timestamp, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS $$ SELECT $1 < $2::timestamp $$;
CREATE OPERATOR < (LEFTARG = timestamp, RIGHTARG = text, FUNCTION = sqlserver_ts_lt_text);
-- The users of each stage of a workflow run (its resources).
CREATE TABLE WF_RUN_STAGE_RES_LIST (RUN_ID int NOT NULL, STAGE_ID int NOT NULL, LOGIN_NAME citext NOT NULL);
-- Escalation of a stage of a workflow team: ESC_MAIL_MODE 1 when a task rule of the stage passes its planned or forecast
-- finish, 0 when the stage is open longer than TIME_ALLOT hours; the stage's own escalation mail (ESC_MAIL_SUB, ESC_MAIL_MESS);
-- FILTER_ESC_MAIL_USR/GRP_USING_PRJ 1: only users who are resources of the object's project. The users and groups escalated to,
-- ESC_DAYS hours later, on their calendar (else the user's or group's).
CREATE TABLE WF_TEAM_ESCAL_USER (WF_TEAM_ID int NOT NULL, STAGE_ID int NOT NULL, LOGIN_NAME citext NOT NULL, ESC_DAYS numeric(18,2) DEFAULT 0, CALENDAR_ID int);
CREATE TABLE WF_TEAM_ESCAL_GROUP (WF_TEAM_ID int NOT NULL, STAGE_ID int NOT NULL, GROUP_CODE int NOT NULL, ESC_DAYS numeric(18,2) DEFAULT 0, CALENDAR_ID int);
-- The escalation mails sent (MAIL_TYPE 0 stage open too long, 1 planned finish passed, 2 forecast finish passed; PLAN_ID the task
-- rule), so that each goes out once.
CREATE TABLE WF_MAIL_ESCAL_USERS (LOGIN_NAME citext NOT NULL, ROUTING_ID int NOT NULL, ROUTING_SUB_ID int NOT NULL DEFAULT 0,
  MAIL_TYPE int NOT NULL, PLAN_ID int NOT NULL DEFAULT 0, SENT_ON timestamp DEFAULT LOCALTIMESTAMP(0));
-- When an escalation falls due: p_hours hours after p_date (calendars keep no working hours here, so every hour counts).
CREATE FUNCTION WF_ESCALATION(p_calendar_id int, p_date timestamp, p_hours numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE
  AS $$ SELECT p_date + make_interval(secs => COALESCE(p_hours, 0) * 3600) $$;
-- Transmittals: the documents waiting for one (TRANS_QUEUE, from the routing ROUTING_ID of the object OBJECT_TYPE/OBJECT_ID),
-- the documents sent (TRANS_DOC_DET, at INT_REV_NO, from the queue entry QUEUE_ID), its attached files and its recipients
-- (TO_CC_DL 0 to, 1 cc, 2 distribution list; USER_ID the login).
CREATE TABLE TRANS_QUEUE (QUEUE_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, IDOC_ID int, INT_REV_NO int, ROUTING_ID int,
  OBJECT_ID int, OBJECT_TYPE citext, QUEUE_TYPE int DEFAULT 0, STATUS int DEFAULT 0,
  -- An object a workflow queued for a release (QUEUE_TYPE 1) or final release (QUEUE_TYPE 0) transmittal is for the users
  -- of the stage that follows (NEXT_ROUTING_ID, routing sub ids from NEXT_ROUTING_SUB_ID, NEXT_STAGE_USER_COUNT of them):
  -- STATUS 0 waiting, 1 taken into a transmittal being made, 2 sent.
  RUN_ID int, ROUTING_SUB_ID int, NEXT_ROUTING_ID int, NEXT_ROUTING_SUB_ID int, NEXT_STAGE_USER_COUNT int DEFAULT 1, CREATED_BY citext,
  CREATED_ON timestamp);
CREATE TABLE TRANS_DOC_DET (TRANS_ID int NOT NULL, IDOC_ID int NOT NULL, INT_REV_NO int NOT NULL DEFAULT 0, REV_NO_VALUE citext, QUEUE_ID int,
  APP_STAT_CODE citext, CLIENT_REF citext,
  -- A document sent takes the approval its client gave it, received back on RECIVE_BACK_ON.
  RECIVE_BACK_ON timestamp);
CREATE TABLE TRANSMITTAL_ATTACHMENT (TRANS_ID int NOT NULL, FILE_ID int NOT NULL);
CREATE TABLE TRANS_TO_CC_DL_DET (TRANS_ID int NOT NULL, SL_NO int, USER_ID citext NOT NULL, TO_CC_DL int NOT NULL DEFAULT 0);
-- Print requests of documents (PRINT_STATUS 1 waiting, 2 printing).
CREATE TABLE PRINT_MANAGER (REQUEST_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, IDOC_ID int, REQUEST_FROM citext,
  PRINT_STATUS int DEFAULT 0, REQUESTED_ON timestamp);
-- Who a document level notifies of changes to its documents: groups and users, FILTER_PROJECTS 1 only those on the project.
-- CALENDAR_ID: the calendar of the notification (frmCalendarGroups, frmUserDetails).
CREATE TABLE DP_LEVEL_DOC_NOTIFICATION_GROUP_POOL (GENO_KEY int NOT NULL, GROUP_CODE int NOT NULL, FILTER_PROJECTS int NOT NULL DEFAULT 0,
  CALENDAR_ID int);
CREATE TABLE DP_LEVEL_DOC_NOTIFICATION_RESOURCE_POOL (GENO_KEY int NOT NULL, LOGIN_NAME citext NOT NULL, FILTER_PROJECTS int NOT NULL DEFAULT 0,
  CALENDAR_ID int);
-- What a document level distributes by mail: its specter settings, and which files (DOC_TYPE 1 the main file, 3/5/6/7/8/9 the
-- associations of that kind, -1 the referenced documents, 18 the transmittal's attachments).
CREATE TABLE DISTRIBUTION_OPTION_GENEALOGY (GENO_KEY int NOT NULL, DOC_TYPE int NOT NULL, NEED_REF_DOC int NOT NULL DEFAULT 0);
-- Saved view definitions of the task plans (frmCreateView through cUtilities.CreateView): the layout file (FILE_ID), public
-- (ACCESSIBILITY 1) or the owner's; ALRARO_VIEWS and ALRARO_PIVOT_VIEWS list them as the plans read them; a user's defaults.
CREATE TABLE VIEW_HEADER (VIEW_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, VIEW_NAME citext NOT NULL, FILE_ID int, MODULE int, OBJECT_TYPE int,
  ACCESSIBILITY int DEFAULT 0, VIEW_TYPE int, IS_MODULE_DEFAULT int DEFAULT 0, USAGE int DEFAULT 0, LOGIN_NAME citext, CREATED_ON timestamp);
CREATE VIEW ALRARO_VIEWS AS SELECT VIEW_ID, VIEW_NAME, ACCESSIBILITY AS IS_PUBLIC, FILE_ID, LOGIN_NAME, VIEW_TYPE FROM VIEW_HEADER
  WHERE OBJECT_TYPE = 0 AND COALESCE(VIEW_TYPE, 0) <> 7;
CREATE VIEW ALRARO_PIVOT_VIEWS AS SELECT VIEW_ID, VIEW_NAME, ACCESSIBILITY AS IS_PUBLIC, FILE_ID, LOGIN_NAME FROM VIEW_HEADER WHERE VIEW_TYPE = 7;
CREATE TABLE VIEW_USER_DEFAULTS (VIEW_ID int NOT NULL, LOGIN_NAME citext NOT NULL, IS_MODULE_DEFAULT_PERSONAL int DEFAULT 0);
-- The items of a user's cache that the clear-cache dialog offers (CODE picks what is reset), and what they reset: the user's
-- remembered choices and personalised layouts.
CREATE TABLE CACHE_LIST (ID int PRIMARY KEY, CODE citext NOT NULL, CACHE_ITEMS citext, IS_HIDDEN int DEFAULT 0, CHECK_STATE int DEFAULT 0);
CREATE TABLE SEARCH_SETTINGS (LOGIN_NAME citext, DOC_SELECTED_TAB int DEFAULT 0);
CREATE TABLE SEARCH_PROPERTIES (FORM_NAME citext, LOGIN_NAME citext, SEARCH_TYPE int, VIEW_ID int DEFAULT 0);
CREATE TABLE CONFIG_VIEW_ALRARO (LOGIN_NAME citext NOT NULL, VIEW_ID int);
CREATE TABLE NGEN_MESSAGE_SETTING (LOGIN_NAME citext PRIMARY KEY, DONT_SHOW_DEL_NUMBER_MESS int DEFAULT 0);
CREATE TABLE ALRARO_PASTE_OPTIONS (LOGIN_NAME citext PRIMARY KEY, STATUS int DEFAULT 0, SCHEDULES int DEFAULT 0, RESOURCES int DEFAULT 0,
  WORKFLOW int DEFAULT 0, SYSTEM int DEFAULT 0, AREA int DEFAULT 0, NOTES int DEFAULT 0, LINK_ITEM int DEFAULT 0, REFER_ITEM int DEFAULT 0,
  CORRESPONDANCE int DEFAULT 0, CUSTOM_PROP int DEFAULT 0, RULE_OF_CREDIT int DEFAULT 0, NO_OF_COPIES int DEFAULT 1);
CREATE TABLE ALRARO_USER_CACHE (LOGIN_NAME citext PRIMARY KEY, PIVOT_FILE_ID int DEFAULT 0);
CREATE TABLE EXPLORER_ADVANCE_SEARCH (LOGIN_NAME citext NOT NULL, SEARCH_TEXT citext);
CREATE TABLE PROJECT_ARCHIVE_CACHE (LOGIN_NAME citext NOT NULL, ORDER_ID int);
CREATE TABLE USER_FETCH_MODE_SETTINGS (LOGIN_NAME citext NOT NULL, FETCH_MODE int);
-- DocumentTools (menus, nav bars, view layouts): a saved workspace view's layout settings (WS_VIEWS, by its layout file); the menus of
-- the suite's forms (MENU_LIST) with their default items (MENU_DEFAULT_ITEMS) and a user's own (MENU_CONFIG_ITEMS).
CREATE TABLE WS_VIEWS (VIEW_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, FILE_ID int, PREVIEW_PANE_ENABLED int DEFAULT 0,
  ADV_VIEW_TYPE int DEFAULT 0);
CREATE TABLE MENU_LIST (MENU_ID int PRIMARY KEY, OBJECT int, PROJECT citext, FORM_NAME citext, MENU_NAME citext);
CREATE TABLE MENU_DEFAULT_ITEMS (MENU_ID int NOT NULL, MENU_ITEM_NAME citext, MENU_CAPTION citext, POSITION int, VISIBLE int DEFAULT 1);
CREATE TABLE MENU_CONFIG_ITEMS (MENU_ID int NOT NULL, LOGIN_NAME citext NOT NULL, MENU_ITEM_NAME citext, MENU_CAPTION citext, POSITION int, VISIBLE int DEFAULT 1);
-- The references of a document at a version (Get_Published_ExternalLinks): GENEALOGY_DOCS where the version is the
-- document's present one; no rows for a version the document has left (the caller then reads the latest references).
CREATE FUNCTION GENEALOGY_DOCS_VERSIONS(p_mode text, p_doc_id int, p_rev_no int, p_ver_no int) RETURNS TABLE (IDOC_ID int, INT_REV_NO int,
  X_IDOC_ID int, X_INT_REV_NO int, "LEVEL" int, IS_DEPENDENT int, DOC_NO citext, DOC_DESCRIPTION citext, FILE_ID int, ORIGINAL_F_NAME citext,
  COUT_PATH citext, LINK_FILE_LOCATION citext, IS_PUBLISHED int) LANGUAGE sql STABLE AS $$
  SELECT G.* FROM GENEALOGY_DOCS(p_mode, p_doc_id, p_rev_no) G
  WHERE EXISTS (SELECT 1 FROM DOC_INFO D WHERE D.IDOC_ID = p_doc_id AND D.INT_REV_NO = p_rev_no AND D.VERSION_NO = p_ver_no) $$;
-- What a document's full details read beside DOC_INFO (DocumentTools.Get_DocumentDetails): a project's own texts of
-- the internal status codes, the correspondence a document is, the templates documents are made from, and the origin
-- of a document level.
CREATE TABLE ORDER_INT_STATUS_CODES (ORDER_ID int NOT NULL, INT_STATUS_CODE citext NOT NULL, INT_STATUS_DESC citext);
CREATE TABLE DOC_CORRESPONDENCE (CORR_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, IDOC_ID int, MAIL_DIRECTION int, REPLY_REQUIRED int,
  REPLY_STATUS int, EXPECTED_REPLY_DATE timestamp, EXPECTED_REPLY_RECEIPT_DATE timestamp, CORR_RECEIPT_DATE timestamp, CORR_ISSUE_DATE timestamp,
  TO_BE_REPLIED_BY citext, REPLAY_RECEIPT_DATE timestamp, REPLAY_EXPECTED_FROM citext, REPLY_RECEIVED_BY citext, LETTER_DATE timestamp,
  -- A document's mails copied to its task when a proposal asks for it (frmBulkTasksAdding.LinkDocToTask, GENO_CORRES 1).
  MAIL_ID int, MAIL_SUBJECT citext);
CREATE TABLE TEMPLATE_HDR (TEMPLATE_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, TEMPLATE_NAME citext,
  -- The template's file type and file (see TEMPLATE_DTL below).
  TEMPLATE_TYPE citext, FILE_ID int);
-- Transmittal mail templates: characteristics holding several list values (MULTIPLE_LOV) and those values per object;
-- how list values are written (SYS_CONFIG.FORMAT_CUST_LOV 0 value, 1 description, 2 value(description), 3 description(value)).
CREATE TABLE CUSTOM_OBJECT_CHAR_LOV_VALUES (OBJECT_ID int NOT NULL, OBJECT_TYPE int NOT NULL, CHAR_ID int NOT NULL, LOV_ID int NOT NULL,
  -- The revision a value belongs to (the task jobs' Refer_Link_Doc matches on it).
  OBJECT_REV_NO int NOT NULL DEFAULT 0);
-- The web links a mail gives to an object: the server's web access address (INTERNAL_ATOM_URL for INTERNAL_* links, else
-- EXTERNAL_ATOM_URL) asking for the object type with the encrypted, URL-encoded object token; empty where no address is set.
CREATE FUNCTION MAIL_MAPPING_LINKS(p_link text, p_object_type int, p_server_id int, p_object_id int, p_token text) RETURNS text LANGUAGE sql STABLE AS $$
  SELECT CASE WHEN COALESCE(X.URL, '') = '' THEN '' ELSE X.URL || CASE WHEN strpos(X.URL, '?') > 0 THEN '&' ELSE '?' END
    || 'ObjectType=' || p_object_type || '&Token=' || COALESCE(p_token, '') END
  FROM (SELECT (SELECT CASE WHEN upper(p_link) LIKE 'INTERNAL%' THEN INTERNAL_ATOM_URL ELSE EXTERNAL_ATOM_URL END FROM SERVER_MST
    WHERE SERVER_ID = p_server_id)::text AS URL) X $$;
-- Escalation of meeting action items (MOM_DETAILS of a meeting MOM_ID, due on COMP_DATE): LOGIN_NAME is told from
-- ALERT_INTERVAL hours before the item is due, at most NO_OF_ALERTS times (ALERT_COUNT so far), while STATUS is 1; the
-- items' actionees.
CREATE TABLE MOM_ESCAL (MOM_ID int NOT NULL, ITEM_ID int NOT NULL, LOGIN_NAME citext NOT NULL, ALERT_INTERVAL int DEFAULT 0,
  NO_OF_ALERTS int DEFAULT 1, ALERT_COUNT int NOT NULL DEFAULT 0, STATUS int DEFAULT 1);
CREATE TABLE MOM_AI_ACTIONEE (MOM_ID int NOT NULL, ITEM_ID int NOT NULL, ACTIONEE citext NOT NULL);
-- Stamps and signatures placed on a document's PDF (a specter: SPECTOR_ID is its DOC_INFO_ASSO.DOC_ID_ASSO, or the document
-- for its main file) in the PDF viewer: who placed which image (SIGNATURE_FILE_ID) for what, at the document's revision and
-- version; STATUS 1 in force, 0 removed, 2 obsolete (the document changed since). Where each stamp sits: TYPE 0 image,
-- 1 text (the PURPOSE), page coordinates in points, its angle. A user's own signature image (USER_MSTR.SIGN_FILE_ID) and the
-- font and colour of text stamps (PDF_SIGNATURE_CONFIGURATION, one row).
CREATE TABLE PDF_SIGNATURE (SPECTOR_ID int NOT NULL, STAMP_ID int NOT NULL, DOC_REV_NO int, DOC_VERSION_NO int, LOGIN_NAME citext,
  SIGNATURE_FILE_ID int, PURPOSE citext, DATE timestamp, STATUS int DEFAULT 1, REMARK citext, PAGE_NO int DEFAULT 0, OPACITY int);
CREATE TABLE PDF_SIGNATURE_LOCATION (SPECTOR_ID int NOT NULL, STAMP_ID int NOT NULL, TYPE int DEFAULT 0, "left" int, TOP int, WIDTH int,
  HEIGHT int, ROTATE_ANGLE numeric(6,2) DEFAULT 0, IS_ROTATED int DEFAULT 0);
CREATE TABLE PDF_SIGNATURE_CONFIGURATION (FONT citext, FONT_SIZE numeric(5,2), FONT_STYLE int, COLOR_A int, COLOR_R int, COLOR_G int, COLOR_B int);
-- The comments of workflow steps, each kept once (WF_RUN_ROUTING_HISTORY.ROUTING_COMMENTS_ID).
CREATE TABLE MESSAGE_CONTENT_MASTER (MESSAGE_CONTENT_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, MESSAGE_CONTENT citext);
-- The copy of a document a user took to comment on (DocumentTools.OpenDocForCommenting): where it is, on which machine.
CREATE TABLE DOCUMENT_COMMENTING (LOGIN_NAME citext NOT NULL, PATH citext, IDOC_ID int NOT NULL, MACHINE_NAME citext, VERSION_NO int);
-- Earlier versions of a document within its revision (checked in over again), as DOC_INFO_REV keeps revisions.
CREATE TABLE DOC_INFO_VER (IDOC_ID int NOT NULL, INT_REV_NO int NOT NULL, VERSION_NO int NOT NULL, DOC_NO citext, FILE_ID int,
  FILE_COMPOSITION int, IS_PUBLISHED int DEFAULT 0, CREATED_BY citext, CREATED_ON timestamp);
-- File templates (TEMPLATE_HDR) a document's properties are written into (DOC_INFO.TEMPLATE_ID): the template's file
-- type, and its mapping: which property (WRENCH_TABLE.WRENCH_FIELD of the object OBJECT_TYPE: 0 document, 1 system, 2 task, 3 part, 4 BOM, 5 routing,
-- 6 project) goes where (CHAR_MODE 0 file attributes, 1 file properties, 2 custom file properties; LOCATION, CONTAINER; the
-- bookmark BOOKMARK_MSG of HTML and Word files), and which custom characteristics (TEMPLATE_DTL_CUSTOM). The file types a
-- template can be written into (MAPPING_FILE_EXTENTIONS), the program that writes each (FILE_EXTERNAL_APPLICATION).
CREATE TABLE TEMPLATE_DTL (TEMPLATE_ID int NOT NULL, WRENCH_TABLE citext, WRENCH_FIELD citext, CHAR_MODE int, LOCATION citext, CONTAINER citext,
  SIGNATURE int DEFAULT 0, INITIAL int DEFAULT 0, OBJECT_TYPE int DEFAULT 0, INTEGRATED_OBJECT int, QUERY_NAME citext, QUERY_FIELD citext,
  CHAR_NAME citext, WF_ID int, STAGE_ID int, GROUP_CODE int, BOOKMARK_MSG citext,
  -- For a signature, the column that gives the signing user's login (as DOC_TEMPLATE_MAP_CHAR_LIST).
  SIGNATURE_LOGIN_NAME citext);
CREATE TABLE TEMPLATE_DTL_CUSTOM (TEMPLATE_ID int NOT NULL, CLASS_ID int NOT NULL, CHAR_ID int NOT NULL, SIGNATURE int DEFAULT 0, INITIAL int DEFAULT 0,
  CHAR_MODE int, LOCATION citext, CONTAINER citext, BOOKMARK_MSG citext);
CREATE TABLE CUSTOM_CLASS_MSTR (CLASS_ID int PRIMARY KEY, CLASS_NAME citext);
CREATE TABLE MAPPING_FILE_EXTENTIONS (FILE_TYPE int NOT NULL, FILE_EXTETION citext NOT NULL);
CREATE TABLE FILE_EXTERNAL_APPLICATION (FILE_TYPE int NOT NULL, EXT_APPLICATION citext);

-- Users and groups administration (frmBasicDetails, frmGroups, frmGroupList, calendars) -----------------
-- The administrators of a group.
CREATE TABLE USER_GROUP_ACCESS (GROUP_CODE int NOT NULL, USER_ID int, LOGIN_NAME citext NOT NULL);
-- One-row counters that Tools.GetNextID moves on.
CREATE TABLE COUNTERS_MASTER (NEXT_USER_AUTHENTICATION_ID int);
-- Working calendars (frmCalendarUserList picks one for a user or a group).
CREATE TABLE CALENDAR_MASTER (CALENDAR_ID serial PRIMARY KEY, CALENDAR_NAME citext NOT NULL,
  -- The working week: its first day (1 Sunday .. 7 Saturday) and working hours a day and a week.
  WEEK_STARTS_ON int, HOURS_DAY numeric(5,2), HOURS_WEEK numeric(5,2));
-- Project rights on a genealogy node (OBJECT_TYPE 5: project) for a user and for a group.
CREATE TABLE SEC_GENEALOGY_USER (GENO_KEY int NOT NULL, OBJECT_TYPE int NOT NULL, LOGIN_NAME citext NOT NULL, CAN_EDIT int DEFAULT 0);
CREATE TABLE SEC_GENEALOGY_USER_GRP (GENO_KEY int NOT NULL, OBJECT_TYPE int NOT NULL, USER_GROUP_ID int NOT NULL, CAN_EDIT int DEFAULT 0);
-- The users notified of a task; smart folders published to a group.
CREATE TABLE ALRARO_NOTIFICATION (TASK_ID int NOT NULL, LOGIN_NAME citext NOT NULL);
CREATE TABLE PERSONAL_FOLDER_PUBLISHED_GROUP (FOLDER_ID int NOT NULL, GROUP_CODE int NOT NULL, PUBLISHED_BY citext, PUBLISHED_ON timestamp);
-- What else refers to a user group, cleared when frmGroups deletes the group: document security, distribution lists, project
-- transmittal and lifecycle links, property security, published views, workflow stage CC groups.
CREATE TABLE SEC_DOC_UG (IDOC_ID int, USER_GROUP_ID int NOT NULL);
CREATE TABLE DISTRIBUTION_LIST_GROUP (DIST_LIST_ID int, GROUP_CODE int NOT NULL);
CREATE TABLE DISTRIBUTION_LIST_ORDER_GROUP (ORDER_ID int, GROUP_CODE int NOT NULL);
CREATE TABLE ORDER_TRANS_TYPE_GRP_LINK (ORDER_ID int, TRANS_TYPE_ID int, GROUP_CODE int NOT NULL);
CREATE TABLE ORDER_LCS_GRP_LINK (ORDER_ID int, STATUS_CODE citext, GROUP_CODE int NOT NULL);
CREATE TABLE ORDER_LCS_USER_GROUP_DISTRIBUTION (ORDER_ID int, STATUS_CODE citext, GROUP_CODE int NOT NULL);
CREATE TABLE SEC_GROUP_PROPERTY_HDR (SEC_GROUP_PROPERTY_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, GROUP_CODE int NOT NULL);
CREATE TABLE SEC_GROUP_PROPERTY_OBJECT_DTL (SEC_GROUP_PROPERTY_ID int NOT NULL, OBJECT_ID int);
CREATE TABLE VIEW_PUBLISH (VIEW_ID int, GROUP_CODE int NOT NULL);
CREATE TABLE WF_TEAM_STAGE_CC_RES_GROUP (WF_TEAM_ID int, STAGE_ID int, GROUP_CODE int NOT NULL);
-- Own password (frmChangePassword): a user's last passwords (SL_NO 1 the oldest).
CREATE TABLE USER_RECENT_PASSWORD (SL_NO int NOT NULL, LOGIN_NAME citext NOT NULL, USER_ID int, PASSWORD citext);
-- The attendees of a meeting (USER_TYPE: their role), searched before a user is disabled.
CREATE TABLE MOM_ATTENDEES (MOM_ID int NOT NULL, LOGIN_NAME citext NOT NULL, USER_TYPE int DEFAULT 0);
-- The mails of a recipient still to go out by external mail.
CREATE TABLE MAIL_RECIPIENTS (MAIL_ID int, MAIL_TO citext, EXT_MAIL_PENDING int DEFAULT 0);
-- The licences given to an origin (Master/GetOriginList NO_OF_LICENSE).
CREATE TABLE ORIGIN_LICENSE_ALLOCATION (ORIGIN_ID int PRIMARY KEY, NO_OF_LICENSE int DEFAULT 0);
-- A new user (frmBasicDetails): the default workspace (VW_*) and explorer (EVW_*) views a new user gets (WS_VIEWS,
-- MOM_VIEWS: the views and their files) and where they are kept; explorer modules hidden from a user; whether two users
-- may share a user name (CONFIG_MASTER.USER_NAME_DUPLICATION 0: no, 2: with a warning); sign-on settings; the defaults
-- of external references a user starts with.
CREATE TABLE CONFIG_WS (VW_DOC int, VW_TASK int, VW_CN int, VW_CR int, VW_MOM int, VW_MYDOC int, VW_ALRARO int,
  VW_DOC_SEARCH int, EVW_PROJECT int, EVW_ALRARO int, EVW_CR int, EVW_CN int, EVW_DOC int, VW_MOM_MODULE int, EVW_CORRES int);
CREATE TABLE MOM_VIEWS (VIEW_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, FILE_ID int);
CREATE TABLE WS_USER_DEFAULT_VIEWS (LOGIN_NAME citext NOT NULL, FILE_ID int, TYPE int);
CREATE TABLE MOM_USER_DEFAULT_VIEWS (LOGIN_NAME citext NOT NULL, FILE_ID int);
CREATE TABLE EXPLORER_USER_DEFAULT_VIEWS (LOGIN_NAME citext NOT NULL, FILE_ID int, TYPE int, DOC_TYPE int);
CREATE TABLE HIDDEN_EXPLORER_MODULES (LOGIN_NAME citext NOT NULL, MODULE_OBJ_TYPE int NOT NULL);
CREATE TABLE CONFIG_MASTER (USER_NAME_DUPLICATION int);
CREATE TABLE CONFIG_ACCESS_CONTROL (SINGLE_SIGN_ON_TYPE int DEFAULT 0, SAML_AUTHENTICATION_TYPE int DEFAULT 0);
CREATE TABLE DOC_LINK_DEFAULTS (GENO_KEY int, SHT_SIZE int);

-- gaps: specter files, transmittal support, plan notifications, template synchronisation ----------------------------
-- Transmittal support (DocumentTools.IsTransmittalCreated, RemoveTransmittalQueue): the TRANS_QUEUE entries a workflow
-- run made for the object when it reached a release transmittal stage (STAGE_TYPE 2: QUEUE_TYPE 1 release) or a final
-- release stage (STAGE_TYPE 4: QUEUE_TYPE 0 final release).
-- The number of transmittals made from those entries (their documents in TRANS_DOC_DET by QUEUE_ID).
CREATE FUNCTION DOC_IS_TRANSMITTAL_CREATED(p_object_id int, p_run_id int, p_next_stage_type int) RETURNS int LANGUAGE sql STABLE AS $$
  SELECT COUNT(DISTINCT TM.TRANS_ID)::int FROM TRANS_QUEUE TQ INNER JOIN TRANS_DOC_DET TD ON TD.QUEUE_ID = TQ.QUEUE_ID
    INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID = TD.TRANS_ID
  WHERE TQ.OBJECT_ID = p_object_id AND TQ.RUN_ID = p_run_id
    AND TQ.QUEUE_TYPE = CASE p_next_stage_type WHEN 2 THEN 1 WHEN 4 THEN 0 END $$;
-- Takes those entries that no transmittal was made from off the queue; gives the number taken off.
CREATE FUNCTION UTIL_DOC_REMOVE_TRANS_QUEUE(p_run_id int, p_object_id int, p_next_stage_type int) RETURNS int LANGUAGE sql AS $$
  WITH d AS (DELETE FROM TRANS_QUEUE TQ WHERE TQ.OBJECT_ID = p_object_id AND TQ.RUN_ID = p_run_id
      AND TQ.QUEUE_TYPE = CASE p_next_stage_type WHEN 2 THEN 1 WHEN 4 THEN 0 END
      AND NOT EXISTS (SELECT 1 FROM TRANS_DOC_DET TD WHERE TD.QUEUE_ID = TQ.QUEUE_ID) RETURNING 1)
  SELECT COUNT(*)::int FROM d $$;
-- SQL Server's STUFF(text, start, length, insert): the text with length characters from start replaced (NULL for a start
-- outside the text), as the given SQL takes the leading separator off a list joined with FOR XML PATH (string_agg here).
CREATE FUNCTION STUFF(p_text text, p_start int, p_length int, p_insert text) RETURNS citext LANGUAGE sql IMMUTABLE AS $$
  SELECT CASE WHEN p_start < 1 OR p_start > length(p_text) OR p_length < 0 THEN NULL
    ELSE overlay(p_text placing p_insert from p_start for p_length)::citext END $$;
-- Plan notifications mailed (cWorkBreakdownStructure.ProcessALRARONotification): a user notified of a task
-- (ALRARO_NOTIFICATION) gets the mail of each event (ALRARO_NOTIFICATION_CONTENTS.MAIL_EVENT 0 scheduled, 1 actually
-- completed) once.
CREATE TABLE ALRARO_NOTIFICATION_MAILED (TASK_ID int NOT NULL, LOGIN_NAME citext NOT NULL, MAIL_EVENT int NOT NULL, MAIL_ID int,
  MAILED_ON timestamp, PRIMARY KEY (TASK_ID, LOGIN_NAME, MAIL_EVENT));
-- Document properties written into file templates (DocumentTools.Synchronize_With_DocumentTemplate):
-- workflows (a workflow team works one, WF_TEAM_MST.WF_ID);
CREATE TABLE WF_MST (WF_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, WF_NAME citext);
-- the properties a template may map (WRENCH_TABLE.FIELD_NAME of the object OBJECT_TYPE), with, for a signature, the
-- column that gives the signing user's login (SIGNATURE_LOGIN_NAME);
CREATE TABLE DOC_TEMPLATE_MAP_CHAR_LIST (OBJECT_TYPE int NOT NULL, WRENCH_TABLE citext NOT NULL, FIELD_NAME citext NOT NULL,
  SIGNATURE_LOGIN_NAME citext);
-- SQL Server's INFORMATION_SCHEMA.COLUMNS as the given SQL reads it (the translator names this view for it): the
-- tables' and columns' names as the SQL spells them (upper case), SQL Server's names of the types.
CREATE VIEW SQLSERVER_COLUMNS AS
  SELECT upper(table_name)::citext AS TABLE_NAME, upper(column_name)::citext AS COLUMN_NAME,
    (CASE WHEN udt_name = 'citext' OR data_type IN ('text', 'character varying') THEN 'nvarchar'
      WHEN data_type LIKE 'timestamp%' THEN 'datetime' WHEN data_type = 'integer' THEN 'int' WHEN data_type = 'double precision' THEN 'float'
      ELSE data_type END)::citext AS DATA_TYPE
  FROM information_schema.columns WHERE table_schema = current_schema();
-- the views the document's, part's and BOM's mapped properties are read through (joined one to one on the object's id):
-- the names of the users in their user columns, the numbers of the correspondence linked to a document
-- (DOC_CORRESPONDENCE_DET, OBJECT_TYPE 0) as one list, the names of a correspondence document's people.
CREATE VIEW DOC_INFO_VIEW AS
  SELECT DI.IDOC_ID, UC.USER_NAME AS CREATED_BY_NAME, UE.USER_NAME AS LAST_EDITED_BY_NAME, UA.USER_NAME AS APPROVED_BY_NAME,
    UR.USER_NAME AS RELEASED_BY_NAME
  FROM DOC_INFO DI LEFT JOIN USER_MSTR UC ON UC.LOGIN_NAME = DI.CREATED_BY LEFT JOIN USER_MSTR UE ON UE.LOGIN_NAME = DI.LAST_EDITED_BY
    LEFT JOIN USER_MSTR UA ON UA.LOGIN_NAME = DI.APPROVED_BY LEFT JOIN USER_MSTR UR ON UR.LOGIN_NAME = DI.RELEASED_BY;
CREATE VIEW PART_MASTER_VIEW AS
  SELECT PM.PART_ID, UC.USER_NAME AS CREATED_BY_NAME, UE.USER_NAME AS LAST_EDITED_BY_NAME, UA.USER_NAME AS APPROVED_BY_NAME,
    UR.USER_NAME AS RELEASED_BY_NAME
  FROM PART_MASTER PM LEFT JOIN USER_MSTR UC ON UC.LOGIN_NAME = PM.CREATED_BY LEFT JOIN USER_MSTR UE ON UE.LOGIN_NAME = PM.LAST_EDITED_BY
    LEFT JOIN USER_MSTR UA ON UA.LOGIN_NAME = PM.APPROVED_BY LEFT JOIN USER_MSTR UR ON UR.LOGIN_NAME = PM.RELEASED_BY;
CREATE VIEW BOM_HDR_VIEW AS
  SELECT BH.BOM_ID, UC.USER_NAME AS CREATED_BY_NAME, UE.USER_NAME AS LAST_EDITED_BY_NAME
  FROM BOM_HDR BH LEFT JOIN USER_MSTR UC ON UC.LOGIN_NAME = BH.CREATED_BY LEFT JOIN USER_MSTR UE ON UE.LOGIN_NAME = BH.LAST_EDITED_BY;
CREATE VIEW CORRES_REF_NO_VIEW AS
  SELECT DCD.OBJECT_ID AS IDOC_ID, string_agg(DISTINCT DI.DOC_NO::text, ', ')::citext AS CORRES_REF_NO
  FROM DOC_CORRESPONDENCE_DET DCD INNER JOIN DOC_CORRESPONDENCE DC ON DC.CORR_ID = DCD.CORR_ID INNER JOIN DOC_INFO DI ON DI.IDOC_ID = DC.IDOC_ID
  WHERE DCD.OBJECT_TYPE = 0 GROUP BY DCD.OBJECT_ID;
CREATE VIEW DOC_CORRESPONDENCE_VIEW AS
  SELECT DC.IDOC_ID, UT.USER_NAME AS TO_BE_REPLIED_BY_NAME, UR.USER_NAME AS REPLY_RECEIVED_BY_NAME
  FROM DOC_CORRESPONDENCE DC LEFT JOIN USER_MSTR UT ON UT.LOGIN_NAME = DC.TO_BE_REPLIED_BY LEFT JOIN USER_MSTR UR ON UR.LOGIN_NAME = DC.REPLY_RECEIVED_BY;
-- The origins a file is shared with (SHARE_TYPE 2: not shared), as DocumentTools.Get_Attachments_Accessible_For_User reads them.
CREATE TABLE FILE_ORIGIN (FILE_ID int NOT NULL, ORIGIN_ID int NOT NULL, SHARE_TYPE int NOT NULL DEFAULT 0);

-- What the document, viewing, template and transmittal jobs name ---------------------------------
-- The file types of linked (external reference) files: whether a type may be linked, whether its xrefs are mandatory
-- and processed automatically, how a drawing's xref paths are reset (FETCH_MODE 1: not at all), the program of the
-- type; a project's own choices for the types (ORDER_DOC_LINK_TYPES).
CREATE TABLE DOC_LINK_TYPES (LINK_TYPE_ID int PRIMARY KEY, EXTENSION citext NOT NULL, ASSOCIATED_APPLICATION citext, FETCH_MODE int DEFAULT 0,
  ALLOW_LINKING int DEFAULT 0, IS_XREF_MANDATORY int DEFAULT 0, PROCESS_XREF_AUTOMATICALLY int DEFAULT 0);
CREATE TABLE ORDER_DOC_LINK_TYPES (ORDER_ID int NOT NULL, LINK_TYPE_ID int NOT NULL, ALLOW_LINKING int DEFAULT 0, IS_XREF_MANDATORY int DEFAULT 0,
  PROCESS_XREF_AUTOMATICALLY int DEFAULT 0);
-- Viewing and printing: the viewer's watermarks per document status (STATUS_TYPE_ID, a Document_Status); the pen a
-- sheet size of a file type is printed with.
CREATE TABLE WATERMARK_SETTING (STATUS_TYPE_ID int NOT NULL);
CREATE TABLE PEN_SETTINGS_MSTR (PEN_ID int PRIMARY KEY, PEN_NAME citext);
CREATE TABLE CONFIG_PRINT_PAPERSIZE (SHEET_SIZE int NOT NULL, FILE_TYPE citext NOT NULL, PEN_ID int);
-- Templates: where a title block goes into a document's drawing; the masters the template queries join to a task, a
-- part and a BOM; the type of a workflow's stages.
CREATE TABLE BLOCK_INSERT_POSITION (IDOC_ID int PRIMARY KEY, INSERT_POINT_X double precision DEFAULT 0, INSERT_POINT_Y double precision DEFAULT 0,
  INSERT_POINT_Z double precision DEFAULT 0, ROTATION_ANGLE double precision DEFAULT 0, SCALE_X double precision DEFAULT 1,
  SCALE_Y double precision DEFAULT 1, SCALE_Z double precision DEFAULT 1);
CREATE TABLE TASK_INFORMATION (TASK_ID int PRIMARY KEY);
CREATE TABLE CHKL_TRN_HDR (CHKL_TRN_ID int PRIMARY KEY);
CREATE TABLE UOM_MSTR (UOM_CODE citext PRIMARY KEY);
CREATE TABLE SHAPE_MASTER (SHAPE_ID int PRIMARY KEY);
CREATE TABLE SOURCE_MASTER (SOURCE_ID int PRIMARY KEY);
CREATE TABLE BOM_USAGE_MASTER (BOM_USAGE_ID int PRIMARY KEY);
CREATE TABLE BOM_GROUP_MASTER (BOM_GROUP_ID int PRIMARY KEY);
CREATE TABLE WF_STAGE_DET (WF_ID int NOT NULL, STAGE_ID int NOT NULL, STAGE_TYPE int DEFAULT 0, PRIMARY KEY (WF_ID, STAGE_ID));
-- Transmittals: the transmittal types a project uses; the custom characteristic values of a transmittal's documents
-- (MailTools.CollectDocCustomDetails): each document's CUSTOM_DOC_CHAR_DETAILS row at its transmitted revision, with
-- IDOC_ID and INT_REV_NO. The characteristics are columns added to CUSTOM_DOC_CHAR_DETAILS as they are set up, so the
-- rows take the type of TRANS_DOC_CUSTOM, a table (always empty) that inherits those columns.
CREATE TABLE ORDER_TRANSMITTAL_TYPES (ORDER_ID int NOT NULL, TRANS_TYPE_CODE citext NOT NULL);
-- The keys keep the caller's spelling (it leaves IDOC_ID and INT_REV_NO out of the values it copies).
CREATE TABLE TRANS_DOC_CUSTOM ("IDOC_ID" int, "INT_REV_NO" int) INHERITS (CUSTOM_DOC_CHAR_DETAILS);
CREATE FUNCTION FIND_TRANS_DOC_CUSTOM(p_trans_id int) RETURNS SETOF TRANS_DOC_CUSTOM LANGUAGE sql STABLE AS $$
  SELECT jsonb_populate_record(NULL::TRANS_DOC_CUSTOM, to_jsonb(C) || jsonb_build_object('IDOC_ID', TD.IDOC_ID, 'INT_REV_NO', TD.INT_REV_NO))
  FROM TRANS_DOC_DET TD INNER JOIN ONLY CUSTOM_DOC_CHAR_DETAILS C ON C.OBJECT_ID = TD.IDOC_ID AND C.OBJECT_REV_NO = TD.INT_REV_NO
    AND C.OBJECT_TYPE = 0
  WHERE TD.TRANS_ID = p_trans_id $$;
-- What the first commit's SQL names besides ------------------------------------------
-- Submittals (MailTools.GenerateMessageandSubjectforSubmittalMail): the files of a submittal (FILE_INDEX), each of a
-- submittal document type; its mail's <<placeholders>> are MAPPING_MASTER's OBJECT_TYPE 39 over SUBMITTAL_DET.
CREATE TABLE SUBMITTAL_DOC_TYPE (DOC_TYPE_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, DOC_TYPE citext NOT NULL);
CREATE TABLE SUBMITTAL_DET (SUBMITTAL_ID int NOT NULL, SUBMITTAL_FILE_ID int NOT NULL, SUBMITTAL_DOC_TYPE_ID int);
-- Where PDFs are made (DocumentTools.CheckPDFConversionInstance): an instance (Enumerators.PDFGenerationInstances, or the
-- callers' own -1 template synchronisation, -4 reports) makes PDFs where CHECK_STATE is 1; none without a row.
CREATE TABLE PDF_CONVERSION_INSTANCES (INSTANCE_ID int PRIMARY KEY, CHECK_STATE int DEFAULT 0);
-- A calendar's days off and extra working days (DAY_STATUS 0 off, else working) over its working week.
CREATE TABLE CALENDAR_DETAILS (CALENDAR_ID int NOT NULL, CALENDAR_DATE timestamp NOT NULL, DAY_STATUS int DEFAULT 0);
-- Escalation of a correspondence awaiting its reply (MailTools.GetMail_Nucleus CheckEscalationForReplyDate): on the reply
-- date (SEND_MAIL_ON_REPLY_DATE 1) or DAYS_AFTER_REPLY_DATE days after it, the mail SUBJECT, MESSGE goes to its users.
CREATE TABLE CORR_NOTIFICATION (CORR_ID int PRIMARY KEY, SEND_MAIL_ON_REPLY_DATE int DEFAULT 0, DAYS_AFTER_REPLY_DATE int,
  DAYS_BEFORE_REPLY_DATE int, SUBJECT citext, MESSGE citext);
CREATE TABLE CORR_NOTIFICATION_USERS (CORR_ID int NOT NULL, LOGIN_NAME citext NOT NULL);
-- What holds a document that is to be deleted (DocumentTools.ShowDocumentDeletionFailureHelp): documents attached to change
-- requests, documents of projects.
CREATE TABLE CR_ATTACHMENTS (CR_ID int NOT NULL, IDOC_ID int NOT NULL);
CREATE TABLE ORDER_DOCUMENTS (ORDER_ID int NOT NULL, IDOC_ID int NOT NULL);
-- The custom characteristics of each class, with the object types the class is for (ALRAROPublicTools.GetColumnsOfCustumChar).
CREATE VIEW CUSTOM_CHAR_DETAILS_VIEW AS
  SELECT L.OBJ_TYPE, CC.CLASS_ID, C.CHAR_ID, C.CHAR_NAME, C.FIELD_NAME, C.TABLE_ID FROM CUSTOM_CHAR_MSTR C
    INNER JOIN CUSTOM_CLASS_CHAR_MSTR CC ON CC.CHAR_ID = C.CHAR_ID INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK L ON L.CLASS_ID = CC.CLASS_ID;
-- The default workflow team of a document category and type (DocumentTools.Get_DefaultWorkflowTeam).
CREATE TABLE DOC_CATE_TYPE_MSTR (CATE_CODE citext NOT NULL, DOC_TYPE_CODE citext NOT NULL, WF_TEAM_ID int);
-- The common check-out and copy-out folders of a document level (DP_LEVEL_DOC.ENABLE_COMMN_*_PATH 1) per project
-- (PROJECT_ID -2: any project); IS_OVERRIDE_PATH 1 lets the user choose another folder.
CREATE TABLE DOC_CHECKOUT_PATH_CONFIG (GENO_KEY int NOT NULL, PROJECT_ID int NOT NULL, CHKOUT_PATH citext, IS_OVERRIDE_PATH int DEFAULT 0);
CREATE TABLE DOC_COPYOUT_PATH_CONFIG (GENO_KEY int NOT NULL, PROJECT_ID int NOT NULL, COPYOUT_PATH citext, IS_OVERRIDE_PATH int DEFAULT 0);
-- Earlier versions of an association (DOC_INFO_ASSO): its file at each ASSO_VER_NO (DocumentTools.View_Associated).
CREATE TABLE DOC_INFO_ASSO_VER (DOC_ID_ASSO int NOT NULL, ASSO_VER_NO int NOT NULL, FILE_ID int, LINK_OBJECT_TYPE int DEFAULT 0);
-- Placeholders by object (frmConfigureMail's list over all objects).
CREATE TABLE FIELD_MAPPING_DETAILS (OBJECT_NAME citext NOT NULL, FIELD_DESCR citext NOT NULL);
-- The servers a project's documents are copied to (DocumentTools.RaiseReplicationRequest).
CREATE TABLE ORDER_REPLICA_SERVER_CONFIG (ORDER_ID int NOT NULL, SERVER_ID int NOT NULL);
-- The plant an object was made in (OPERATION_TYPE 0: created; DocumentTools.CheckExtendedObjects).
CREATE TABLE PLANT_OBJECTS (OBJECT_TYPE int NOT NULL, OBJECT_ID int NOT NULL, PLANT_ID int NOT NULL, OPERATION_TYPE int NOT NULL DEFAULT 0);
-- The stages a workflow run goes on to from a routing step (DocumentTools' template synchronisation reads their users).
CREATE TABLE TEMP_NEXT_STAGE_IDS (RUN_ID int NOT NULL, ROUTING_ID int NOT NULL, STAGE_ID int NOT NULL);
