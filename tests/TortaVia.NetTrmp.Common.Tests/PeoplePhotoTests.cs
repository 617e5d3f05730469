/*
 * Tests formal-photo records in three ways. The first uploads a local file to an in-process file
 * server and checks the stored id against the server's bytes. The second creates, updates,
 * searches and deletes photo records directly. The third runs a background import of a zip archive
 * that shrinks pictures, checks each person against a company range and reports a message per
 * entry. Each test makes its own unique users and temporary folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using TortaVia.FileServer;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class PeoplePhotoTests
    {
        /// <summary>
        /// Each call creates a separate uniquely named directory under the system temp path and
        /// returns its full path.
        /// </summary>
        private static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), TestData.Unique("photo"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void FormalPhotoIsUploadedToTheFileServer()
        {
            using var server = new FileServerHost(folder: null, port: 0);
            var folder = NewFolder();
            var bytes = new byte[] { 1, 2, 3, 4, 5 };
            File.WriteAllBytes(Path.Combine(folder, "me.png"), bytes);
            var username = TestData.Unique("u");

            // Uploads me.png from folder. The photo id stored for the user must then resolve on
            // the server to the same five bytes.
            Assert.True(PeoplePhoto.SetUserPhoto(server.Url, "token", "me.png", folder, username, "admin", "0"));
            // .Value presumes a stored id; a null here would throw before the byte comparison.
            var photo = PeoplePhoto.GetPhotoByUsername(username).Value;
            Assert.Equal(bytes, server.ReadFile(photo));

            // a second photo replaces the first in the same record; a refused upload changes nothing
            var other = Guid.NewGuid();
            // This overload takes a Guid and sets the record directly, without contacting a
            // server.
            Assert.True(PeoplePhoto.SetUserPhoto(username, other));
            Assert.Equal(other, PeoplePhoto.GetPhotoByUsername(username));
            // A single row shows the replacement updated the existing record instead of adding a
            // second one.
            Assert.Single(PeoplePhoto.Search(IsSearchUsername: true, Username: username).Rows);
            // The extra "missing/" segment gives an address the test expects the upload to fail
            // against.
            Assert.False(PeoplePhoto.SetUserPhoto(server.Url + "missing/", "token", "me.png", folder, username, "admin", "0"));
            Assert.Equal(other, PeoplePhoto.GetModel(username).Photo);
        }

        [Fact]
        public void PhotoRecordsAreFoundByUserPhotoAndAuditState()
        {
            var username = TestData.Unique("u");
            Guid id = Guid.NewGuid(), photo = Guid.NewGuid();
            Assert.False(PeoplePhoto.Exists(username));
            Assert.Null(PeoplePhoto.GetModel(username));
            Assert.True(PeoplePhoto.Add(new Model.PeoplePhoto { ID = id, Username = username, Photo = photo, AuditState = 1 }));
            Assert.True(PeoplePhoto.Exists(username));
            Assert.Equal(id, PeoplePhoto.GetModelByCache(username).ID);
            Assert.Single(PeoplePhoto.Search(IsSearchPhoto: true, Photo: photo.ToString(), IsSearchAuditState: true, AuditState: 1).Rows);
            // The row has audit state 1, so the same id with state 0 matches nothing.
            Assert.Empty(PeoplePhoto.Search(id, IsSearchAuditState: true, AuditState: 0).Rows);

            // The model carries no Photo, and the test expects the stored photo to become null.
            // Update writes the model's null instead of keeping the old value.
            Assert.True(PeoplePhoto.Update(new Model.PeoplePhoto { ID = id, Username = username, AuditState = 2 }));
            var model = PeoplePhoto.GetModel(username);
            Assert.Equal((null, 2), (model.Photo, model.AuditState));
            // With IsSearchPhoto true, a null Photo matches rows whose photo is null.
            Assert.Single(PeoplePhoto.Search(id, IsSearchPhoto: true, Photo: null).Rows);

            // The record's state is now 2. Delete with 1 is refused and only the matching 2
            // succeeds.
            Assert.False(PeoplePhoto.Delete(id, username, 1));
            Assert.True(PeoplePhoto.Delete(id, username, 2));
            Assert.False(PeoplePhoto.Exists(username));
            // No record exists after the delete, so this call creates one.
            Assert.True(PeoplePhoto.SetUserPhoto(username, photo));
            Assert.Equal(photo, PeoplePhoto.GetPhotoByUsername(username));
            // Clearing removes the whole record, as Exists shows below. A second clear finds
            // nothing and returns false.
            Assert.True(PeoplePhoto.ClearUserPhoto(username));
            Assert.Null(PeoplePhoto.GetPhotoByUsername(username));
            Assert.False(PeoplePhoto.ClearUserPhoto(username));
            Assert.False(PeoplePhoto.Exists(username));
        }

        [Fact]
        public void PhotoArchiveSetsThePhotosOfPeopleInRange()
        {
            using var server = new FileServerHost(folder: null, port: 0);
            // range is the managing company. inside belongs to a child of it, outside to an
            // unrelated company, and broken sits directly in range.
            var range = TestData.AddCompany("Plant");
            var inside = TestData.AddPerson(TestData.AddCompany("Shop", range));
            var outside = TestData.AddPerson(TestData.AddCompany("Other"));
            var broken = TestData.AddPerson(range);
            var unknown = TestData.Unique("nobody");
            var webRoot = NewFolder();
            var archive = Path.Combine(webRoot, "photos.zip");
            // The archive holds five entries: three real 600×600 PNGs, a text file and a text file
            // named like a picture. Together they yield the one success and four failures in the
            // closing summary.
            using (var zip = ZipFile.Open(archive, ZipArchiveMode.Create))
            {
                foreach (var name in new[] { inside.Username + ".png", outside.Username + ".jpg", unknown + ".png" })
                    using (var image = new Image<Rgba32>(600, 600, Color.Red))
                    using (var entry = zip.CreateEntry(name).Open())
                        image.SaveAsPng(entry);
                using (var writer = new StreamWriter(zip.CreateEntry("readme.txt").Open()))
                    writer.Write("photos");
                using (var writer = new StreamWriter(zip.CreateEntry(broken.Username + ".png").Open()))
                    writer.Write("not a picture");
            }
            // The callback just counts how often the import invokes it; the test expects 3 calls.
            var verifyCalls = 0;
            var import = new PeoplePhotoImport(archive, webRoot, "admin", range, true, server.Url, (id, r) => { verifyCalls++; return id + r; });
            // Before Start the import reports its initial state text.
            Assert.Equal("未启动", import.CurrentState);

            import.Start();
            // Polls every 100 ms for up to 300 rounds, about 30 seconds, until CompleteTime leaves
            // its MinValue default, which marks the background run as done.
            for (int i = 0; i < 300 && import.CompleteTime == DateTime.MinValue; i++)
                Thread.Sleep(100);
            Assert.True(import.StartTime > DateTime.MinValue && import.CompleteTime >= import.StartTime);
            Assert.Equal("清理工作完成！", import.CurrentState);
            // Once finished, the import deletes the archive it was given.
            Assert.False(File.Exists(archive));
            Assert.Equal(3, verifyCalls);

            // The imported person gets two distinct file ids, one in the photo record and one on
            // the People row. Both point to identical bytes.
            var formal = PeoplePhoto.GetModel(inside.Username).Photo.Value;
            var portrait = People.GetModel(inside.Username).Photo.Value;
            Assert.NotEqual(formal, portrait);
            Assert.Equal(server.ReadFile(formal), server.ReadFile(portrait));
            // The 600×600 source is stored as a 300×300 image.
            using (var thumbnail = Image.Load(server.ReadFile(formal)))
                Assert.Equal((300, 300), (thumbnail.Width, thumbnail.Height));
            // Only inside is imported. outside is out of range and broken is not a valid image, so
            // neither gets a record or a People photo.
            Assert.False(PeoplePhoto.Exists(outside.Username) || PeoplePhoto.Exists(broken.Username));
            Assert.Null(People.GetModel(outside.Username).Photo);

            // Reading NewMessages drains it: the next read is empty, while AllMessages keeps the
            // full list.
            var messages = import.NewMessages;
            Assert.Contains($"图片[{outside.Username}.jpg]所关联的人员不在您的管辖范围内！", messages);
            Assert.Contains($"图片[{unknown}.png]所关联的人员在系统中不存在！", messages);
            Assert.Contains("图片[readme.txt]不是有效的图片", messages);
            // a photo that cannot be imported is reported and the others still are
            Assert.Contains(messages, m => m.StartsWith($"图片[{broken.Username}.png]导入出错"));
            Assert.Contains("导入照片完成，成功导入1个，失败4个", messages);
            Assert.Empty(import.NewMessages);
            Assert.Equal(messages, import.AllMessages);
        }
    }
}
