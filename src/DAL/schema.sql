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

-- issue 5: permissions, roles, management ranges, modules and panels, account links, job levels, user groups
-- 权限定义：ID 即权限枚举值
create table Permissions (
    ID integer primary key,
    MoudleID integer not null,
    Class varchar(200) not null,
    ClassOrder integer not null,
    Description varchar(500) not null,
    GlobalFlag integer,
    AuthorizeFlag integer,
    AuthorizeURL varchar(500)
);

-- 用户管理范围：CompanyID 管理机构，ApplyRange 应用机构，Flag=1 时生效
create table PeopleRange (
    ID serial primary key,
    Username varchar(100),
    CompanyID varchar(200),
    ApplyRange varchar(200),
    Flag integer
);

-- 角色：Permissions 为以 | 分隔的权限ID
create table RoleGroup (
    RoleID serial primary key,
    Name varchar(200),
    AppliedRange varchar(200) not null,
    Permissions text,
    Remark text,
    IsActive integer
);

create table RoleUser (
    ID serial primary key,
    RoleID integer not null,
    Username varchar(100) not null
);
create index RoleUser_Username on RoleUser (Username);

-- 用户权限：RoleID 为空即普通权限，否则经该角色授予
create table UserPermission (
    ID serial primary key,
    Username varchar(100) not null,
    PermissionID integer not null,
    RoleID integer
);
create index UserPermission_Username on UserPermission (Username);

-- 功能模块：ID 即模块枚举值，Flag=1 为启用
create table Moudle (
    ID integer primary key,
    MoudleName varchar(200) not null,
    Code varchar(100) not null,
    Flag integer not null,
    DefaultPage varchar(500)
);

create table QuicklyPanel (
    PanelID uuid primary key,
    PanelName varchar(200),
    PhotoPath varchar(500),
    HyperLink varchar(500),
    DefaultShow integer,
    OrderNum integer,
    ModuleType integer,
    PermissionID varchar(200),
    DelSign integer,
    AddTime timestamp
);

create table PersonalPanel (
    ID uuid primary key,
    Username varchar(100),
    PanelID uuid,
    OrderNum integer,
    ModuleType integer
);

-- 第三方账户绑定
create table AccountLink (
    LinkId uuid primary key,
    Username varchar(100),
    LinkType varchar(50),
    TypeFrom varchar(50),
    AccountId varchar(200),
    NickName varchar(200),
    Photo uuid
);
create index AccountLink_Account on AccountLink (LinkType, AccountId);

-- 岗位
create table JobLevel (
    ID uuid primary key,
    LevelName varchar(200),
    IsActive integer,
    CompanyId varchar(200),
    Creator varchar(100),
    CreateTime timestamp,
    DeleteSign integer
);

create table JobLevelUser (
    RelationId uuid primary key,
    JobLevelId uuid not null,
    UserId varchar(100),
    Creator varchar(100),
    CreateTime timestamp,
    DeleteSign integer
);
create index JobLevelUser_JobLevelId on JobLevelUser (JobLevelId);

-- 用户组
create table UserGroup (
    GroupId uuid primary key,
    GroupName varchar(200),
    IsActive integer,
    CompanyId varchar(200),
    Creator varchar(100),
    CreateTime timestamp,
    DeleteSign integer
);

create table GroupUser (
    RelationId uuid primary key,
    GroupId uuid,
    UserId varchar(100),
    Creator varchar(100),
    CreateTime timestamp,
    DeleteSign integer
);
create index GroupUser_GroupId on GroupUser (GroupId);
