-- Rows a fresh install needs.
-- mail12: the mail switches (internal and external mail allowed, Outlook not used) and the mail to a new user.
INSERT INTO CONFIG_MAIL (ALLOW_INTERNAL_MAIL, ALLOW_EXTERNAL_MAIL, ALLOW_SMS, SEND_MAIL_THROUGH_OUTLOOK, SEND_OUTLOOK_MAIL_IMMEDIATELY, SEND_OUTLOOK_MAIL_LATER)
VALUES (1, 1, 0, 0, 0, 0);
INSERT INTO MAIL_TEMPLATE_DEFAULT (TEMPLATE_DEFAULT_ID, SUBJECT, MESSAGE) VALUES (11290021, 'Your account',
  'Your login name is <<Login Name>> and your temporary password <<Temporary Password>>.<BR>Sign in: <<Internal Web Access Link>> <<External Web Access Link>>');
