/*
 * Checks how a resource's attachment list is saved and read. SaveResourceAttaches reconciles the
 * stored files with a new set, GetResourceAttaches lists the live attachments in order, and
 * GetFileIdByResourceId picks the file of the first one. A second test covers plain record access
 * and shows that a DeleteSign of 1 hides an attachment from the resource list while a direct
 * cached read still finds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class ResourceAttachTests
    {
        [Fact]
        public void SaveResourceAttachesKeepsDropsAndAppends()
        {
            var resource = Guid.NewGuid();
            Guid f1 = Guid.NewGuid(), f2 = Guid.NewGuid(), f3 = Guid.NewGuid();
            // A fresh resource gets rows for f1 and f2, in dictionary order.
            ResourceAttach.SaveResourceAttaches(resource, 1, new Dictionary<Guid, string> { { f1, "a.doc" }, { f2, "b.doc" } }, "admin");
            var first = ResourceAttach.GetResourceAttaches(resource);
            Assert.Equal(new Guid?[] { f1, f2 }, first.Select(a => a.FId));
            // This is the file of the first attachment, f1.
            Assert.Equal(f1, ResourceAttach.GetFileIdByResourceId(resource));

            // f2 is kept, f1 is dropped and f3 is new. Kept rows come first and new ones follow,
            // whatever the dictionary order.
            ResourceAttach.SaveResourceAttaches(resource, 1, new Dictionary<Guid, string> { { f3, "c.doc" }, { f2, "b.doc" } }, "admin");
            var second = ResourceAttach.GetResourceAttaches(resource);
            Assert.Equal(new Guid?[] { f2, f3 }, second.Select(a => a.FId));
            // The kept file keeps its original AttachId instead of being inserted again.
            Assert.Equal(first[1].AttachId, second[0].AttachId);
            // OrderIndex is renumbered from 1 after the save.
            Assert.Equal(new[] { 1, 2 }, second.Select(a => a.OrderIndex));

            Assert.Equal(f2, ResourceAttach.GetFileIdByResourceId(resource));
            // A resource with no attachments yields Guid.Empty.
            Assert.Equal(Guid.Empty, ResourceAttach.GetFileIdByResourceId(Guid.NewGuid()));
            // Returns the number of rows removed, here the two live ones.
            Assert.Equal(2, ResourceAttach.DeleteByResourceId(resource));
            Assert.Empty(ResourceAttach.GetResourceAttaches(resource));
            Assert.Equal(Guid.Empty, ResourceAttach.GetFileIdByResourceId(resource));
        }

        [Fact]
        public void AttachRecordsAndDeletedOnesHidden()
        {
            var attach = new Model.ResourceAttach { AttachId = Guid.NewGuid(), ResourceId = Guid.NewGuid(), FId = Guid.NewGuid(), AttachFileName = "a.pdf", CreateTime = DateTime.Now };
            Assert.True(ResourceAttach.Add(attach));
            Assert.True(ResourceAttach.Exists(attach.AttachId));
            Assert.Equal("a.pdf", ResourceAttach.GetModelByCache(attach.AttachId).AttachFileName);
            Assert.Single(ResourceAttach.GetList(IsSearchFId: true, FId: attach.FId).Rows);

            attach.DeleteSign = 1;
            Assert.True(ResourceAttach.Update(attach));
            // The cached read still returns the row marked as deleted.
            Assert.Equal(1, ResourceAttach.GetModelByCache(attach.AttachId).DeleteSign);
            Assert.Empty(ResourceAttach.GetResourceAttaches(attach.ResourceId));
            Assert.True(ResourceAttach.Delete(attach.AttachId));
            // After Delete, the cached lookup gives null.
            Assert.Null(ResourceAttach.GetModelByCache(attach.AttachId));
        }
    }
}
