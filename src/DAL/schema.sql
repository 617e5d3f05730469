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

-- issue 4: people look-ups, user ids, face-check log, mobile prefixes
create index People_WorkNo on People (WorkNo);
create index People_IDCard on People (IDCard);
create index People_Telephone on People (Telephone);
create index People_Email on People (Email);

-- 帐户与数字用户ID
create table UserIdRelation (
    Username varchar(100) primary key,
    UserId integer not null,
    DelSign integer not null default 0
);

-- 人脸验证结果：Photo 为照片字节
create table FaceAuthorizeResult (
    ResultId uuid primary key,
    Username varchar(100),
    ProjId uuid,
    ProjType integer not null,
    ProjName varchar(500),
    Photo bytea,
    AuthorizeState integer not null,
    CreateTime timestamp not null,
    DeleteSign integer not null default 0
);

-- 国家或地区手机区号
create table CountryMobilePrefix (
    ID integer primary key,
    Country varchar(100),
    MobilePrefix varchar(20) not null,
    Area varchar(100)
);
