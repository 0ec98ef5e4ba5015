using Domain.Http;
using Domain.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace Domain.Tests
{
    public class RequestManagerTests
    {
        private readonly string cloud = TestCloud.Start();
        private readonly RequestManager requestManager = new RequestManager();

        [Fact]
        public void GetsTheTextOfAResponseWithoutItsBOM()
        {
            File.WriteAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bom.txt"), new byte[] { 0xEF, 0xBB, 0xBF, (byte)'h', (byte)'i' });

            ResponseObject response = requestManager.GetData(cloud + "bom.txt");

            Assert.True(response.IsSuccessStatusCode);
            Assert.Equal(5, response.RawResponse.Length);
            Assert.Equal("hi", response.StringResponseAsUTF8);
        }

        [Fact]
        public void PostsBytesAndObjects()
        {
            Assert.Equal(new byte[] { 1, 2, 3 }, requestManager.PostData(cloud + "upload", new byte[] { 1, 2, 3 }).RawResponse);

            ResponseObject response = requestManager.PostObject(cloud + "stats", new Models.Update { LatestVersion = "2.0", Forced = true });

            Assert.Contains("\"lVer\":\"2.0\"", response.StringResponseAsUTF8);
            Assert.True(response.GetObject<Models.Update>().Forced);
            Assert.Null(ResponseObject.CreateSuccess(Encoding.UTF8.GetBytes("not json")).GetObject<Models.Update>());
        }

        [Fact]
        public void PostsAMultipartFormWithFiles()
        {
            ResponseObject response = requestManager.PostForm(cloud + "feedback",
                new Dictionary<string, string> { { "email", "a@b.c" } },
                new Dictionary<string, byte[]> { { "report.json", Encoding.UTF8.GetBytes("{}") } });

            string body = response.StringResponseAsUTF8;
            Assert.Contains("name=\"email\"\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Transfer-Encoding: 8bit\r\n\r\na@b.c\r\n", body);
            Assert.Contains("name=\"report.json\"; filename=\"report.json\"\r\nContent-Type: application/octet-stream\r\n\r\n{}\r\n", body);
            Assert.EndsWith("------------VELTAREN-MULTIPARTBOUNDARYSTRING--\r\n", body);
        }

        [Fact]
        public void DownloadsWithProgressAndCompletion()
        {
            var progress = new List<int>();
            bool? completed = null;
            var done = new ManualResetEvent(false);

            ResponseObject response = requestManager.DownloadData(cloud + "Common.dll", progress.Add, result => { completed = result; done.Set(); });

            Assert.True(done.WaitOne(5000));
            Assert.True(completed);
            Assert.Contains(100, progress);
            Assert.Equal(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Common.dll")), response.RawResponse);
        }

        [Fact]
        public void AnHttpErrorGivesItsStatusCodeAndChecksTheConnection()
        {
            bool connected = false;
            requestManager.InternetConnection += (sender, e) => connected = true;

            ResponseObject response = requestManager.GetData(cloud + "missing");

            Assert.False(response.IsSuccessStatusCode);
            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
            Assert.IsType<WebException>(response.Error);
            Assert.Equal("Not found: /missing", response.StringResponseAsUTF8);
            Assert.True(connected);
            Assert.True(requestManager.CheckInternetConnection());
        }
    }
}
