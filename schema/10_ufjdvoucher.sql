-- Voucher mapping tables (UFJDVoucher_*) and the stored procedures TWBusinRule calls on them:
-- _Insert stores its parameters as one row, _Delete removes the row with the given key,
-- _Filter returns the rows matching the caller's SQL condition text ("SQLEx", appended to where 1=1).
-- Only the procedures TWBusinRule calls exist: CustType has only _Filter, ConfigChargeMode only _Delete
-- (their tables hold the key and the OrganCode/CommID every mapping carries).
-- Re-runnable.

create table if not exists ufjdvoucher_custtype (
    iid bigint primary key,
    organcode text,
    commid integer
);

create or replace function proc_ufjdvoucher_custtype_filter("SQLEx" text)
returns setof ufjdvoucher_custtype language plpgsql as $$
begin
    return query execute 'select * from ufjdvoucher_custtype where 1=1 ' || "SQLEx";
end $$;

create table if not exists ufjdvoucher_fitemss (
    iid bigint primary key,
    organcode text,
    commid integer,
    fitemsscode text,
    fitemssname text,
    fitemcode text
);

create or replace function proc_ufjdvoucher_fitemss_insert("IID" bigint, "OrganCode" text, "CommID" integer, "FitemssCode" text, "FitemssName" text, "FitemCode" text)
returns void language plpgsql as $$
begin
    insert into ufjdvoucher_fitemss (iid, organcode, commid, fitemsscode, fitemssname, fitemcode)
    values ("IID", "OrganCode", "CommID", "FitemssCode", "FitemssName", "FitemCode");
end $$;

create or replace function proc_ufjdvoucher_fitemss_delete("IID" bigint)
returns void language plpgsql as $$
begin
    delete from ufjdvoucher_fitemss where iid = "IID";
end $$;

create or replace function proc_ufjdvoucher_fitemss_filter("SQLEx" text)
returns setof ufjdvoucher_fitemss language plpgsql as $$
begin
    return query execute 'select * from ufjdvoucher_fitemss where 1=1 ' || "SQLEx";
end $$;

create table if not exists ufjdvoucher_accsubj (
    iid bigint primary key,
    organcode text,
    commid integer,
    subjcode text,
    subjname text,
    dispname text,
    subjtype text
);

create or replace function proc_ufjdvoucher_accsubj_insert("IID" bigint, "OrganCode" text, "CommID" integer, "SubjCode" text, "SubjName" text, "DispName" text, "SubjType" text)
returns void language plpgsql as $$
begin
    insert into ufjdvoucher_accsubj (iid, organcode, commid, subjcode, subjname, dispname, subjtype)
    values ("IID", "OrganCode", "CommID", "SubjCode", "SubjName", "DispName", "SubjType");
end $$;

create or replace function proc_ufjdvoucher_accsubj_delete("IID" bigint)
returns void language plpgsql as $$
begin
    delete from ufjdvoucher_accsubj where iid = "IID";
end $$;

create or replace function proc_ufjdvoucher_accsubj_filter("SQLEx" text)
returns setof ufjdvoucher_accsubj language plpgsql as $$
begin
    return query execute 'select * from ufjdvoucher_accsubj where 1=1 ' || "SQLEx";
end $$;

create table if not exists ufjdvoucher_cashflow (
    iid bigint primary key,
    organcode text,
    commid integer,
    cashflowcode text,
    cashflowname text,
    cashflowid text
);

create or replace function proc_ufjdvoucher_cashflow_insert("IID" bigint, "OrganCode" text, "CommID" integer, "CashFlowCode" text, "CashFlowName" text, "CashFlowID" text)
returns void language plpgsql as $$
begin
    insert into ufjdvoucher_cashflow (iid, organcode, commid, cashflowcode, cashflowname, cashflowid)
    values ("IID", "OrganCode", "CommID", "CashFlowCode", "CashFlowName", "CashFlowID");
end $$;

create or replace function proc_ufjdvoucher_cashflow_delete("IID" bigint)
returns void language plpgsql as $$
begin
    delete from ufjdvoucher_cashflow where iid = "IID";
end $$;

create or replace function proc_ufjdvoucher_cashflow_filter("SQLEx" text)
returns setof ufjdvoucher_cashflow language plpgsql as $$
begin
    return query execute 'select * from ufjdvoucher_cashflow where 1=1 ' || "SQLEx";
