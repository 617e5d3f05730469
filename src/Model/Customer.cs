/*
 * Holds a customer row and reads its ExtendedSettings JSON through a small parser: Extensions
 * wraps the parsed object, and TryGetSetting reads one entry by the integer value of a
 * SettingType, returning null when the entry is absent or cannot be read.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TortaVia.NetTrmp.Common.Model
{
    /// <summary>
    /// 客户（表 Customer，主键 CustomerId）；CustomerCompanyId 为客户对应的机构
    /// </summary>
    public class Customer
    {
        public int CustomerId { get; set; }
        public string CustomerToken { get; set; }
        public string CustomerName { get; set; }
        public Guid? CustomerAppLogo { get; set; }
        public string CustomerAppName { get; set; }
        public string CustomerCopyRight { get; set; }
        public string CustomerAppVersion { get; set; }
        public int? IsSupportGoods { get; set; }
        public int? IsSupportExposure { get; set; }
        public string CustomerCompanyId { get; set; }
        public string ExtendedSettings { get; set; }

        /// <summary>
        /// ExtendedSettings（JSON 对象，键为设置类型的整数值）解析后的设置；未设置时为 null
        /// </summary>
        public CustomerExtensions Extensions
        {
            // Parses again on every read, so each access returns a new wrapper; JSON that is
            // invalid or is not an object makes JObject.Parse throw here.
            get { return string.IsNullOrWhiteSpace(ExtendedSettings) ? null : new CustomerExtensions(JObject.Parse(ExtendedSettings)); }
        }

        /// <summary>
        /// 客户设置类型
        /// </summary>
        public enum SettingType
        {
        }

        /// <summary>
        /// 客户的扩展设置
        /// </summary>
        public class CustomerExtensions
        {
            private readonly JObject settings;

            public CustomerExtensions(JObject settings)
            {
                this.settings = settings;
            }

            public T TryGetSetting<T>(SettingType type) where T : class, ICloneable
            {
                // The key is the enum's integer as text, so a type whose value is 2 reads the
                // entry named "2".
                var setting = settings[((int)type).ToString()];
                // Both a missing key and an explicit JSON null give null.
                if (setting == null || setting.Type == JTokenType.Null)
                    return null;
                try
                {
                    return setting.ToObject<T>();
                }
                catch (JsonException)
                {
                    // A value that cannot convert to T gives null instead of an exception.
                    return null;
                }
            }
        }
    }
}
