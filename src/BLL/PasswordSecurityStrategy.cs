/*
 * Manages password security strategies and checks candidate passwords against them. CRUD calls and
 * searches pass straight to a shared data-access object. GetAppropriateStrategy takes the first
 * strategy the data layer returns for a user and company. IsPasswordValid then applies a blank
 * check, the strategy's minimum length, a fixed maximum, an allowed-character rule and the
 * character-category bit flags in that order, stopping at the first failure. DeleteStrategies
 * removes strategies named in a delimited id list and releases each one's direct-share reference,
 * and GetCharCategories exposes the flag values IsPasswordValid tests.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TortaVia.Cache;
using TortaVia.NetTrmp.Common.Model;
using TortaVia.NetTrmp.Common.Enums;

namespace TortaVia.NetTrmp.Common.BLL
{
	/// <summary>
	/// 密码安全策略 业务逻辑类PasswordSecurityStrategy 的摘要说明。
	/// </summary>
    public static class PasswordSecurityStrategy
	{
		private readonly static TortaVia.NetTrmp.Common.IDAL.IPasswordSecurityStrategy dal = TortaVia.NetTrmp.Common.DALFactory.DataAccess.CreatDalInstace<TortaVia.NetTrmp.Common.IDAL.IPasswordSecurityStrategy>();
		#region  BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public static bool Exists(Guid StrategyId)
		{
			return dal.Exists(StrategyId);
		}


		/// <summary>
		/// 增加一条数据
		/// </summary>
		public static bool Add(TortaVia.NetTrmp.Common.Model.PasswordSecurityStrategy model)
		{
			return dal.Add(model);
		}

		/// <summary>
		/// 更新一条数据
		/// </summary>
		public static bool Update(TortaVia.NetTrmp.Common.Model.PasswordSecurityStrategy model)
		{
			return dal.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
        public static bool Delete(Guid StrategyId)
        {
            return dal.Delete(StrategyId);
        }

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public static TortaVia.NetTrmp.Common.Model.PasswordSecurityStrategy GetModel(Guid StrategyId)
		{
            List<TortaVia.NetTrmp.Common.Model.PasswordSecurityStrategy> list = Search<TortaVia.NetTrmp.Common.Model.PasswordSecurityStrategy>(StrategyId: StrategyId);
            if (list.Count > 0) return list[0];
            return null;
		}

		/// <summary>
		/// 得到一个对象实体，从缓存中
		/// </summary>
        public static TortaVia.NetTrmp.Common.Model.PasswordSecurityStrategy GetModelByCache(Guid StrategyId)
		{
			// Same cache-aside pattern as the record class, keyed by strategy id; only non-null
			// results are stored.
			string CacheKey = "PasswordSecurityStrategyModel-" + StrategyId;
            Model.PasswordSecurityStrategy objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as Model.PasswordSecurityStrategy;
			if (objModel == null)
			{
                objModel = GetModel(StrategyId);
                if (objModel != null) NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
			}
			return objModel;
		}

        /// <summary>
        /// 搜索符合条件的对象
        /// </summary>
        /// <typeparam name="T">搜索返回的结果对象类型，必须是该对象的子类</typeparam>        
        public static List<T> Search<T>(Nullable<Guid> StrategyId = null,bool IsSearchStrategyTitle = false, string StrategyTitle = null,
            bool IsSearchDirectShare = false,Nullable<Guid> DirectShare = null,Nullable<Int32> PwdValidDays = null,
            bool IsSearchPwdCharCategories = false,Nullable<Int32> PwdCharCategories = null, Nullable<Int32> PwdCharCategoryCount = null,
            Nullable<Int32> PwdLength = null, Nullable<DateTime> CreateTime = null,
            bool IsSearchCreator = false, string Creator = null, Nullable<Int32> DelSign = null,
            PageInfo pageInfo = null) where T : TortaVia.NetTrmp.Common.Model.PasswordSecurityStrategy, new()
        {
            return dal.Search<T>(StrategyId, IsSearchStrategyTitle, StrategyTitle, IsSearchDirectShare, DirectShare, PwdValidDays,
                                  IsSearchPwdCharCategories, PwdCharCategories, PwdCharCategoryCount,
                                  PwdLength, CreateTime, IsSearchCreator, Creator, DelSign, pageInfo);
        }

        /// <summary>
        /// Caches the strategy list per user and company under a key joining both, such as
        /// "passwordStrategies-u1-c1". The entry is read back with "as List&lt;T&gt;", so a list
        /// cached for a different T counts as a miss and is loaded again.
        /// </summary>
        public static List<T> GeAppropriateStrategiesByCache<T>(string userId, string userCompany) where T : TortaVia.NetTrmp.Common.Model.PasswordSecurityStrategy, new()
        {
            string CacheKey = "passwordStrategies-" + userId + "-" + userCompany;
            List<T> objModel = NetTrmpEnvironment.InProcessCache.Get(CacheKey) as List<T>;
            if (objModel == null)
            {
                objModel = GeAppropriateStrategies<T>(userId, userCompany);
                if (objModel != null)
                {
                    NetTrmpEnvironment.InProcessCache.Insert(CacheKey, objModel);
                }
            }
            return objModel;
        }

        public static List<T> GeAppropriateStrategies<T>(string userId, string userCompany) where T : TortaVia.NetTrmp.Common.Model.PasswordSecurityStrategy, new()
        {
            return dal.GeAppropriateStrategies<T>(userId, userCompany);
        }

        /// <summary>
        /// Calls the uncached lookup, so every call queries the data layer. When several strategies
        /// apply, the one at index 0 in the data layer's order wins, and an empty or null list
        /// gives null.
        /// </summary>
        public static Model.PasswordSecurityStrategy GetAppropriateStrategy(string userId,string userCompany)
        {
            Model.PasswordSecurityStrategy strategy = null;
            //如果只一条策略
            List<Model.PasswordSecurityStrategy> strategys = GeAppropriateStrategies<Model.PasswordSecurityStrategy>(userId, userCompany);
            if (strategys != null && strategys.Count > 0)
            {
                strategy = strategys[0];
            }
            return strategy;
        }


        /// <summary>
        /// 检查密码是否满足安全策略
        /// </summary>
        /// <param name="strategy"></param>
        /// <param name="password"></param>
        /// <param name="errorMessage"></param>
        /// <returns>true:符合，false：不符合</returns>
        public static bool IsPasswordValid(Model.PasswordSecurityStrategy strategy, string password,out string errorMessage)
        {
            // Stays true unless the category check fails; every earlier failure returns at once
            // with its own message.
            bool IsValidate = true;
            errorMessage = "";
            // Null, empty or whitespace-only passwords are rejected before any strategy is
            // consulted, even when no strategy applies.
            if (string.IsNullOrWhiteSpace(password))
            {
                errorMessage = "密码不可为空";
                return false;
            }
            // With no strategy, any non-blank password is accepted and errorMessage stays empty.
            if (strategy != null)
            {
                #region 检查密码长度
                //密码长度大于策略要求长度
                if (password.Length < strategy.PwdLength)
                {
                    // Passwords shorter than PwdLength fail here; with PwdLength 8, a 7-character
                    // password gets this message with 8 filled in.
                    errorMessage = string.Format("密码长度不足{0}位", strategy.PwdLength);
                    return false;
                }

                //密码长度不能大于最大长度限制
                if (password.Length > 16)
                {
                    // This upper limit does not depend on the strategy: a 16-character password
                    // passes and a 17-character one fails.
                    errorMessage = "密码长度应小于16";
                    return false;
                }
                #endregion
                #region 检查是否是允许的字符 由于西文本输入法存在中包含英文字符和数字的情况，为了使用者能够勉强输入上，此处不再对单双选中文情况做判断，仅只禁止中文字符中的标点符号
                // Only printable ASCII from '!' to '~' is allowed, so spaces, control characters
                // and any non-ASCII character fail here, before the category checks run.
                if (password.Any(x => x < 0x21 || x > 0x7e))
                {
                    errorMessage = "密码中有不允许的字符，仅允许数字字母及特殊符号";
                    return false;
                }
                #endregion
                #region 检查密码是否包含策略中规定的字符类型
                //密码包含大小写字母、数字和/或者特殊字符
                int CharCategoryCount = 0;//密码必须包含的字符种类数
                // CharCategoryCount counts the categories the strategy selects, PassCount counts
                // those the password actually contains, and msg collects the selected category
                // names for the error text.
                int PassCount = 0;//密码中实际包含的字符类型种数
                string msg = "密码必须包含";//用于组合错误消息
                #region //大写字母
                // PwdCharCategories is a bit mask (0x01 upper, 0x02 lower, 0x04 digits, 0x08
                // special). Its Value is read directly, so a strategy that reaches this point must
                // have the mask set, or InvalidOperationException is thrown.
                if ((strategy.PwdCharCategories.Value & 0x01) == 0x01)
                {
                    CharCategoryCount++;
                    msg += "大写字母、";
                    if (password.Any(x => x >= 'A' && x <= 'Z'))
                    {
                        ++PassCount;
                    }
                }
                #endregion
                #region //小写字母
                if ((strategy.PwdCharCategories.Value & 0x02) == 0x02)
                {
                    CharCategoryCount++;
                    msg += "小写字母、";
                    if (password.Any(x => x >= 'a' && x <= 'z'))
                    {
                        ++PassCount;
                    }
                }
                #endregion
                #region //数字
                if ((strategy.PwdCharCategories.Value & 0x04) == 0x04)
                {
                    CharCategoryCount++;
                    msg += "数字、";
                    if (password.Any(x => x >= '0' && x <= '9'))
                    {
                        ++PassCount;
                    }
                }
                #endregion
                #region //特殊字符
                if ((strategy.PwdCharCategories.Value & 0x08) == 0x08)
                {
                    CharCategoryCount++;
                    msg += "特殊字符、";

                    // The four inclusive ranges lie around the digit and letter blocks of
                    // printable ASCII. Together with the allowed-character check above, any
                    // accepted character that is not a letter or digit counts as special.
                    int[][] specialCharRanges = new[]
                        {
                            new int[] {0x21,'/'},
                            new int[] {':','@'},
                            new int[] {'[','`'},
                            new int[] {'{','~'}
                        };
                    Func<char, bool> charFilter = x =>
                        {
                            bool hasSpecialChar = false;

                            foreach (int[] specialCharRange in specialCharRanges)
                            {
                                // The length check skips any range that is not a pair; both bounds
                                // are inclusive.
                                if (specialCharRange.Length == 2 && x >= specialCharRange[0] && x <= specialCharRange[1])
                                {
                                    hasSpecialChar = true;
                                    break;
                                }
                            }

                            return hasSpecialChar;
                        };

                    if (password.Any(charFilter))
                    {
                        ++PassCount;
                    }
                }
                #endregion
                // Removes the separator left after the last category name, so the message ends on
                // a category name.
                msg = msg.TrimEnd('、');
                //预期使用的字符种类数
                int needCharCategoryCount = strategy.PwdCharCategoryCount;
                // A nonzero PwdCharCategoryCount means at least that many selected categories must
                // appear. With mask 0x0F, count 3 and password "abc12345", PassCount is 2 (lower
                // case and digits), which is below 3, so the check fails with the message naming
                // the selection and the 3.
                if(needCharCategoryCount !=0) msg += string.Format("中的{0}种",needCharCategoryCount);
                //如果为0，表示密码需要同时包含选中的字符类型
                if (needCharCategoryCount == 0)
                {
                    // Count 0 requires every selected category: mask 0x07 with "Abc12345" gives
                    // CharCategoryCount 3 and PassCount 3, so the password passes. A mask of 0
                    // leaves both counts at 0 and always passes.
                    needCharCategoryCount = CharCategoryCount;
                }
                //如果密码包含的字符类型个数不满足要求
                if (PassCount < needCharCategoryCount)
                {
                    IsValidate = false;
                    errorMessage = msg;
                }
                #endregion
            }
            return IsValidate;
        }

        /// <summary>
        /// 检查密码是否满足安全策略
        /// </summary>
        /// <param name="user"></param>
        /// <param name="password"></param>
        /// <param name="errorMessage"></param>
        /// <returns>true:符合，false：不符合</returns>
        public static bool IsPasswordValid(Model.People user, string password, out string errorMessage)
        {
            // user must not be null. The strategy is chosen by Username and Company, and if none
            // is found only the blank check applies.
            Model.PasswordSecurityStrategy strategy = GetAppropriateStrategy(user.Username, user.Company);
            return IsPasswordValid(strategy, password, out errorMessage);
        }

        /// <summary>
        /// 删除密码安全策略
        /// </summary>
        /// <param name="formatedStrategyIds"></param>
        /// <returns></returns>
        public static int DeleteStrategies(string formatedStrategyIds)
        {
            int deleteCount = 0;
            // Ids may be separated by '|' or ',' in any mix, and empty pieces are dropped, so
            // "id1|id2,,id3" gives three tokens. A null argument throws here.
            string[] strategyIds = formatedStrategyIds.Split(new char[] { '|', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (strategyIds != null && strategyIds.Length > 0)
            {
                foreach (string id in strategyIds)
                {
                    Guid guid = Guid.Empty;
                    if (Guid.TryParse(id, out guid))
                    {
                        // Tokens that do not parse, the empty Guid, and ids with no stored
                        // strategy are skipped and not counted.
                        if (guid == Guid.Empty) continue;
                        // The strategy is loaded before the delete so its DirectShare value is
                        // still available afterwards.
                        Model.PasswordSecurityStrategy strategy = GetModel(guid);
                        if (strategy == null) continue;
                        if (Delete(guid))
                        {
                            deleteCount++;
                            //减少直接共享的引用计数
                            if (strategy.DirectShare != null)
                            {
                                // The reference is released only after a successful delete, so a
                                // failed delete leaves the share count unchanged; deleteCount
                                // counts successful deletes only.
                                DirectShare.DirectShare.DecreaseReference(strategy.DirectShare.Value);
                            }
                        }
                    }
                }
            }
            return deleteCount;
        }

        /// <summary>
        /// 根据条件搜索安全策略
        /// </summary>
        /// <param name="title"></param>
        /// <param name="sortField"></param>
        /// <param name="sortType"></param>
        /// <returns></returns>
        public static List<T> GetStrategies<T>(string title, string sortField, string sortType) where T : TortaVia.NetTrmp.Common.Model.PasswordSecurityStrategy, new()
        {
            //检查排序字段的合法化
            string[] validFields = new string[] { "strategytitle", "strategypriority" ,"createtime"};
            // The whitelist is compared in lower case, so "CreateTime" in any casing passes
            // through unchanged, and anything else falls back to StrategyPriority. A null
            // sortField throws here.
            if(!validFields.Contains(sortField.ToLower()))
            {
                // A sortType other than "asc" in any casing sorts descending; a null sortType
                // throws when the page info is built.
                sortField = "StrategyPriority";//如果不在合法列表中，则取默认字段
            }
            //构建页面信息
            PageInfo pageInfo = new PageInfo()
            {
                IsPage = false,
                SortField1 = sortField,
                SortType1 = sortType.ToLower() == "asc" ? SortType.asc : SortType.desc
            };
            // Puts a % on each side of the title so it can match anywhere; a null title becomes
            // "%%" because concatenation treats null as empty.
            title = "%" + title + "%";
            return Search<T>(StrategyTitle: title,IsSearchStrategyTitle:true, DelSign: 0, pageInfo: pageInfo,IsSearchCreator:false);
        }

        /// <summary>
        /// 获取密码字符分类
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, string> GetCharCategories()
        {
            // Keys are the same bit values IsPasswordValid tests, so a mask is made by OR-ing
            // keys: 0x01|0x04 = 5 means upper case plus digits. A new dictionary is built on each
            // call.
            Dictionary<int, string> categories = new Dictionary<int, string>();
            categories.Add(0x01, "大写字母");
            categories.Add(0x02, "小写字母");
            categories.Add(0x04, "数字");
            categories.Add(0x08, "特殊字符");
            return categories;
        }
		#endregion  BasicMethod
	}
}