end $$;

create table if not exists ufjdvoucher_dsign (
    iid bigint primary key,
    organcode text,
    commid integer,
    dsignseq text,
    dsignname text
);

create or replace function proc_ufjdvoucher_dsign_insert("IID" bigint, "OrganCode" text, "CommID" integer, "DsignSeq" text, "DsignName" text)
returns void language plpgsql as $$
begin
    insert into ufjdvoucher_dsign (iid, organcode, commid, dsignseq, dsignname)
    values ("IID", "OrganCode", "CommID", "DsignSeq", "DsignName");
end $$;

create or replace function proc_ufjdvoucher_dsign_delete("IID" bigint)
returns void language plpgsql as $$
begin
    delete from ufjdvoucher_dsign where iid = "IID";
end $$;

create or replace function proc_ufjdvoucher_dsign_filter("SQLEx" text)
returns setof ufjdvoucher_dsign language plpgsql as $$
begin
    return query execute 'select * from ufjdvoucher_dsign where 1=1 ' || "SQLEx";
end $$;

create table if not exists ufjdvoucher_chargemode (
    iid bigint primary key,
    organcode text,
    commid integer,
    chargemodecode text,
    chargemodename text,
    chargemodeid text
);

create or replace function proc_ufjdvoucher_chargemode_insert("IID" bigint, "OrganCode" text, "CommID" integer, "ChargeModeCode" text, "ChargeModeName" text, "ChargeModeID" text)
returns void language plpgsql as $$
begin
    insert into ufjdvoucher_chargemode (iid, organcode, commid, chargemodecode, chargemodename, chargemodeid)
    values ("IID", "OrganCode", "CommID", "ChargeModeCode", "ChargeModeName", "ChargeModeID");
end $$;

create or replace function proc_ufjdvoucher_chargemode_delete("IID" bigint)
returns void language plpgsql as $$
begin
    delete from ufjdvoucher_chargemode where iid = "IID";
end $$;

create or replace function proc_ufjdvoucher_chargemode_filter("SQLEx" text)
returns setof ufjdvoucher_chargemode language plpgsql as $$
begin
    return query execute 'select * from ufjdvoucher_chargemode where 1=1 ' || "SQLEx";
end $$;

create table if not exists ufjdvoucher_bankaccount (
    iid bigint primary key,
    organcode text,
    commid integer,
    bankaccountid text,
    bankaccountcode text,
    bankaccountname text,
    bankaccountnum text
);

create or replace function proc_ufjdvoucher_bankaccount_insert("IID" bigint, "OrganCode" text, "CommID" integer, "BankAccountID" text, "BankAccountCode" text, "BankAccountName" text, "BankAccountNum" text)
returns void language plpgsql as $$
begin
    insert into ufjdvoucher_bankaccount (iid, organcode, commid, bankaccountid, bankaccountcode, bankaccountname, bankaccountnum)
    values ("IID", "OrganCode", "CommID", "BankAccountID", "BankAccountCode", "BankAccountName", "BankAccountNum");
end $$;

create or replace function proc_ufjdvoucher_bankaccount_delete("IID" bigint)
returns void language plpgsql as $$
begin
    delete from ufjdvoucher_bankaccount where iid = "IID";
end $$;

create or replace function proc_ufjdvoucher_bankaccount_filter("SQLEx" text)
returns setof ufjdvoucher_bankaccount language plpgsql as $$
begin
    return query execute 'select * from ufjdvoucher_bankaccount where 1=1 ' || "SQLEx";
end $$;

create table if not exists ufjdvoucher_profitcenter (
    iid bigint primary key,
    organcode text,
    commid integer,
    profitcentercode text,
    profitcentername text,
    profitcenterid text
);

create or replace function proc_ufjdvoucher_profitcenter_insert("IID" bigint, "OrganCode" text, "CommID" integer, "ProfitCenterCode" text, "ProfitCenterName" text, "ProfitCenterID" text)
returns void language plpgsql as $$
begin
    insert into ufjdvoucher_profitcenter (iid, organcode, commid, profitcentercode, profitcentername, profitcenterid)
    values ("IID", "OrganCode", "CommID", "ProfitCenterCode", "ProfitCenterName", "ProfitCenterID");
end $$;

create or replace function proc_ufjdvoucher_profitcenter_delete("IID" bigint)
returns void language plpgsql as $$
begin
    delete from ufjdvoucher_profitcenter where iid = "IID";
