-- Rows a fresh install needs.

-- pickers: the document origin types (ids as the code maps them: C 0, V 1, O 2, I 3)
INSERT INTO DOC_ORG_MSTR (ID, CODE, DESCR, IS_DEFAULT) VALUES (0, 'C', 'Customer', 0), (1, 'V', 'Vendor', 0), (2, 'O', 'Other Unit', 0), (3, 'I', 'Internal', 1);
