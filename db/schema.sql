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

-- Plants (frmAssignPlantToUser, the grid stand-in's test dialog)
CREATE TABLE PLANT_MASTER (PLANT_ID serial PRIMARY KEY, PLANT_CODE citext, PLANT_DESC citext);
CREATE TABLE USER_PLANTS (LOGIN_NAME citext, PLANT_ID int, IS_DEFAULT int DEFAULT 0);
