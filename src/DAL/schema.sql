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

-- 自定义属性、属性取值树、资源与取值的关联、资源附件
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

-- red-envelope campaigns, login tokens, login log, online sessions
-- 红包活动申请：Company 为申请人机构ID
create table PocketApplication (
    ID uuid primary key,
    Name varchar(200),
    ApplyUsername varchar(100),
    ApplyName varchar(100),
    Company varchar(200),
    Reason text,
    StartTime timestamp not null,
    EndTime timestamp not null,
    PeopleStartTime timestamp,
    PeopleEndTime timestamp,
    IsRelateActivity integer not null default 0,
    isPass integer,
    DeleteSign integer not null default 0,
    AddTime timestamp not null,
    Creator varchar(100)
);

-- 红包口令
create table ApplyPassword (
    ID uuid primary key,
    AppID uuid not null,
    Password varchar(200),
    CreateTime timestamp not null,
    Creator varchar(100),
    PassUsername varchar(100)
);
create index ApplyPassword_AppID on ApplyPassword (AppID);

-- 支付宝绑定：AplipayAccount 存加密后的值
create table PocketAplipay (
    Username varchar(100) primary key,
    Name varchar(100),
    AplipayAccount varchar(500),
    DeleteSign integer not null default 0,
    AddTime timestamp not null,
    Creator varchar(100)
);

-- 红包活动指定人员：Company 为人员机构ID
create table PocketPeople (
    Id uuid primary key,
    AppId uuid not null,
    Username varchar(100),
    Name varchar(100),
    Company varchar(200),
    Integral numeric not null default 0,
    Price numeric not null default 0,
    State integer not null default 0,
    OrderIndex integer not null default 0,
    Decription text,
    DeleteSign integer not null default 0,
    AddTime timestamp not null,
    Creator varchar(100)
);
create index PocketPeople_AppId on PocketPeople (AppId);

-- 红包发放记录
create table PocketRecord (
    Id uuid primary key,
    AppId uuid not null,
    Username varchar(100),
    PayDate timestamp not null,
    OutBizNo varchar(100),
    PayFundOrderId varchar(100),
    DeleteSign integer not null default 0,
    AddTime timestamp not null,
    Creator varchar(100)
);
create index PocketRecord_AppId on PocketRecord (AppId);

-- 红包活动关联的活动
create table PocketRelateActivity (
    RelationId uuid primary key,
    AppId uuid not null,
    ActivityId uuid not null,
    ActivityType integer not null,
    PeriodId uuid,
    PeriodNum integer,
    DeleteSign integer not null default 0,
    AddTime timestamp not null,
    Creator varchar(100)
);
create index PocketRelateActivity_AppId on PocketRelateActivity (AppId);

-- 红包金额档位：StartNum..EndNum 分对应 Price
create table PocketStrategy (
    Id uuid primary key,
    AppId uuid not null,
    StartNum integer not null,
    EndNum integer not null,
    Price numeric not null,
    PriceName varchar(200),
    DeleteSign integer not null default 0,
    AddTime timestamp not null,
    Creator varchar(100)
);
create index PocketStrategy_AppId on PocketStrategy (AppId);

-- 登录令牌：每个用户一个
create table LoginToken (
    TokenId uuid primary key,
    UserID varchar(100) not null,
    LastTime timestamp not null
);
create unique index LoginToken_UserID on LoginToken (UserID);

-- 登录日志：LoginTime、LogoutTime 为时间文本（yyyy-MM-dd HH:mm:ss 时按文本排序即按时间排序）
create table LoginLog (
    Auto_ID uuid primary key,
    Username varchar(100) not null,
    SystemCode integer not null,
    LoginTime varchar(50) not null,
    User_IP varchar(50) not null,
    LogoutTime varchar(50)
);
create index LoginLog_Username on LoginLog (Username);

-- 在线人员：每个用户每个子系统一行，ID 为会话ID
create table Online (
    ID varchar(100),
    Username varchar(100) not null,
    SystemCode integer not null,
    LoginTime varchar(50) not null,
    User_IP varchar(50) not null,
    Actions text,
    ActionCategory integer not null default 0,
    LastTime timestamp not null,
    primary key (Username, SystemCode)
);
create index Online_ID on Online (ID);

-- 机构附加信息、客户、短链接、高级搜索；机构树按 Parent 查找下级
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

-- permissions, roles, management ranges, modules and panels, account links, job levels, user groups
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

-- people look-ups, user ids, face-check log, mobile prefixes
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

-- directional shares and their providers, tags, people types, password policy and records, proctor rules, search history
-- 定向共享：按 (Type, ContentMd5Code) 复用；各类型的定向值存于提供方表，ID 为定向ID
create table DirectShare (
    ID uuid primary key,
    Type integer not null,
    ReferenceCount integer,
    ContentMd5Code varchar(50)
);
create index DirectShare_Content on DirectShare (Type, ContentMd5Code);

