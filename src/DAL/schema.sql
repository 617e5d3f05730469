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

-- issue 9: 自定义属性、属性取值树、资源与取值的关联、资源附件
-- RelatedResource 为 | 分隔的资源类别列表；RelatedCustomers 为 '-1'（全部客户）或 |客户Id| 列表；CreateCustomer < 0 为平台创建
create table ExtendedProperties (
    PropertyId uuid primary key,
    PropertyName varchar(200),
    RelatedResource varchar(500),
    DeleteSign integer,
    Creator varchar(100),
    CreateTime timestamp,
    UpdateTime timestamp,
    SignificanceLevel integer,
    OrderIndex integer,
    AllowMulti integer,
    IsMandatory integer,
    RelatedCustomers text,
    CreateCustomer integer
);

-- 属性取值：QueryId 为冒号分隔的层级路径，下级取值以上级 QueryId + ':' 开头；根取值的 ParentContext 为空 Guid
create table ExtendedPropertyContext (
    ContextId uuid primary key,
    ContextName varchar(200),
    PropertyId uuid,
    ParentContext uuid,
    OrderIndex integer,
    QueryId varchar(500) not null,
    DirectShare uuid,
    Creator varchar(100),
    CreateTime timestamp,
    UpdateTime timestamp,
    DeleteSign integer,
    RelatedCustomers text,
    CreateCustomer integer
);
create index ExtendedPropertyContext_PropertyId on ExtendedPropertyContext (PropertyId);

create table ResourcePropertyContextRelation (
    RelationId uuid primary key,
    ResourceCategory integer,
    ResourceId uuid,
    PropertyContext uuid not null,
    PropertyId uuid,
    Creator varchar(100),
    CreateTime timestamp,
    UpdateTime timestamp,
    DeleteSign integer
);
create index ResourcePropertyContextRelation_ResourceId on ResourcePropertyContextRelation (ResourceId);

-- 资源附件：FId 为文件服务器中的文件标识
create table ResourceAttach (
    AttachId uuid primary key,
    AttachFileName varchar(500),
    ResourceId uuid,
    ResourceCategory integer,
    FId uuid not null,
    OrderIndex integer,
    Creator varchar(100),
    CreateTime timestamp,
    DeleteSign integer
);
create index ResourceAttach_ResourceId on ResourceAttach (ResourceId);
