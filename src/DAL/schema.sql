-- NetTrmp Common: the whole database schema (PostgreSQL 15).
-- Unquoted identifiers; column types follow the casts in the BLL (Guid uuid, int integer, long bigint,
-- decimal numeric, DateTime timestamp, string text/varchar, byte[] bytea).

-- 机构：ID 为层级编码 0:01:03，子机构以父 ID + ':' 开头
create table Company (
    ID varchar(200) primary key,
    Name varchar(200) not null,
    Parent varchar(200),
    UserID varchar(100),
    Leader varchar(100),
    LinkId varchar(500),
    Description text,
    State integer not null default 1,
    CompanyType integer
);

-- 用户：IDCard、Telephone 存加密后的值，Password 存编码后的值
create table People (
    Username varchar(100) primary key,
    Name varchar(100) not null,
    Password varchar(500) not null,
    IDCard varchar(500),
    Audited varchar(10) not null default '0',
    Company varchar(200) not null,
    WorkNo varchar(100),
    WorkType varchar(100),
    Department varchar(200),
    Job varchar(200),
    Email varchar(200),
    Telephone varchar(500),
    Degree varchar(100),
    sex varchar(10),
    JoinTime timestamp,
    BornTime timestamp,
    RegTime timestamp not null default now(),
    Info text,
    Nation varchar(100),
    TrainManageType integer,
    TrainSkillType integer,
    JobRank varchar(100),
    PositionRank varchar(100),
    PositionLevel varchar(100),
    PositionSequence varchar(100),
    SubGroup varchar(100),
    CompanyAttribute integer,
    LaborCategory integer,
    Photo uuid
);
create index People_Company on People (Company);

-- issue 3: 机构附加信息、客户、短链接、高级搜索；机构树按 Parent 查找下级
create index Company_Parent on Company (Parent);

create table Company_Add (
    CompanyID varchar(200) primary key,
    Type integer,
    Level integer
);

-- 客户：CustomerCompanyId 为客户对应的机构，ExtendedSettings 为 JSON 设置（键为设置类型的整数值）
create table Customer (
    CustomerId integer primary key,
    CustomerToken varchar(100),
    CustomerName varchar(200),
    CustomerAppLogo uuid,
    CustomerAppName varchar(200),
    CustomerCopyRight varchar(200),
    CustomerAppVersion varchar(50),
    IsSupportGoods integer,
    IsSupportExposure integer,
    CustomerCompanyId varchar(200),
    ExtendedSettings text
);

create table ShortUrl (
    ShortKey varchar(20) primary key,
    RealUrl text not null
);

-- 高级搜索：DeleteSign = 1 为已删除
create table AdvancedSearch (
    Id uuid primary key,
    Name varchar(200),
    RouteUrl varchar(500),
    RouteTitle varchar(200),
    FilterMode varchar(50),
    Selections text,
    Creator varchar(100),
    CreateTime timestamp not null,
    DeleteSign integer not null default 0
);
create index AdvancedSearch_Creator on AdvancedSearch (Creator, RouteUrl);