end $$;

create or replace function proc_ufjdvoucher_profitcenter_filter("SQLEx" text)
returns setof ufjdvoucher_profitcenter language plpgsql as $$
begin
    return query execute 'select * from ufjdvoucher_profitcenter where 1=1 ' || "SQLEx";
end $$;

create table if not exists ufjdvoucher_tax (
    iid bigint primary key,
    organcode text,
    commid integer,
    taxcode text,
    taxname text,
    taxid text
);

create or replace function proc_ufjdvoucher_tax_insert("IID" bigint, "OrganCode" text, "CommID" integer, "TaxCode" text, "TaxName" text, "TaxID" text)
returns void language plpgsql as $$
begin
    insert into ufjdvoucher_tax (iid, organcode, commid, taxcode, taxname, taxid)
    values ("IID", "OrganCode", "CommID", "TaxCode", "TaxName", "TaxID");
end $$;

create or replace function proc_ufjdvoucher_tax_delete("IID" bigint)
returns void language plpgsql as $$
begin
    delete from ufjdvoucher_tax where iid = "IID";
end $$;

create or replace function proc_ufjdvoucher_tax_filter("SQLEx" text)
returns setof ufjdvoucher_tax language plpgsql as $$
begin
    return query execute 'select * from ufjdvoucher_tax where 1=1 ' || "SQLEx";
end $$;

create table if not exists ufjdvoucher_costcenter (
    iid bigint primary key,
    organcode text,
    commid integer,
    costcentercode text,
    costcentername text,
    costcenterid text
);

create or replace function proc_ufjdvoucher_costcenter_insert("IID" bigint, "OrganCode" text, "CommID" integer, "CostCenterCode" text, "CostCenterName" text, "CostCenterID" text)
returns void language plpgsql as $$
begin
    insert into ufjdvoucher_costcenter (iid, organcode, commid, costcentercode, costcentername, costcenterid)
    values ("IID", "OrganCode", "CommID", "CostCenterCode", "CostCenterName", "CostCenterID");
end $$;

create or replace function proc_ufjdvoucher_costcenter_delete("IID" bigint)
returns void language plpgsql as $$
begin
    delete from ufjdvoucher_costcenter where iid = "IID";
end $$;

create or replace function proc_ufjdvoucher_costcenter_filter("SQLEx" text)
returns setof ufjdvoucher_costcenter language plpgsql as $$
begin
    return query execute 'select * from ufjdvoucher_costcenter where 1=1 ' || "SQLEx";
end $$;

create table if not exists ufjdvoucher_gperiod (
    iid bigint primary key,
    organcode text,
    commid integer,
    gperiodcode text,
    gperiodname text,
    gperiodid text
);

create or replace function proc_ufjdvoucher_gperiod_insert("IID" bigint, "OrganCode" text, "CommID" integer, "GPeriodCode" text, "GPeriodName" text, "GPeriodID" text)
returns void language plpgsql as $$
begin
    insert into ufjdvoucher_gperiod (iid, organcode, commid, gperiodcode, gperiodname, gperiodid)
    values ("IID", "OrganCode", "CommID", "GPeriodCode", "GPeriodName", "GPeriodID");
end $$;

create or replace function proc_ufjdvoucher_gperiod_delete("IID" bigint)
returns void language plpgsql as $$
begin
    delete from ufjdvoucher_gperiod where iid = "IID";
end $$;

create or replace function proc_ufjdvoucher_gperiod_filter("SQLEx" text)
returns setof ufjdvoucher_gperiod language plpgsql as $$
begin
    return query execute 'select * from ufjdvoucher_gperiod where 1=1 ' || "SQLEx";
end $$;

create table if not exists ufjdvoucher_supplier (
    iid bigint primary key,
    organcode text,
    commid integer,
    suppliercode text,
    suppliername text
);

create or replace function proc_ufjdvoucher_supplier_insert("IID" bigint, "OrganCode" text, "CommID" integer, "SupplierCode" text, "SupplierName" text)
returns void language plpgsql as $$
begin
    insert into ufjdvoucher_supplier (iid, organcode, commid, suppliercode, suppliername)
    values ("IID", "OrganCode", "CommID", "SupplierCode", "SupplierName");
end $$;

