-- Names the report headings print, looked up by AppGlobal.GetCommName and GetCorpRegionCode
-- through TWBusinRule: the community name by CommID and the corporation name by its region code.
-- Each procedure returns the matching row, or none. Re-runnable.

create table if not exists tb_hspr_community (
    commid integer primary key,
    commname text
);

create or replace function proc_hspr_community_filter("CommID" integer)
returns setof tb_hspr_community language plpgsql as $$
begin
    return query select * from tb_hspr_community where commid = "CommID";
end $$;

create table if not exists tb_sys_corpregion (
    corpregioncode text primary key,
    corpregionname text
);

create or replace function proc_sys_corpregion_filter("CorpRegionCode" text)
returns setof tb_sys_corpregion language plpgsql as $$
begin
    return query select * from tb_sys_corpregion where corpregioncode = "CorpRegionCode";
end $$;
