-- Rows a fresh install needs.

-- Login: system settings (LIC_MODE stays empty: a fresh install with no licence runs as the demo version),
-- this machine as the one server, the administrator ADMIN (password Admin@123, stored encrypted by
-- Shared.Cryptography) in the group ADMIN, the password policy (not enforced while IS_STRONG_PWD is 0).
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
-- mail12: the mail switches (internal and external mail allowed, Outlook not used) and the mail to a new user.
INSERT INTO CONFIG_MAIL (ALLOW_INTERNAL_MAIL, ALLOW_EXTERNAL_MAIL, ALLOW_SMS, SEND_MAIL_THROUGH_OUTLOOK, SEND_OUTLOOK_MAIL_IMMEDIATELY, SEND_OUTLOOK_MAIL_LATER)
VALUES (1, 1, 0, 0, 0, 0);
INSERT INTO MAIL_TEMPLATE_DEFAULT (TEMPLATE_DEFAULT_ID, SUBJECT, MESSAGE) VALUES (11290021, 'Your account',
  'Your login name is <<Login Name>> and your temporary password <<Temporary Password>>.<BR>Sign in: <<Internal Web Access Link>> <<External Web Access Link>>');
