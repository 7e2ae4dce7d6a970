-- Rows a fresh install needs.
-- Part "tools13": part and project settings (one row each). A part is released when its linked document is.
INSERT INTO CONFIG_PART (REL_PART_ON_DOC_REL) VALUES (1);
INSERT INTO CONFIG_ORDER (PROJ_REVISE_ON_LINE_ITEM_REVISION) VALUES (0);
