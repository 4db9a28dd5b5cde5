/*
 * Tests GenericRepository against an in-process ASP.NET Core echo server. AgainstEcho starts the
 * server, points CYRIBEX_API_URL at it, runs one call with a new repository, and finally restores
 * AppDriver.Backend and stops the server. The echo returns the request path, query string and
 * Authorization header, concatenated inside a WCF serialization string element. It sets the
 * response status from the status query parameter.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Cyribex.Exceptions;
using Cyribex.Repository;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace Cyribex.Tests
{
    /// <summary>GenericRepository against a server that answers each request with its own path and query.</summary>
    public class RepositoryRules
    {
        private static async Task<T> AgainstEcho<T>(Func<GenericRepository, Task<T>> call)
        {
            _ = AppDriver.Backend;
            // Port 0 makes the system pick a free port. echo.Urls reports the port actually bound
            // once StartAsync has run.
            var echo = WebApplication.CreateBuilder(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" }).Build();
            echo.Run(context =>
            {
                // With no status parameter the echo answers 200.
                context.Response.StatusCode = int.Parse(context.Request.Query["status"].FirstOrDefault() ?? "200");
                // The parts are joined with no separator. A GET on /svc/get with token t1 echoes
                // "/svc/getBearer t1", as the test below expects.
                var body = context.Request.Path + context.Request.QueryString + context.Request.Headers.Authorization;
                return context.Response.WriteAsync($"<string xmlns=\"http://schemas.microsoft.com/2003/10/Serialization/\">\"{body}\"</string>");
            });
            await echo.StartAsync();
            // The trailing slash is appended to the server address, so the variable holds a base
            // address.
            Environment.SetEnvironmentVariable("CYRIBEX_API_URL", echo.Urls.First() + "/");
            try
            {
                // The repository is created only after the variable is set, inside the try, so the
                // setting is restored even if construction or the call throws.
                return await call(new GenericRepository());
            }
            finally
            {
                Environment.SetEnvironmentVariable("CYRIBEX_API_URL", AppDriver.Backend);
                await echo.StopAsync();
            }
        }

        [Fact]
        public async Task Get_GoesToTheSettingWithItsPathAndQuery_SendsItsToken_AndLosesTheWcfWrapper()
        {
            // The host in the given URL is replaced by the configured server; only the path and
            // query reach the echo. The WCF element is stripped, leaving the quoted body.
            var body = await AgainstEcho(r => r.GetAsync<string>("https://tracking.example/svc/get/LS1?lang=fr"));
            Assert.Equal("\"/svc/get/LS1?lang=fr\"", body);
            Assert.Equal("\"/svc/getBearer t1\"", await AgainstEcho(r => r.GetAsync<string>("https://tracking.example/svc/get", "t1")));
        }

        [Theory]
        [InlineData(401, typeof(ServiceAuthenticationException))]
        [InlineData(500, typeof(HttpRequestExceptionEx))]
        public async Task Post_FailuresRaiseTheirOwnException(int status, Type expected)
        {
            // 401 gives ServiceAuthenticationException, and 500 gives HttpRequestExceptionEx. Only
            // the latter carries the status, which is checked when present.
            var error = await Record.ExceptionAsync(() => AgainstEcho(r => r.PostAsync<string, bool>($"http://postal-service.example/api/x?status={status}", "x")));
            Assert.IsType(expected, error);
            if (error is HttpRequestExceptionEx httpError)
                Assert.Equal((HttpStatusCode)status, httpError.HttpCode);
        }

        [Fact]
        public async Task Get_FailureKeepsTheStatus()
        {
            var error = await Assert.ThrowsAsync<HttpRequestExceptionEx>(() => AgainstEcho(r => r.GetAsync<string>("http://backend.example/x?status=404")));
            Assert.Equal(HttpStatusCode.NotFound, error.HttpCode);
        }
    }
}
