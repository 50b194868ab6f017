// Stand-in for the loyalty REST server that AppDomain's ApiServiceV9999/V9998 call: its token endpoint
// (Constants.RestApiTokenUrl = BaseUrl/JalbetorIdentity) and its API (Constants.RestApiUrl = BaseUrl/v1),
// on ASP.NET Core's own web server, bound to 127.0.0.1. Run alone or start it inside another process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;

namespace LoyaltyApi
{
    /// <summary>A running stand-in: where it listens, the keys it takes and the state it holds.</summary>
    public sealed class LoyaltyServer : IAsyncDisposable
    {
        readonly WebApplication _app;

        public string BaseUrl { get; }
        public string RestApiUrl => BaseUrl + "/v1";
        public string TokenUrl => BaseUrl + "/JalbetorIdentity";
        public LoyaltyState State { get; }
        public string ClientId => State.Settings.ClientId;
        public string BasicKey => State.Settings.BasicKey;
        public int StoreId => State.Settings.StoreId;

        LoyaltyServer(WebApplication app, LoyaltyState state)
        {
            _app = app;
            State = state;
            BaseUrl = app.Urls.First();
        }

        /// <summary>Starts a fresh stand-in in this process on 127.0.0.1; port 0 takes a free one.</summary>
        public static async Task<LoyaltyServer> StartAsync(int port = 0)
        {
            var state = LoyaltyState.Load();
            var app = Build(Array.Empty<string>(), state);
            app.Urls.Add("http://127.0.0.1:" + port);
            await app.StartAsync();
            return new LoyaltyServer(app, state);
        }

        public async ValueTask DisposeAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
        }

        /// <summary>`dotnet run --project stubs/LoyaltyApi -- --urls http://127.0.0.1:PORT`</summary>
        public static void Main(string[] args)
        {
            var app = Build(args, LoyaltyState.Load());
            if (string.IsNullOrEmpty(app.Configuration["urls"]))
                app.Urls.Add("http://127.0.0.1:5080");
            app.Run();
        }

        static WebApplication Build(string[] args, LoyaltyState state)
        {
            var builder = WebApplication.CreateSlimBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();

            app.MapPost("/JalbetorIdentity", (Func<HttpContext, Task<IResult>>)(http => TokenAsync(http, state)));

            // Every API call needs a live Bearer token and this client's ClientId header.
            var v1 = app.MapGroup("/v1").AddEndpointFilter(async (context, next) =>
            {
                var request = context.HttpContext.Request;
                var auth = request.Headers.Authorization.ToString();
                Token token = null;
                lock (state)
                {
                    if (auth.StartsWith("Bearer ") && state.Tokens.TryGetValue(auth.Substring(7), out var held) && held.Expires > DateTime.UtcNow)
                        token = held;
                }
                if (token == null)
                    return Reply.Refuse(401, "WS1", "Authorization has been denied for this request.");
                if (request.Headers["ClientId"] != state.Settings.ClientId)
                    return Reply.Refuse(401, "WS1", "The ClientId header does not name this client.");
                context.HttpContext.Items[nameof(Token)] = token;
                return await next(context);
            });
            new Calls(state).Map(v1);

            app.MapFallback(() => Reply.Refuse(404, "WS68", "There is no such call."));
            return app;
        }

        /// <summary>
        /// Both grants come as `grant_type=…` text: the member login as a form, the client grant with
        /// a JSON content type, so the body is read raw. Either way the Basic key must be this client's.
        /// </summary>
        static async Task<IResult> TokenAsync(HttpContext http, LoyaltyState state)
        {
            string raw;
            using (var reader = new StreamReader(http.Request.Body))
                raw = await reader.ReadToEndAsync();
            var form = QueryHelpers.ParseQuery(raw);

            if (http.Request.Headers.Authorization.ToString() != "Basic " + state.Settings.BasicKey)
                return TokenError(401, "invalid_client", "The client key is not valid.");

            lock (state)
            {
                switch (form["grant_type"].ToString())
                {
                    case "client_credentials":
                        return TokenReply(state, state.IssueToken(null));
                    case "password":
                        var member = state.FindByEmail(form["username"]);
                        if (member == null || member.Password != form["password"])
                            return TokenError(400, "invalid_grant", "The user name or password is incorrect.");
                        return TokenReply(state, state.IssueToken(member.MemberUId));
                    default:
                        return TokenError(400, "unsupported_grant_type", "Only the password and client_credentials grants are served.");
                }
            }
        }

        static IResult TokenReply(LoyaltyState state, Token token) => Reply.Json(new Dictionary<string, object>
        {
            ["access_token"] = token.Value,
            ["token_type"] = "bearer",
            ["expires_in"] = state.Settings.TokenSeconds,
            ["memberUID"] = token.MemberUId,
            [".issued"] = LoyaltyState.UtcZ(DateTime.UtcNow),
            [".expires"] = LoyaltyState.UtcZ(token.Expires),
        });

        static IResult TokenError(int status, string error, string description) =>
            Reply.Json(new Dictionary<string, object> { ["error"] = error, ["error_description"] = description }, status);
    }

    /// <summary>The reply shapes the app reads: a body of its own, or APIResponse {Success, Message, ErrorCode}.</summary>
    static class Reply
    {
        public static IResult Json(object body, int status = 200) => Results.Json(body, LoyaltyState.Json, statusCode: status);

        public static IResult Done(string message) => Json(new { Success = true, Message = message, ErrorCode = (string)null });

        public static IResult Refuse(int status, string errorCode, string message) =>
            Json(new { Success = false, Message = message, ErrorCode = errorCode }, status);
    }
}
