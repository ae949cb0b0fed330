/*
 * Runs the update check and licence lookups against a local web server that the stubs/website
 * script starts on a temporary copy of its pages. The constructor copies the pages, picks a free
 * loopback port, starts the server, points the website_address setting at it and waits for it to
 * accept connections. Dispose undoes each of these steps. Each test rewrites the support page in
 * that folder before it calls AppUpdates.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

/// <summary>The update check and the licence lookups, run against the stand-in website of stubs/website.</summary>
public sealed class AppUpdatesTests : IDisposable
{
	private readonly string pages = Path.Combine(Path.GetTempPath(), "converter-website-" + Path.GetRandomFileName());
	private readonly Process server;

	public AppUpdatesTests()
	{
		string root = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "stubs", "website")))
			root = Path.GetDirectoryName(root);
		string stub = Path.Combine(root, "stubs", "website");
		Directory.CreateDirectory(pages);
		foreach (string page in Directory.GetFiles(Path.Combine(stub, "pages")))
			File.Copy(page, Path.Combine(pages, Path.GetFileName(page)));

		// Port zero lets the system choose a free port; the listener stops at once so that the
		// server can bind that port.
		TcpListener probe = new(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = Process.Start(new ProcessStartInfo("sh", $"\"{Path.Combine(stub, "serve.sh")}\" \"{pages}\" {port}") { RedirectStandardOutput = true, RedirectStandardError = true });
		Common.AppSettings.SetString("website_address", $"http://127.0.0.1:{port}");
		// Polls up to 50 times, 100 ms apart (about five seconds), until a connection succeeds.
		for (int i = 0; i < 50; i++)
		{
			try
			{
				using TcpClient client = new("127.0.0.1", port);
				break;
			}
			catch (SocketException)
			{
				Thread.Sleep(100);
			}
		}
	}

	public void Dispose()
	{
		server.Kill();
		server.WaitForExit();
		Common.AppSettings.SetString("website_address", "");
		Directory.Delete(pages, true);
	}

	[Fact]
	public void TheLatestBuildIsReadFromTheSupportPageInEitherLayout()
	{
		// First layout: the build sentence follows a version sentence and carries its tick count
		// in an HTML comment.
		File.WriteAllText(Path.Combine(pages, AppUpdates.SupportPage), "<p>The current version of <b>" + AppCore.ProductName + "</b> is 24.3.</p><p>The latest build is March 3, 2025. <!-- ticks: 638765280000000000 --></p>");
		AppUpdates.RetrieveLatestBuildDate();
		Assert.Equal(new DateTime(2025, 3, 3), AppUpdates.LatestBuildDateValue);
		Assert.Equal(638765280000000000, AppUpdates.LatestBuildTicksValue);

		// the page's English date is read on a machine of another culture and calendar too
		CultureInfo culture = CultureInfo.CurrentCulture;
		// th-TH defaults to the Thai Buddhist calendar, so the English date must not be parsed
		// with the current culture.
		CultureInfo.CurrentCulture = new CultureInfo("th-TH");
		try
		{
			File.WriteAllText(Path.Combine(pages, AppUpdates.SupportPage), "<p>The latest build date for <b>" + AppCore.ProductName + "</b> is January 9, 2024.</p>");
			AppUpdates.RetrieveLatestBuildDate();
			Assert.Equal(new DateTime(2024, 1, 9), AppUpdates.LatestBuildDateValue);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void APageWithoutTheProductsBuildMarksItNotFound()
	{
		File.WriteAllText(Path.Combine(pages, AppUpdates.SupportPage), "<p>The latest build date for <b>Another Product</b> is January 9, 2024.</p>");
		AppUpdates.RetrieveLatestBuildDate();
		Assert.True(AppUpdates.AppNotFoundOnWebsite);
	}

	[Fact]
	public void ALicenceLookupIsRefused()
	{
		// The lookup is refused: zero ticks come back, the key is not found and not disabled, and
		// the key has no tag.
		Assert.Equal(0, AppUpdates.GetLicenseTicks("ABCDEFG-1234", out bool keyNotFound, out bool keyDisabled));
		Assert.True(keyNotFound);
		Assert.False(keyDisabled);
		Assert.False(AppUpdates.LicenseHasTag("ABCDEFG-1234", "pro"));
	}
}
