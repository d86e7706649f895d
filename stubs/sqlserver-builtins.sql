-- Stands in for the SQL Server built-ins that the report layouts' SQL condition texts ("SQLEx",
-- appended by the stored procedures to their queries) use, on PostgreSQL: the dbo schema,
-- isnull(x, y), datediff(datepart, a, b) and dateadd(datepart, n, d).
-- T-SQL writes the datepart as a bare keyword, datediff(day, a, b), which PostgreSQL reads as a
-- column named day. So the one-row view dbo.datepart_names has columns day, month and year holding
-- those words, and a procedure that appends an SQLEx cross joins it
-- ('select a.* from sometable a cross join dbo.datepart_names where 1=1 ' || "SQLEx"):
-- the bare day then is the text 'day' and datediff(text, timestamp, timestamp) does the work.
-- Loaded before schema/. Re-runnable.

create schema if not exists dbo;

create or replace view dbo.datepart_names as select 'day'::text as day, 'month'::text as month, 'year'::text as year;

-- One isnull per type the layouts test (a polymorphic one would not take isnull(amount, 0)).
create or replace function isnull(x integer, y integer) returns integer language sql immutable as 'select coalesce(x, y)';
create or replace function isnull(x bigint, y bigint) returns bigint language sql immutable as 'select coalesce(x, y)';
create or replace function isnull(x numeric, y numeric) returns numeric language sql immutable as 'select coalesce(x, y)';
create or replace function isnull(x text, y text) returns text language sql immutable as 'select coalesce(x, y)';
create or replace function isnull(x timestamp, y timestamp) returns timestamp language sql immutable as 'select coalesce(x, y)';

-- Number of datepart boundaries crossed from a to b, as in T-SQL.
create or replace function datediff(datepart text, a timestamp, b timestamp) returns integer language sql immutable as $$
    select case lower(datepart)
        when 'year' then (extract(year from b) - extract(year from a))::integer
        when 'month' then ((extract(year from b) - extract(year from a)) * 12 + extract(month from b) - extract(month from a))::integer
        when 'day' then b::date - a::date
    end
$$;

create or replace function dateadd(datepart text, n integer, d timestamp) returns timestamp language sql immutable as $$
    select d + case lower(datepart)
        when 'year' then make_interval(years => n)
        when 'month' then make_interval(months => n)
        when 'day' then make_interval(days => n)
    end
$$;
