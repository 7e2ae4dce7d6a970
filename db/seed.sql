-- Rows a fresh install needs.

-- Login: system settings (LIC_MODE stays empty: a fresh install with no licence runs as the demo version),
-- this machine as the one server, the administrator ADMIN (password Admin@123, stored encrypted by
-- Shared.Cryptography) in the group ADMIN, the password policy (enforced where IS_STRONG_PWD is 1: set below).
INSERT INTO SYS_CONFIG (ALLOW_SEL_CONNECTION, ALLOW_LOGIN_WITH_EMAIL, ALLOW_LOGIN_WITH_MOBILE_NO, TASK_SECURITY, ENABLE_ERR_LOG,
  DISABLE_PRINT_SCREEN, IS_STRONG_PWD, MAINTENANCE_MODE) VALUES (0, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO SERVER_MST (SERVER_ID, SERVER_DESC, SERVER_URL, WEB_API_SERVER_URL, DISABLED) VALUES (1, 'localhost', 'http://localhost/', 'http://localhost/', 0);
INSERT INTO USER_MSTR (LOGIN_ID, USER_ID, LOGIN_NAME, USER_NAME, PASSWORD, ORIGIN_CODE, DEFAULT_SERVER_ID, MAIL_INTERVEL, PWD_LAST_EDITED_ON)
  VALUES (1, 1, 'ADMIN', 'Administrator', 'dP16ZPVEUcDRO3sF1SV26A==', 'I', 1, 0, GETDATE());
INSERT INTO USER_PLANTS (LOGIN_NAME, PLANT_ID) VALUES ('ADMIN', 1);
INSERT INTO USER_GROUP_MSTR (GROUP_CODE, GROUP_DESC) VALUES (1, 'ADMIN');
INSERT INTO USERS_IN_GROUP (GROUP_CODE, LOGIN_NAME) VALUES (1, 'ADMIN');
INSERT INTO PASSWORD_POLICIES (PWD_EXPIRY_DAYS, MIN_PWD_LENGTH, MIN_UPPER_CASE, MIN_LOWER_CASE, MIN_NUMERIC, MIN_SPECIAL_CHAR, DISPLAY_POLICIES)
  VALUES (0, 8, 1, 1, 1, 1, 'At least 8 characters, with an upper-case and a lower-case letter, a digit and a special character.');
INSERT INTO ORG_STRUCTURE (ORG_KEY) VALUES (1);
INSERT INTO CONFIG_DOC (ENABLE_PUBLISHING, SHOW_UPLOAD_MANAGER) VALUES (0, 0);
INSERT INTO CONFIG_INTEGRATION DEFAULT VALUES;
INSERT INTO TIMESHEET_CONFIG (IS_DURATION_MANDATORY) VALUES (0);
ALTER SEQUENCE USER_MSTR_USER_ID_SEQ RESTART WITH 100;
ALTER SEQUENCE SERVER_MST_SERVER_ID_SEQ RESTART WITH 100;

-- pickers: the document origin types (ids as the code maps them: C 0, V 1, O 2, I 3)
INSERT INTO DOC_ORG_MSTR (ID, CODE, DESCR, IS_DEFAULT) VALUES (0, 'C', 'Customer', 0), (1, 'V', 'Vendor', 0), (2, 'O', 'Other Unit', 0), (3, 'I', 'Internal', 1);

-- Part and project settings (one row each). A part is released when its linked document is.
INSERT INTO CONFIG_PART (REL_PART_ON_DOC_REL) VALUES (1);
INSERT INTO CONFIG_ORDER (PROJ_REVISE_ON_LINE_ITEM_REVISION) VALUES (0);
-- The mail switches (internal and external mail allowed, Outlook not used) and the mail to a new user.
INSERT INTO CONFIG_MAIL (ALLOW_INTERNAL_MAIL, ALLOW_EXTERNAL_MAIL, ALLOW_SMS, SEND_MAIL_THROUGH_OUTLOOK, SEND_OUTLOOK_MAIL_IMMEDIATELY, SEND_OUTLOOK_MAIL_LATER)
VALUES (1, 1, 0, 0, 0, 0);
INSERT INTO MAIL_TEMPLATE_DEFAULT (TEMPLATE_DEFAULT_ID, SUBJECT, MESSAGE) VALUES (11290021, 'Your account',
  'Your login name is <<Login Name>> and your temporary password <<Temporary Password>>.<BR>Sign in: <<Internal Web Access Link>> <<External Web Access Link>>');
-- The placeholders of task and document mails (MAIL_MESSAGEINTERPRET), as frmConfigureMail offers them.
INSERT INTO MAPPING_MASTER (OBJECT_TYPE, TABLE_NAME, FIELD_NAME, FIELD_NAME_DISPLAY) VALUES
  (1, 'ALRARO_DETAILS', 'TASK_NAME', 'Task Name'),
  (1, 'ALRARO_DETAILS', '(SELECT OM.ORDER_NO FROM ALRARO_HEADER WH JOIN ORDER_MASTER OM ON OM.ORDER_ID = WH.ORDER_ID WHERE WH.ALRARO_ID = ALRARO_DETAILS.ALRARO_ID)', 'Project ID'),
  (1, 'ALRARO_DETAILS', '(SELECT OM.ORDER_DESCRIPTION FROM ALRARO_HEADER WH JOIN ORDER_MASTER OM ON OM.ORDER_ID = WH.ORDER_ID WHERE WH.ALRARO_ID = ALRARO_DETAILS.ALRARO_ID)', 'Project Description'),
  (0, 'DOC_INFO', 'DOC_NO', 'Document Number'),
  (0, 'DOC_INFO', 'DOC_DESCRIPTION', 'Document Description'),
  (0, 'DOC_INFO', '(SELECT OM.ORDER_NO FROM ORDER_MASTER OM WHERE OM.ORDER_ID = DOC_INFO.ORDER_ID)', 'Project ID'),
  (1, 'ALRARO_DETAILS', 'REMARKS', 'Task Information'),
  (1, 'ALRARO_DETAILS', 'LAST_EDITED_BY', 'Scheduled by');
-- The placeholders of transmittal mails.
INSERT INTO MAPPING_MASTER (OBJECT_TYPE, TABLE_NAME, FIELD_NAME, FIELD_NAME_DISPLAY) VALUES
  (13, 'TRANSMITTAL_MST', 'TRANS_REF_NO', 'Transmittal Number'),
  (13, 'TRANSMITTAL_MST', 'TRANS_DESC', 'Transmittal Description'),
  (13, 'TRANSMITTAL_MST', '(SELECT OM.ORDER_NO FROM ORDER_MASTER OM WHERE OM.ORDER_ID = TRANSMITTAL_MST.PROJECT_ID)', 'Project ID');



INSERT INTO ALRARO_COUNTERS (NEXT_ALRARO_ID) VALUES (1);
INSERT INTO CONFIG_ALRARO (DEF_GENO_KEY, ALLOW_START_WF_WITHOUT_SCHEDULING) VALUES (NULL, 0);
-- Document statuses and sheet sizes.
INSERT INTO DOC_STATUS_MSTR (DOC_STATUS_ID, DOC_STATUS_DESC) VALUES (0, 'Work in progress'), (1, 'Released'), (2, 'Issued'), (3, 'Approved'), (4, 'Obsolete');
INSERT INTO DOC_SIZE_MSTR (SHT_SIZE, SHT_DESC) VALUES (0, 'A0'), (1, 'A1'), (2, 'A2'), (3, 'A3'), (4, 'A4');

-- The shared workspace folders (the root WS and one folder per kind of item under it).
INSERT INTO WS_FOLDER (WS_FOLDER_ID, WS_FOLDER_NAME, WS_PARENT_FOLDER_ID, WS_OBJECT_TYPE, LOGIN_NAME) VALUES
  (1, 'Workspace', 0, 'WS', NULL), (2, 'Tasks', 1, 'TSK', NULL), (3, 'Documents', 1, 'DOC', NULL), (4, 'Change Requests', 1, 'DCR', NULL),
  (5, 'Change Notes', 1, 'DCN', NULL), (6, 'Meetings', 1, 'MOM', NULL), (7, 'My Documents', 1, 'MYD', NULL), (8, 'Parts', 1, 'PRT', NULL),
  (9, 'BOMs', 1, 'BOM', NULL), (10, 'Outbox', 1, 'OUT', NULL), (11, 'Sent Items', 1, 'SIT', NULL);

-- The properties smart-folder rules test, per object type (0 documents, 1 tasks, 2 parts, 5 projects),
-- the document statuses of the status list, the rule brackets, genealogy folders named by their codes.
INSERT INTO PF_PROPERTY_MSTR (PF_PROPERTY_ID, OBJECT_TYPE, PROPERTY_ID, FIELD_NAME, DISPLAY_FIELD_NAME, TABLE_ALIAS, FIELD_TYPE) VALUES
  (1, 0, 1, 'DOC_NO', 'Document No', 'D', 0), (2, 0, 2, 'TITLE', 'Title', 'D', 0), (3, 0, 3, 'DOC_STATUS', 'Status', 'D', 3),
  (4, 0, 4, 'GENEALOGY_STRING', 'Genealogy', 'G', 4), (5, 0, 5, 'CREATED_BY', 'Created by', 'D', 4), (6, 0, 6, 'CREATED_ON', 'Created on', 'D', 2),
  (7, 0, 7, 'ORDER_NO', 'Project', 'O', 4),
  (11, 1, 11, 'TASK_NAME', 'Task', 'T', 0), (12, 1, 12, 'GENEALOGY_STRING', 'Genealogy', 'G2', 4), (13, 1, 13, 'ORDER_NO', 'Project', 'O', 4),
  (14, 1, 14, 'PERCENT_COMPLETED', 'Completed (%)', 'T', 1),
  (21, 2, 21, 'PART_NO', 'Part No', 'P', 0), (22, 2, 22, 'PART_DESC', 'Description', 'P', 0), (23, 2, 23, 'GENEALOGY_STRING', 'Genealogy', 'GENEALOGY', 4),
  (51, 5, 51, 'ORDER_NO', 'Project No', 'O', 0), (52, 5, 52, 'ORDER_DESCRIPTION', 'Description', 'O', 0), (53, 5, 53, 'GENEALOGY_STRING', 'Genealogy', 'G1', 4);
INSERT INTO PF_PROPERTY_LOV (PROPERTY_ID, LOV_VALUE, LOV_INT_VALUE) VALUES (3, 'Work in progress', 0), (3, 'Released', 1), (3, 'Issued', 2), (3, 'Obsolete', 4);
INSERT INTO PERSONAL_FOLDER_BRACKETS (BRACKET_ID, BRACKET, IS_OPEN_BRACKET) VALUES (1, '(', 1), (2, '((', 1), (3, '(((', 1), (4, ')', 0), (5, '))', 0), (6, ')))', 0);
INSERT INTO GENEALOGY_VIEW_SETTINGS (OBJECT, VIEW_TYPE) VALUES (0, 0), (1, 0), (2, 0), (5, 0), (8, 0);

-- The fields of a change request that its customised views arrange (OBJECT_FIELD_MSTR, CUSTOMIZE_OBJECT 50) in their groups.
INSERT INTO OBJECT_GENO_GROUP (GROUP_ID, GROUP_DESCRIPTION, CUSTOMIZE_GROUP, IS_BASIC) VALUES (1, 'General Details', -1, 1), (2, 'Custom Details', -1, 0);
INSERT INTO OBJECT_FIELD_MSTR (FIELD_NAME, FIELD_DESCRIPTION, IS_MANDATORY, GROUP_ID, FIELD_SIZE, DATA_TYPE, CUSTOMIZE_OBJECT) VALUES
  ('CR_REF_NO', 'Change Request No.', 1, 1, 50, 0, 50), ('CR_TITLE', 'Title', 1, 1, 200, 0, 50), ('CR_DESCRIPTION', 'Description', 0, 1, 2000, 0, 50),
  ('CATEGORY_ID', 'Category', 0, 1, 10, 1, 50), ('PRIORITY', 'Priority', 0, 1, 10, 1, 50), ('REQUESTED_BY', 'Requested By', 0, 1, 50, 0, 50);
-- The items of a user's cache that the clear-cache dialog offers.
INSERT INTO CACHE_LIST (ID, CODE, CACHE_ITEMS, IS_HIDDEN, CHECK_STATE) VALUES
  (1, 'EXPLORER_LAYOUT', 'Explorer layout', 0, 0), (2, 'ALRARO_LAYOUT', 'Task plan layout', 0, 0), (3, 'RECENT_ITEM', 'Recent items', 0, 0),
  (4, 'PERSONALIZED_ADD_DOC', 'Personalised add document screen', 0, 0), (5, 'PERSONALIZED_DOC_DET', 'Personalised document details', 0, 0),
  (6, 'PERSONALIZED_TSK_DET', 'Personalised task details', 0, 0), (7, 'PERSONALIZED_CR_DET', 'Personalised change request details', 0, 0),
  (8, 'PERSONALIZED_ADD_TIMESHEET', 'Personalised time sheet', 0, 0), (9, 'DOC_VIEW', 'Document double-click action', 0, 0),
  (10, 'INHERIT_DOC_PROP', 'Inherit document properties prompt', 0, 0), (11, 'WINDOW_ON_AUTO_TASK_LINK', 'Task window on automatic task link', 0, 0),
  (12, 'ASSI_RES_DYN', 'Assign resources dynamically prompt', 0, 0), (13, 'FETCH_FROM_RMT_SVR', 'Fetch from remote server prompt', 0, 0),
  (14, 'CHECK_OUT_IN_WINDOW', 'Check-out and check-in windows', 0, 0), (15, 'DOUBLE_CLICK_OPERATION_TASK', 'Task double-click action', 0, 0),
  (16, 'OPEN_COMMENT_OPERATION', 'Open for commenting action', 0, 0), (17, 'TSK_SCHEDULESTARTWF_COMBINED_OPERATION', 'Schedule and start workflow action', 0, 0),
  (18, 'OTHERS', 'Others', 0, 0);
-- The counters go on after the seeded rows (group ADMIN is 1, login ADMIN 1); one working calendar.
INSERT INTO SYS_COUNTERS (NEXT_GROUP_CODE, NEXT_LOGIN_ID) VALUES (100, 100);
UPDATE USERS_IN_GROUP SET IS_PRIMARY = 1 WHERE LOGIN_NAME = 'ADMIN' AND GROUP_CODE = 1;
-- Passwords follow the policy (checked at login and on a change), and a new one must differ from the user's last three.
UPDATE SYS_CONFIG SET IS_STRONG_PWD = 1;
UPDATE PASSWORD_POLICIES SET DIFF_PREV_PASS_COUNT = 3;
INSERT INTO COUNTERS_MASTER (NEXT_USER_AUTHENTICATION_ID) VALUES (1);
INSERT INTO CALENDAR_MASTER (CALENDAR_ID, CALENDAR_NAME) VALUES (1, 'Standard');
ALTER SEQUENCE CALENDAR_MASTER_CALENDAR_ID_SEQ RESTART WITH 100;
-- Parts are integrated (a user is given plants); the plant the seeded login has, one discipline for internal
-- users, the workspace defaults (no default views yet).
UPDATE CONFIG_INTEGRATION SET INTEGRATE_PART = 1;
INSERT INTO PLANT_MASTER (PLANT_ID, PLANT_CODE, PLANT_DESC) VALUES (1, 'MAIN', 'Main Plant');
ALTER SEQUENCE PLANT_MASTER_PLANT_ID_SEQ RESTART WITH 100;
INSERT INTO DISCIPLINE_MSTR (DISPLN_CODE, DISPLN_NAME) VALUES ('GEN', 'General');
INSERT INTO CONFIG_WS DEFAULT VALUES;

-- gaps: the file types template properties are written into (MAPPING_FILE_EXTENTIONS.FILE_TYPE as Synchronize_WriteAll
-- takes it: 0 Word, 1 Excel, 2 AutoCAD, 3 MicroStation, 4 Solid Edge, 5 SolidWorks, 6 Inventor, 7 Outlook, 8 HTML).
INSERT INTO MAPPING_FILE_EXTENTIONS (FILE_TYPE, FILE_EXTETION) VALUES (0, '.DOC'), (0, '.DOCX'), (1, '.XLS'), (1, '.XLSX'), (2, '.DWG'),
  (3, '.DGN'), (4, '.PAR'), (4, '.PSM'), (5, '.SLDPRT'), (5, '.SLDASM'), (5, '.SLDDRW'), (6, '.IPT'), (6, '.IAM'), (6, '.IDW'), (7, '.MSG'), (8, '.HTML');

-- The placeholder of submittal mails (MAIL_MESSAGEINTERPRET, object type 39); the working week of the standard calendar.
INSERT INTO MAPPING_MASTER (OBJECT_TYPE, TABLE_NAME, FIELD_NAME, FIELD_NAME_DISPLAY) VALUES (39, 'SUBMITTAL_DET', 'SUBMITTAL_ID', 'Submittal ID');
UPDATE CALENDAR_MASTER SET WEEK_STARTS_ON = 2, HOURS_DAY = 8, HOURS_WEEK = 40 WHERE CALENDAR_ID = 1;
