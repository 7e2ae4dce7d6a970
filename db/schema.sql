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
  SERVER_ID int PRIMARY KEY, SERVER_DESC citext, SERVER_URL citext, EXT_SERVER_URL citext, WEB_API_SERVER_URL citext,
  WEB_API_SERVER_EXTERNAL_URL citext, INTERNAL_ATOM_URL citext, EXTERNAL_ATOM_URL citext, DISABLED int DEFAULT 0);
CREATE TABLE USER_MSTR (
  LOGIN_ID int, USER_ID int, LOGIN_NAME citext PRIMARY KEY, USER_NAME citext, PASSWORD citext, TEMP_PASSWORD citext,
  VALID_FROM timestamp, VALID_TO timestamp, USERDISABLED int DEFAULT 0, ENABLE_PROJ_SECURITY int DEFAULT 0,
  SHOW_PROJ_INDEPENDENT_DOCS int DEFAULT 0, MAIL_INTERVEL int, IS_VIP_USER int DEFAULT 0, ORIGIN_CODE citext,
  PWD_LAST_EDITED_ON timestamp, SHOW_PERSONAL_FOLDER_ONLY int DEFAULT 0, SHOW_WRENCH_ENTERPRISE int DEFAULT 1,
  SHOW_PERSONAL_FOLDER int DEFAULT 1, SHOW_WS int DEFAULT 1, SHOW_TRANSMITTAL int DEFAULT 1, SHOW_DOC_SEARCH int DEFAULT 1,
  SHOW_PART_SEARCH int DEFAULT 1, SHOW_BOM_SEARCH int DEFAULT 1, SHOW_DASH_BOARD int DEFAULT 1, SHOW_CUSTOM_REPORT int DEFAULT 1,
  SHOW_CONTROL_PANEL int DEFAULT 1, SHOW_GENEALOGY int DEFAULT 1, SHOW_UTILITIES int DEFAULT 1, EXT_MAIL_ID citext,
  MOBILE citext, DEFAULT_SERVER_ID int, LOG_ON_DEF_SVR_ONLY int DEFAULT 0);
CREATE TABLE USER_PLANTS (LOGIN_NAME citext, PLANT_ID int);
CREATE TABLE USER_AUTHENTICATION_DETAILS (LOGIN_NAME citext, DOMAIN_MACID citext, WINDOWS_USER_NAME citext);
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
-- mail12: the mail queue (Nucleus_GateWay.cMail), mail settings and templates (MailTools) ----------------------
-- A user who may get no external mail.
ALTER TABLE USER_MSTR ADD COLUMN DENY_EXT_MAIL int DEFAULT 0;
-- A queued mail (the internal mail) and its recipients / attached documents; EXT_STATUS: 1 sent by SMTP, 0 no
-- recipient with an address, -1 failed (EXT_REMARKS). Mails of one bulk call share BATCH_MAIL_ID.
CREATE SEQUENCE MAIL_BATCH_SEQ;
CREATE TABLE MAIL_BOX (MAIL_ID serial PRIMARY KEY, BATCH_MAIL_ID int, SUBJECT citext, MESSAGE citext, OBJECT_ID int, OBJECT_TYPE int,
  PRIORITY int, OPERATION_ID int, EXT_MAIL_TYPE int, SENT_BY citext, SENT_ON timestamp, EXT_STATUS int, EXT_REMARKS citext, EXT_SENT_ON timestamp);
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
