/*
 * Exercises the Module1 FTP functions against a real FTP server. FtpServer picks a free loopback
 * port, starts pyftpdlib on it with one fixed user over a new temporary folder, and waits until
 * the port accepts connections. xUnit builds one FtpServer for the whole Module1Tests class,
 * passes it to its constructor, and disposes it after the last test. Most tests get a connected
 * myFTP through Connected, act through it, and then check the effect directly in the server's
 * folder through OnServer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using static Module1;

namespace LANTestUI.Tests
{
    /// <summary>
    /// A real FTP server, Debian's pyftpdlib, on a free loopback port, serving a new temporary folder.
    /// </summary>
    public class FtpServer : IDisposable
    {
        /// <summary>
        /// A new random subfolder of the temp path, created on construction and given to the server
        /// as its root with -d.
        /// </summary>
        public readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        public readonly ushort Port;
        private readonly Process process;

        public FtpServer()
        {
            // Port 0 lets the system choose a free port; the listener is stopped so that pyftpdlib
            // can bind the same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The -w flag grants write permission, which the upload, folder, delete and rename
            // tests need.
            process = Process.Start(new ProcessStartInfo("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {Port} -u user -P pass -d \"{Dir}\" -w")
                { UseShellExecute = false, RedirectStandardError = true });
            // Standard error is redirected and read asynchronously so that the server's log output
            // cannot fill the pipe and stall it.
            process.BeginErrorReadLine();
            // This allows up to 101 connection attempts about 100 ms apart, roughly ten seconds.
            // At i = 100 the filter is false, so the SocketException escapes and the fixture
            // fails.
            for (int i = 0; ; i++)
            {
                try { new TcpClient("127.0.0.1", Port).Close(); return; }
                catch (SocketException) when (i < 100) { Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            process.Kill();
        }
    }

    public class Module1Tests : IClassFixture<FtpServer>
    {
        private readonly FtpServer server;

        public Module1Tests(FtpServer server)
        {
            this.server = server;
        }

        /// <summary>
        /// Login is asserted here, so an unreachable server fails the test at this point. passive
        /// picks the data connection mode.
        /// </summary>
        private myFTP Connected(bool passive)
        {
            var ftp = new myFTP();
            OpenFtp(ref ftp, "tests");
            Assert.True(Connect(ref ftp, "127.0.0.1", "user", "pass", server.Port, passive));
            return ftp;
        }

        private string OnServer(string name)
        {
            return Path.Combine(server.Dir, name);
        }

        [Fact]
        public void ConnectsWithTheRightPasswordOnlyAndStaysClosed()
        {
            var ftp = new myFTP();
            OpenFtp(ref ftp, "tests");
            // A wrong password returns false and leaves the handle disconnected. The same handle
            // then connects with the right one.
            Assert.False(Connect(ref ftp, "127.0.0.1", "user", "wrong", server.Port, true));
            Assert.False(IsConnected(ref ftp));
            Assert.True(Connect(ref ftp, "127.0.0.1", "user", "pass", server.Port, true));
            Assert.True(IsConnected(ref ftp));
            Assert.True(Disconnect(ref ftp));
            CloseFtp(ref ftp);
            Assert.False(IsConnected(ref ftp));
            // After CloseFtp a size query gives 0, the same value a missing file gives.
            Assert.Equal(0u, GetRemoteFileSize(ref ftp, "size.bin", FTP_SIZE_TYPE.Byte));
        }

        [Fact]
        public void DownloadsInActiveModeAndKeepsAnExistingFile()
        {
            var ftp = Connected(false);
            // The non-ASCII name checks that file names reach the server intact.
            File.WriteAllText(OnServer("down ä.txt"), "remote");
            string local = Path.GetTempFileName();
            Assert.True(GetFile(ref ftp, "down ä.txt", local, true));
            Assert.Equal("remote", File.ReadAllText(local));
            File.WriteAllText(local, "local");
            // With the last argument false, an existing local file is not overwritten and the call
            // returns false.
            Assert.False(GetFile(ref ftp, "down ä.txt", local, false));
            Assert.Equal("local", File.ReadAllText(local));
        }

        [Fact]
        public void UploadsInPassiveMode()
        {
            var ftp = Connected(true);
            string local = Path.GetTempFileName();
            File.WriteAllText(local, "upload");
            Assert.True(PutFile(ref ftp, local, "up ü.txt"));
            Assert.Equal("upload", File.ReadAllText(OnServer("up ü.txt")));
        }

        [Fact]
        public void GivesTheSizeInWholeUnits()
        {
            var ftp = Connected(true);
            File.WriteAllBytes(OnServer("size.bin"), new byte[5000000]);
            Assert.Equal(5000000u, GetRemoteFileSize(ref ftp, "size.bin", FTP_SIZE_TYPE.Byte));
            // Sizes are in 1024-based units and rounded down: 5000000 / 1024 = 4882.8 gives 4882,
            // and 5000000 / 1048576 = 4.77 gives 4.
            Assert.Equal(4882u, GetRemoteFileSize(ref ftp, "size.bin", FTP_SIZE_TYPE.KB));
            Assert.Equal(4u, GetRemoteFileSize(ref ftp, "size.bin", FTP_SIZE_TYPE.MB));
            Assert.Equal(0u, GetRemoteFileSize(ref ftp, "size.bin", FTP_SIZE_TYPE.GB));
            Assert.Equal(0u, GetRemoteFileSize(ref ftp, "missing.bin", FTP_SIZE_TYPE.Byte));
        }

        [Fact]
        public void CreatesAndRemovesAFolder()
        {
            var ftp = Connected(true);
            Assert.True(CreateRemoteDirectory(ref ftp, "new dir"));
            Assert.True(Directory.Exists(OnServer("new dir")));
            Assert.True(RemoveRemoteDirectory(ref ftp, "new dir"));
            Assert.False(Directory.Exists(OnServer("new dir")));
        }

        [Fact]
        public void DeletesAFileAndFailsOnAMissingOne()
        {
            var ftp = Connected(true);
            File.WriteAllText(OnServer("delete.txt"), "x");
            Assert.True(DeleteRemoteFile(ref ftp, "delete.txt"));
            Assert.False(File.Exists(OnServer("delete.txt")));
            // Deleting the same name a second time is refused by the server and reported as false.
            Assert.False(DeleteRemoteFile(ref ftp, "delete.txt"));
        }

        [Fact]
        public void RenamesAFile()
        {
            var ftp = Connected(true);
            File.WriteAllText(OnServer("old.txt"), "x");
            Assert.True(RenameRemoteFile(ref ftp, "old.txt", "new ö.txt"));
            Assert.False(File.Exists(OnServer("old.txt")));
            Assert.True(File.Exists(OnServer("new ö.txt")));
        }
    }
}
