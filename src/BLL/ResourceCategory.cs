/*
 * Turns ResourceCategory enum values into display names through the GetDescription extension and
 * accepts the value as the enum, an int or a numeric string. Several names are joined with '|'.
 * The two list methods enumerate every enum value and map each one to its name, keyed either by
 * the enum or by its int value.
 */
using TortaVia.NetTrmp.Common.Enums;
using System;
using System.Collections.Generic;

namespace TortaVia.NetTrmp.Common.BLL
{
    public class ResourceCategory
    {

        /// <summary>
        /// 获取类别名称
        /// </summary>
        /// <param name="resourceCategory"></param>
        /// <returns></returns>
        public static string GetResourceCategoryName(Enums.ResourceCategory resourceCategory)
        {
            return resourceCategory.GetDescription();
        }

        public static string GetResourceCategoryName(int resourceCategory)
        {
            // The int is cast without a range check, so a number with no named member is passed on
            // to GetDescription as it is.
            return GetResourceCategoryName((Enums.ResourceCategory)resourceCategory);
        }

        public static string GetResourceCategoryName(string resourceCategory)
        {
            var category = -1;
            // Text that is not an integer, including null, becomes -1 before the cast.
            if (!int.TryParse(resourceCategory, out category))
            {
                category = -1;
            }
            return GetResourceCategoryName(category);
        }

        public static string GetResourceCategoryNames(IEnumerable<string> resourceCategories)
        {
            string categoryNames = string.Empty;
            foreach (var category in resourceCategories)
            {
                // Empty entries are skipped. Each name gets a trailing '|', and TrimEnd removes
                // the last one, so ["1", "", "2"] gives "name1|name2".
                if (!string.IsNullOrEmpty(category))
                {
                    categoryNames += GetResourceCategoryName(category) + "|";
                }
            }
            categoryNames = categoryNames.TrimEnd('|');
            return categoryNames;
        }

        public static string GetResourceCategoryNames(string resourceCategories)
        {
            // Outer spaces and pipes are trimmed first, so "|1|2|" splits into "1" and "2" with no
            // empty entries at the ends.
            var categories = resourceCategories.Trim(new char[]{' ', '|'}).Split('|');
            return GetResourceCategoryNames(categories);
        }


        /// <summary>
        /// 获取原始类别/列表
        /// </summary>
        /// <returns></returns>
        public static Dictionary<Enums.ResourceCategory, string> GetOriginalResourceCategories()
        {
            Dictionary<Enums.ResourceCategory, string> categories = new Dictionary<Enums.ResourceCategory, string>();
            var values = Enum.GetValues(typeof(Enums.ResourceCategory));
            foreach (Enums.ResourceCategory value in values)
            {
                categories.Add(value, GetResourceCategoryName(value));
            }
            return categories;
        }

        /// <summary>
        /// 获取资源类别/列表
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, string> GetResourceCategories()
        {
            Dictionary<int, string> categories = new Dictionary<int, string>();
            var values = Enum.GetValues(typeof(Enums.ResourceCategory));
            foreach (Enums.ResourceCategory value in values)
            {
                categories.Add((int)value, GetResourceCategoryName(value));
            }
            return categories;
        }

    }
}
