/*
 * Stand-in for the app's backend, which cannot be had here: a small ASP.NET Core service on
 * 127.0.0.1 that answers each POST wsMobile.svc/{method} the app sends, from the state in
 * State.cs, plus an SMTP server (SmtpServer, STARTTLS with a certificate made at start) that stores
 * every mail it receives over TLS as an .eml file in MailDir, and the image folder behind the url_images_download setting. The configuration it
 * hands out points the app's mail and image settings at this machine.
 */
using System.Buffers;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using SmtpServer;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace TordaRioBackend
{
    public class BackendServer
    {
        WebApplication app;
        SmtpServer.SmtpServer smtp;
        int mailCount;

        public string BaseUrl { get; private set; }
        public string WsUrl => BaseUrl + "wsMobile.svc/{0}";
        public string MailDir { get; private set; }
        public int SmtpPort { get; private set; }
        public State State { get; private set; }

        /// <summary>The mail server's certificate, made once a run for 127.0.0.1.</summary>
        public static X509Certificate2 SmtpCertificate { get; } = MakeCertificate();

        /// <summary>The push messages the QR processor sends to the device (their data payload).</summary>
        public static event Action<string> Pushed;

        internal static void Push(string data) => Pushed?.Invoke(data);

        /// <summary>
        /// Starts the service on 127.0.0.1 (port 0 takes a free port) with the state seeded from
        /// dataFile, by default data.json beside this library. Mail goes to TORDARIO_MAIL_DIR, or a
        /// new temporary folder when that is not set.
        /// </summary>
        public static BackendServer Start(int port = 0, string dataFile = null)
        {
            var server = new BackendServer();
            dataFile = Path.GetFullPath(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
            server.State = State.Load(dataFile);
            server.MailDir = Environment.GetEnvironmentVariable("TORDARIO_MAIL_DIR");
            if (string.IsNullOrEmpty(server.MailDir))
            {
                server.MailDir = Path.Combine(Path.GetTempPath(), "tordario-mail-" + Guid.NewGuid().ToString("N"));
            }
            Directory.CreateDirectory(server.MailDir);

            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            server.SmtpPort = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var options = new SmtpServerOptionsBuilder().ServerName("127.0.0.1")
                .Endpoint(e => e.Endpoint(new IPEndPoint(IPAddress.Loopback, server.SmtpPort)).Certificate(SmtpCertificate)).Build();
            var services = new SmtpServer.ComponentModel.ServiceProvider();
            services.Add(new MailFolder(server));
            server.smtp = new SmtpServer.SmtpServer(options, services);
            _ = server.smtp.StartAsync(CancellationToken.None);

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            server.app = builder.Build();
            var handlers = new Handlers(server);
            server.app.MapPost("/wsMobile.svc/{method}", handlers.Handle);
            server.app.MapPost("/miratix/pay", handlers.Pay);
            server.app.MapGet("/wellario/pay", handlers.PayWellario);
            server.app.MapPost("/miratix/{**action}", handlers.Reverse);
            server.app.MapGet("/images/{**name}", (string name) => Image(Path.GetDirectoryName(dataFile), name));
            server.app.StartAsync().GetAwaiter().GetResult();

            var address = server.app.Urls.First();
            server.BaseUrl = "http://127.0.0.1:" + new Uri(address).Port + "/";
            return server;
        }

        public void Stop()
        {
            app?.StopAsync().GetAwaiter().GetResult();
            smtp?.Shutdown();
        }

        // A file of that name under images/ beside the data file when there is one; otherwise a
        // generated 1x1 PNG whose colour follows the name, so every logo the app asks for exists.
        static IResult Image(string dataDir, string name)
        {
            var file = Path.GetFullPath(Path.Combine(dataDir, "images", name));
            if (file.StartsWith(Path.Combine(dataDir, "images")) && File.Exists(file))
            {
                return Results.File(File.ReadAllBytes(file), name.EndsWith(".jpg") ? "image/jpeg" : "image/png");
            }
            int hash = name.Aggregate(17, (h, c) => h * 31 + c);
            byte[] pixel = { 0, (byte)hash, (byte)(hash >> 8), (byte)(hash >> 16) };
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0 });
            var data = new MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(data, System.IO.Compression.CompressionLevel.Optimal, true))
            {
                z.Write(pixel);
            }
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return Results.File(png.ToArray(), "image/png");
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            s.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(data.Length)));
            s.Write(body);
            s.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)~crc)));
        }

        static X509Certificate2 MakeCertificate()
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var names = new SubjectAlternativeNameBuilder();
            names.AddIpAddress(IPAddress.Loopback);
            request.CertificateExtensions.Add(names.Build());
            using var cert = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
            return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
        }

        class MailFolder : MessageStore
        {
            readonly BackendServer server;

            public MailFolder(BackendServer server)
            {
                this.server = server;
            }

            public override Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
            {
                // Like a submission server, it takes no mail that came in the clear.
                if (!context.Pipe.IsSecure)
                {
                    return Task.FromResult(SmtpResponse.TransactionFailed);
                }
                int n = Interlocked.Increment(ref server.mailCount);
                File.WriteAllBytes(Path.Combine(server.MailDir, $"{DateTime.Now:yyyyMMddHHmmss}-{n:D4}.eml"), buffer.ToArray());
                return Task.FromResult(SmtpResponse.Ok);
            }
        }
    }
}
