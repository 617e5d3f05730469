/*
 * Checks FaceAuthorizeResult, the log of face checks per user and project. Add takes the photo as
 * base64 text, with or without a data-URL prefix, and stores the decoded bytes. The record calls
 * then read, filter, update and delete the entry by result id, optionally narrowed by user name
 * and project id.
 */
using System;
using System.Linq;
using TortaVia.NetTrmp.Common.BLL;
using Xunit;

namespace TortaVia.NetTrmp.Common.Tests
{
    public class FaceAuthorizeResultTests
    {
        [Fact]
        public void FaceCheckLogStoresTheDecodedPhoto()
        {
            var username = TestData.Unique("u");
            var projId = Guid.NewGuid();
            // Add returns the stored model; its ResultId keys every later lookup.
            var added = FaceAuthorizeResult.Add(username, projId, 2, "Exam", "data:image/png;base64,AAEC/w==", 1);
            var id = added.ResultId;
            Assert.Equal(new byte[] { 0, 1, 2, 255 }, FaceAuthorizeResult.GetModelByCache(id).Photo);
            Assert.True(FaceAuthorizeResult.Exists(id, username, projId));
            // Extra keys passed to Exists must also match, so a wrong user name gives false.
            Assert.False(FaceAuthorizeResult.Exists(id, "someone"));
            Assert.Equal(id, FaceAuthorizeResult.Search<Model.FaceAuthorizeResult>(IsSearchUsername: true, Username: username, ProjType: 2).Single().ResultId);
            // No record for this project has AuthorizeState 0 yet. The update below sets it.
            Assert.Empty(FaceAuthorizeResult.Search<Model.FaceAuthorizeResult>(IsSearchProjId: true, ProjId: projId, AuthorizeState: 0));

            added.AuthorizeState = 0;
            added.Photo = null;
            // The photo is written as null and read back as null.
            Assert.True(FaceAuthorizeResult.Update(added));
            var model = FaceAuthorizeResult.GetModel(id);
            Assert.Equal((0, null, "Exam"), (model.AuthorizeState, model.Photo, model.ProjName));
            Assert.Equal(1, FaceAuthorizeResult.GetList(IsSearchProjName: true, ProjName: "Exam", IsSearchUsername: true, Username: username).Rows.Count);

            // a bare base64 text (spaces for '+') and no photo at all
            Assert.Equal(new byte[] { 0xfb, 0xef }, FaceAuthorizeResult.Add(username, projId, 2, "Exam", "++8=", 1).Photo);
            // Two spaces stand where "++8=" has '+', and the stored bytes come out the same as in
            // the line above.
            Assert.Equal(new byte[] { 0xfb, 0xef }, FaceAuthorizeResult.GetModel(FaceAuthorizeResult.Add(username, projId, 2, "Exam", "  8=", 1).ResultId).Photo);
            Assert.Null(FaceAuthorizeResult.GetModel(FaceAuthorizeResult.Add(username, projId, 2, "Exam", "", 1).ResultId).Photo);

            // Delete with a wrong user name removes nothing and returns false.
            Assert.False(FaceAuthorizeResult.Delete(id, "someone"));
            Assert.True(FaceAuthorizeResult.Delete(id, username, projId));
            Assert.Null(FaceAuthorizeResult.GetModel(id));
        }
    }
}
