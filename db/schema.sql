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

-- Tasks (ALRARO): plans (ALRARO_HEADER), their tasks (ALRARO_DETAILS), task links to documents, parts, BOMs and
-- other tasks (ALRARO_OBJECTS; OBJECT_TYPE 0 document, 1 task, 2 part, 9 action item; LINK_TYPE 0 linked,
-- 1 referred), each with its *_REV copy per revision. Task STATUS: 0 created, 1 scheduled, 2 sent to its
-- workflow, 3 paused, 4 closed.
CREATE TABLE ALRARO_HEADER (
  ALRARO_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, ORDER_ID int, STATUS int NOT NULL DEFAULT 0, ALRARO_REVNO int NOT NULL DEFAULT 0,
  EARNED_VALUE numeric(18,4), LOCKED_BY citext, LOCKED_ON timestamp, CREATED_BY citext, CREATED_ON timestamp,
  LAST_EDITED_BY citext, LAST_EDITED_ON timestamp);
CREATE TABLE ALRARO_DETAILS (
  TASK_ID int PRIMARY KEY, ALRARO_ID int NOT NULL, TASK_REVNO int NOT NULL DEFAULT 0, PARENT_ID int,
  TASK_NAME citext, TASK_CODE citext, GENO_KEY int, DOC_GENO_KEY int, PART_GENO_KEY int, STATUS int NOT NULL DEFAULT 0,
  FORECAST_START_DATE timestamp, FORECAST_FINISH_DATE timestamp, ACT_START_DATE timestamp, ACT_FINISH_DATE timestamp,
  ACT_START_DATE_MANUAL timestamp, ACT_FINISH_DATE_MANUAL timestamp, INTR_START_DATE timestamp, INTR_FINISH_DATE timestamp,
  FORCAST_DATE timestamp, MEETING_DATE timestamp, PLAN_START_DATE timestamp, PLAN_FINISH_DATE timestamp,
  BASELINE_START_DATE timestamp, BASELINE_FINISH_DATE timestamp, BASELINE_DURATION numeric(18,2),
  PERCENT_COMPLETED numeric(6,2) NOT NULL DEFAULT 0, WORK_PERCENT numeric(6,2), SCHEDULED_PERCENT numeric(6,2), REMARKS citext,
  WF_TEAM_ID int, PRIORITY int, STATUS_UPDATE_METHOD int, IS_MILESTONE int NOT NULL DEFAULT 0, IS_CUST_SCH int NOT NULL DEFAULT 0,
  IS_EXPORTABLE int, IS_DOCUMENTTASK int NOT NULL DEFAULT 0, IS_SUMMARY int NOT NULL DEFAULT 0, CUST_WEIGHTAGE numeric(18,4),
  BUDGETED_DURATION numeric(18,2), BUDGETED_COST numeric(18,2), KEY_TASK_ID int, CHECKLIST_ID int, DOC_ORGIN_CODE int,
  ORGIN_NAME_CODE citext, APR_REQ_CODE citext, DOC_NO citext, SHEET_NO citext, CLIENT_DOC_NO citext, VENDOR_DOC_NO citext,
  TASK_CHAR_GROUP_ID int, SYSTEM_ID int, AREACODE_ID int, APP_STATUS_CODE citext, REV_REQ int, CLIENT_REF citext,
  RECIVE_BACK_ON timestamp, IS_DELAYED int, TASK_LEVEL int, SLNO int, AUTO_SCH_OPTION int,
  CREATED_BY citext, CREATED_ON timestamp, LAST_EDITED_BY citext, LAST_EDITED_ON timestamp, APPROVED_BY citext, APPROVED_ON timestamp,
  CLOSED_BY citext, CLOSED_ON timestamp, RELEASED_BY citext, RELEASED_ON timestamp);
CREATE TABLE ALRARO_DETAILS_REV (LIKE ALRARO_DETAILS, ALRARO_REVNO int);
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
-- Progress rules of a task: reaching a workflow stage (STAGE_NAME), an approval status (APP_STAT_CODE) or a
-- lifecycle status (LCS_CODE) completes COMPLETION_PERCENTAGE of the task.
CREATE TABLE ALRARO_TASK_RULES (RULE_ID int NOT NULL, TASK_ID int NOT NULL, TASK_REV_NO int NOT NULL DEFAULT 0, RULE_SET_ID int,
  STAGE_NAME citext, SL_NO int, RULE_DESCRIPTION citext, FORECAST_FINISH_DATE timestamp, ACT_FINISH_DATE timestamp, PLAN_FINISH_DATE timestamp,
  COMPLETION_PERCENTAGE numeric(6,2), APP_STAT_CODE citext, LCS_CODE citext);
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
  AUTO_TSK_LINK int NOT NULL DEFAULT 0, AUTO_TSK_LINK_BASED_ON int, DEF_TSK_GENO int);
CREATE TABLE WF_TEAM_MST (WF_TEAM_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, WF_TEAM_NAME citext NOT NULL);
-- Stage states of a workflow run: 0 open, 1 closed, 3 skipped.
CREATE TABLE WF_RUN_STAGE_STATUS (RUN_ID int NOT NULL, STAGE_ID int NOT NULL, STATUS int NOT NULL DEFAULT 0, OPENED_ON timestamp, CLOSED_ON timestamp);
-- The routing steps of a workflow run (Nucleus_GateWay.cWorkFlow): who a step went to, whether it is read, alerted, on hold.
CREATE TABLE WF_RUN_ROUTING_HISTORY (RUN_ID int NOT NULL, ROUTING_ID int NOT NULL, ROUTING_SUB_ID int NOT NULL DEFAULT 0, FROM_ROUT_SUB_ID int,
  SENT_TO_STAGE_ID int, SENT_BY citext, SENT_TO citext, SENT_DATE timestamp, STATUS int NOT NULL DEFAULT 0, WF_ON_HOLD int NOT NULL DEFAULT 0,
  IS_READ int NOT NULL DEFAULT 0, ALERT_DATE timestamp, ALERT_STATUS int, GUIDED_UNGUIDED int, ROUTE_SUB_TYPE int, ROUTING_COMMENTS citext);
-- Action items of meetings (OBJECT_TYPE 9 of ALRARO_OBJECTS): STATUS 0 open.
CREATE TABLE MOM_DETAILS (ITEM_ID int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY, ITEM_DESC citext, STATUS int NOT NULL DEFAULT 0);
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
