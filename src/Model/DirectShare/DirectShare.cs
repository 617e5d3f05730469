/*
 * Holds one direct share row; ReferenceCount and ContentMd5Code are plain fields with no logic of
 * their own here.
 */
using System;

namespace TortaVia.NetTrmp.Common.Model.DirectShare
{
    /// <summary>
    /// 定向共享（表 DirectShare，按类型与内容 MD5 复用）
    /// </summary>
    public class DirectShare
    {
        public Guid ID { get; set; }
        public int Type { get; set; }
        public int ReferenceCount { get; set; }
        public string ContentMd5Code { get; set; }
    }
}
