/*
 * Turns a category into its display name by reflecting on the enum field that has the same name.
 */
using System.ComponentModel;
using System.Reflection;

namespace TortaVia.NetTrmp.Common.Enums
{
    /// <summary>
    /// 资源类别的扩展方法
    /// </summary>
    public static class ResourceCategoryExtensions
    {
        /// <summary>
        /// 类别名称：取 [Description]，未定义的值返回空串
        /// </summary>
        public static string GetDescription(this ResourceCategory resourceCategory)
        {
            // An undefined value such as (ResourceCategory)3 formats as "3", which matches no
            // field, so the result is the empty string.
            var field = typeof(ResourceCategory).GetField(resourceCategory.ToString(), BindingFlags.Public | BindingFlags.Static);
            if (field == null)
                return string.Empty;
            // A field without a Description attribute falls back to its own name.
            return field.GetCustomAttribute<DescriptionAttribute>()?.Description ?? field.Name;
        }
    }
}