create table DirectShare_user (
    ID uuid not null,
    Username varchar(100) not null,
    primary key (ID, Username)
);

-- 单位定向与联合实施组：Company 为机构ID，含其下级机构
create table DirectShare_com (
    ID uuid not null,
    Company varchar(200) not null,
    primary key (ID, Company)
);

create table DirectShare_role (
    ID uuid not null,
    RoleID integer not null,
    primary key (ID, RoleID)
);

create table DirectShare_MSType (
    ID uuid not null,
    MSId uuid not null,
    primary key (ID, MSId)
);

-- 岗位定向：PositionId 为 JobLevel.ID
create table DirectShare_Position (
    ID uuid not null,
    PositionId uuid not null,
    primary key (ID, PositionId)
);

-- IP段定向：IP_nStart/IP_nEnd 为 IPv4 的整数值
create table DirectShare_IP (
    SelfID uuid primary key,
    ID uuid not null,
    IP_Start varchar(50),
    IP_End varchar(50),
    IP_nStart bigint not null,
    IP_nEnd bigint not null
);
create index DirectShare_IP_ID on DirectShare_IP (ID);

-- 标签与人员标签
create table Tag (
    ID uuid primary key,
    Name varchar(200) not null
);

create table PeopleTag (
    TagId uuid not null,
    Username varchar(100) not null,
    primary key (TagId, Username)
);

create table DirectShare_Tag (
    ID uuid not null,
    TagId uuid not null,
    primary key (ID, TagId)
);

-- 人员类型树：根节点 ParentMSId 为全零 Guid
create table ManageSkillType (
    MSId uuid primary key,
    MSText varchar(200) not null,
    ParentMSId uuid not null,
    CountReference integer,
    OrderIndex integer,
    CreateTime timestamp,
    UpdateTime timestamp,
    Creator varchar(100),
    DeleteSign integer,
    QueryId varchar(200)
);
create index ManageSkillType_Parent on ManageSkillType (ParentMSId);

create table PeopleMSRelation (
    RelationId uuid primary key,
    Username varchar(100) not null,
    MSId uuid not null
);
create index PeopleMSRelation_Username on PeopleMSRelation (Username);

-- 教员经营管理、技能分类：ManageSkillType 0 经营管理，1 技能
create table PeopleManageSkill (
    ID integer generated by default as identity primary key,
    PID integer,
    TypeName varchar(200),
    Flag integer,
    ManageSkillType integer
);

-- 密码安全策略：DirectShare 为适用人员的定向共享；PwdCharCategories 位：1 大写 2 小写 4 数字 8 特殊字符
create table PasswordSecurityStrategy (
    StrategyId uuid primary key,
    StrategyTitle varchar(200),
    StrategyPriority integer not null default 0,
    DirectShare uuid,
    PwdValidDays integer,
    PwdCharCategories integer,
    PwdCharCategoryCount integer not null default 0,
    PwdLength integer not null default 0,
    CreateTime timestamp not null,
    Creator varchar(100),
    DelSign integer not null default 0
);

create table PasswordModifyRecord (
    RecordId uuid primary key,
    UserId varchar(100) not null,
    Creator varchar(100),
    CreateTime timestamp not null,
    DelSign integer not null default 0
);
create index PasswordModifyRecord_UserId on PasswordModifyRecord (UserId);

-- 监考规则：Username 为监考人（可 | 分隔），Directional 为监考机构的定向共享
create table Monitor (
    MonitorID uuid primary key,
    ProjID uuid not null,
    Username text,
    Directional uuid not null,
    ModelID integer not null,
    DelSign integer,
    Creator varchar(100),
    AddTime timestamp,
    Editor varchar(100),
    UpdateTime timestamp
);
create index Monitor_ProjID on Monitor (ProjID);

-- 全局搜索：单位关键字统计与用户搜索记录
create table KeyRecord (
    KeyID uuid primary key,
    CompanyID varchar(200),
    KeyName varchar(200),
    Count integer not null default 0,
    CreatTime timestamp not null,
    DelSign integer not null default 0
);

create table Record (
    RecordID uuid primary key,
    UserName varchar(100),
    RelaName varchar(100),
    CompnayID varchar(200),
    SearchText varchar(500),
    CreatTime timestamp not null,
    DelSign integer not null default 0
);
create index Record_UserName on Record (UserName);

-- formal photos of people
-- 用户正式照：Photo 为文件服务器上的文件 Guid
create table PeoplePhoto (
    ID uuid primary key,
    Username varchar(100),
    Photo uuid,
    AuditState integer
);
create index PeoplePhoto_Username on PeoplePhoto (Username);