create or replace function proc_ufjdvoucher_supplier_delete("IID" bigint)
returns void language plpgsql as $$
begin
    delete from ufjdvoucher_supplier where iid = "IID";
end $$;

create or replace function proc_ufjdvoucher_supplier_filter("SQLEx" text)
returns setof ufjdvoucher_supplier language plpgsql as $$
begin
    return query execute 'select * from ufjdvoucher_supplier where 1=1 ' || "SQLEx";
end $$;

create table if not exists ufjdvoucher_configaccount (
    configid bigint generated by default as identity primary key,
    organcode text,
    commid integer,
    account text,
    accountcode text,
    accountbookcode text
);

create or replace function proc_ufjdvoucher_configaccount_insert("OrganCode" text, "CommID" integer, "Account" text, "AccountCode" text, "AccountBookCode" text)
returns void language plpgsql as $$
begin
    insert into ufjdvoucher_configaccount (organcode, commid, account, accountcode, accountbookcode)
    values ("OrganCode", "CommID", "Account", "AccountCode", "AccountBookCode");
end $$;

create or replace function proc_ufjdvoucher_configaccount_delete("ConfigID" bigint)
returns void language plpgsql as $$
begin
    delete from ufjdvoucher_configaccount where configid = "ConfigID";
end $$;

create or replace function proc_ufjdvoucher_configaccount_filter("SQLEx" text)
returns setof ufjdvoucher_configaccount language plpgsql as $$
begin
    return query execute 'select * from ufjdvoucher_configaccount where 1=1 ' || "SQLEx";
end $$;

create table if not exists ufjdvoucher_configaccsubj (
    configid bigint generated by default as identity primary key,
    organcode text,
    commid integer,
    subjectsettype smallint,
    corpcostid bigint,
    accsubjcode text,
    taxrate numeric,
    taxaccsubjcode text,
    cashflowcode text,
    cashflow2code text,
    fitemsscode text,
    ufcustcode text,
    ufdepcode text,
    ufcorpcode text,
    currentitemcode text,
    fundpropertycode text,
    propertyincomecode text,
    rollprojetcode text,
    suppliercode text
);

create or replace function proc_ufjdvoucher_configaccsubj_insert("OrganCode" text, "CommID" integer, "SubjectSetType" smallint, "CorpCostID" bigint, "AccSubjCode" text, "TaxRate" numeric, "TaxAccSubjCode" text, "CashFlowCode" text, "CashFlow2Code" text, "FitemssCode" text, "UFCustCode" text, "UFDepCode" text, "UFCorpCode" text, "CurrentItemCode" text, "FundPropertyCode" text, "PropertyIncomeCode" text, "RollProjetCode" text, "SupplierCode" text default null)
returns void language plpgsql as $$
begin
    insert into ufjdvoucher_configaccsubj (organcode, commid, subjectsettype, corpcostid, accsubjcode, taxrate, taxaccsubjcode, cashflowcode, cashflow2code, fitemsscode, ufcustcode, ufdepcode, ufcorpcode, currentitemcode, fundpropertycode, propertyincomecode, rollprojetcode, suppliercode)
    values ("OrganCode", "CommID", "SubjectSetType", "CorpCostID", "AccSubjCode", "TaxRate", "TaxAccSubjCode", "CashFlowCode", "CashFlow2Code", "FitemssCode", "UFCustCode", "UFDepCode", "UFCorpCode", "CurrentItemCode", "FundPropertyCode", "PropertyIncomeCode", "RollProjetCode", "SupplierCode");
end $$;

create or replace function proc_ufjdvoucher_configaccsubj_delete("ConfigID" bigint)
returns void language plpgsql as $$
begin
    delete from ufjdvoucher_configaccsubj where configid = "ConfigID";
end $$;

create or replace function proc_ufjdvoucher_configaccsubj_filter("SQLEx" text)
returns setof ufjdvoucher_configaccsubj language plpgsql as $$
begin
    return query execute 'select * from ufjdvoucher_configaccsubj where 1=1 ' || "SQLEx";
end $$;

create table if not exists ufjdvoucher_configchargemode (
    configid bigint generated by default as identity primary key,
    organcode text,
    commid integer
);

create or replace function proc_ufjdvoucher_configchargemode_delete("ConfigID" bigint)
returns void language plpgsql as $$
begin
    delete from ufjdvoucher_configchargemode where configid = "ConfigID";
end $$;
