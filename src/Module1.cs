/*
 * Wraps the WinINet FTP API in static helpers that share one myFTP value passed by ref. The
 * expected order is OpenFtp to get a session handle, Connect to open the FTP connection, any of
 * the file and directory helpers, then CloseFtp, which closes the connection before the session.
 * Each helper returns the native call's result directly, and only GetRemoteFileSize checks the
 * connected flag first. The class also holds a second entry point that runs the same form as
 * Program.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal partial class Module1
{
	private const uint INTERNET_OPEN_TYPE_DIRECT = 1u;
	private const uint INTERNET_SERVICE_FTP = 1u;
	private const uint INTERNET_FLAG_PASSIVE = 0x08000000u;
	private const uint FILE_ATTRIBUTE_NORMAL = 0x80u;
	private const uint GENERIC_READ = 0x80000000u;

	[DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern IntPtr InternetOpenW(string lpszAgent, uint dwAccessType, string lpszProxy, string lpszProxyBypass, uint dwFlags);

	[DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern IntPtr InternetConnectW(IntPtr hInternet, string lpszServerName, ushort nServerPort, string lpszUserName, string lpszPassword, uint dwService, uint dwFlags, IntPtr dwContext);

	[DllImport("wininet.dll", SetLastError = true)]
	private static extern bool InternetCloseHandle(IntPtr hInternet);

	[DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool FtpGetFileW(IntPtr hConnect, string lpszRemoteFile, string lpszNewFile, bool fFailIfExists, uint dwFlagsAndAttributes, uint dwFlags, IntPtr dwContext);

	[DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool FtpPutFileW(IntPtr hConnect, string lpszLocalFile, string lpszNewRemoteFile, uint dwFlags, IntPtr dwContext);

	[DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern IntPtr FtpOpenFileW(IntPtr hConnect, string lpszFileName, uint dwAccess, uint dwFlags, IntPtr dwContext);

	[DllImport("wininet.dll", SetLastError = true)]
	private static extern uint FtpGetFileSize(IntPtr hFile, IntPtr lpdwFileSizeHigh);

	[DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool FtpCreateDirectoryW(IntPtr hConnect, string lpszDirectory);

	[DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool FtpDeleteFileW(IntPtr hConnect, string lpszFileName);

	[DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool FtpRemoveDirectoryW(IntPtr hConnect, string lpszDirectory);

	[DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
	private static extern bool FtpRenameFileW(IntPtr hConnect, string lpszExisting, string lpszNew);

	/// <summary>
	/// The session handle comes from InternetOpenW and connection holds the FTP connection
	/// handle. Every helper takes this struct by ref so that handle and flag changes reach the
	/// caller's copy.
	/// </summary>
	public struct myFTP
	{
		public IntPtr handle;

		public IntPtr connection;

		/// <summary>
		/// Set by Connect from whether a connection handle came back, cleared by OpenFtp and by a
		/// successful Disconnect, and read by IsConnected and GetRemoteFileSize.
		/// </summary>
		public bool connected;
	}

	/// <summary>
	/// Chooses the divisor that GetRemoteFileSize applies to the byte count.
	/// </summary>
	public enum FTP_SIZE_TYPE
	{
		Byte = 0,
		KB = 1,
		MB = 2,
		GB = 3
	}

	[STAThread]
	internal static int main(string[] args)
	{
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		// Application.Run blocks until the form closes, so 0 is returned only after the window is
		// gone.
		Application.Run(new LANTestUI.Form1());
		return 0;
	}

	internal static void OpenFtp(ref myFTP ftp, string agentName)
	{
		ftp.connected = false;
		// Direct access with null proxy arguments bypasses any proxy; the connected flag is reset
		// first so a reused struct does not report an old connection.
		ftp.handle = InternetOpenW(agentName, INTERNET_OPEN_TYPE_DIRECT, null, null, 0u);
	}

	internal static void CloseFtp(ref myFTP ftp)
	{
		Disconnect(ref ftp);
		// The connection handle is closed before the session handle it was created from.
		InternetCloseHandle(ftp.handle);
	}

	internal static bool Connect(ref myFTP ftp, string host, string username, string password, ushort port, bool passive)
	{
		// For example, passive true gives INTERNET_FLAG_PASSIVE, so the server is asked for
		// passive-mode data transfers, while false passes no flags.
		uint flags = passive ? INTERNET_FLAG_PASSIVE : 0u;
		ftp.connection = InternetConnectW(ftp.handle, host, port, username, password, INTERNET_SERVICE_FTP, flags, IntPtr.Zero);
		ftp.connected = ftp.connection != IntPtr.Zero;
		return ftp.connected;
	}

	internal static bool Disconnect(ref myFTP ftp)
	{
		if (InternetCloseHandle(ftp.connection))
		{
			// The flag is cleared only when the close succeeds, so a failed close leaves connected
			// true.
			ftp.connected = false;
			return true;
		}
		return false;
	}

	internal static bool IsConnected(ref myFTP ftp)
	{
		return ftp.connected;
	}

	internal static bool GetFile(ref myFTP ftp, string remoteFile, string localFile, bool overwrite)
	{
		// overwrite is inverted into fFailIfExists, so with overwrite false the download fails
		// when localFile already exists.
		return FtpGetFileW(ftp.connection, remoteFile, localFile, !overwrite, FILE_ATTRIBUTE_NORMAL, 0u, IntPtr.Zero);
	}

	internal static bool PutFile(ref myFTP ftp, string localFile, string remoteFile)
	{
		return FtpPutFileW(ftp.connection, localFile, remoteFile, 0u, IntPtr.Zero);
	}

	internal static uint GetRemoteFileSize(ref myFTP ftp, string remoteFile, FTP_SIZE_TYPE type)
	{
		if (!ftp.connected)
		{
			// Zero is returned when not connected or when the open fails, the same value an empty
			// file yields.
			return 0u;
		}
		IntPtr file = FtpOpenFileW(ftp.connection, remoteFile, GENERIC_READ, 0u, IntPtr.Zero);
		if (file == IntPtr.Zero)
		{
			return 0u;
		}
		uint size = FtpGetFileSize(file, IntPtr.Zero);
		// The file handle is closed before conversion; the divisions truncate, so 5,000,000 bytes
		// as MB gives 4 and as GB gives 0.
		InternetCloseHandle(file);
		switch (type)
		{
			case FTP_SIZE_TYPE.KB:
				return size / 1024u;
			case FTP_SIZE_TYPE.MB:
				return size / 1048576u;
			case FTP_SIZE_TYPE.GB:
				return size / 1073741824u;
			default:
				return size;
		}
	}

	internal static bool CreateRemoteDirectory(ref myFTP ftp, string remoteDir)
	{
		// This and the remaining helpers pass ftp.connection straight to WinINet without checking
		// the connected flag and return its success value.
		return FtpCreateDirectoryW(ftp.connection, remoteDir);
	}

	internal static bool DeleteRemoteFile(ref myFTP ftp, string remoteFile)
	{
		return FtpDeleteFileW(ftp.connection, remoteFile);
	}

	internal static bool RemoveRemoteDirectory(ref myFTP ftp, string remoteDir)
	{
		return FtpRemoveDirectoryW(ftp.connection, remoteDir);
	}

	internal static bool RenameRemoteFile(ref myFTP ftp, string remoteFile, string newFile)
	{
		return FtpRenameFileW(ftp.connection, remoteFile, newFile);
	}
}
