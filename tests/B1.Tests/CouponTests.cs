using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The coupon popup (options → Coupon) against the coupon server stand-in (stubs/CouponServer),
/// started here on a free loopback port and stopped at the end of the test.
/// </summary>
public class CouponTests
{
	[Fact]
	public void ACouponCodeIsGrantedOnceAndShortOrUnknownCodesAreRefused()
	{
		using (var server = new CouponServer())
		{
			WithApiHost(server.Url, () =>
			{
				GameRun.LobbyPlayer();
				B1PlayerData player = GameRun.Client.Player;
				OpenCouponPopup();

				// Under four characters: the popup refuses it without asking the server.
				EnterCoupon("AB1");
				Assert.Contains(B1DataNodeHelper.GetSystemMessage(9306), GameRun.Screen());
				Assert.Empty(server.Requests);
				GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");

				int shield = player.GetShield();
				EnterCoupon("SHIELD10");
				Assert.Equal(shield + 10, player.GetShield());
				Assert.Equal("Popup_ItemList", B1LobbyManager.Instance.CurrentPopupName);
				Assert.Contains(B1DataNodeHelper.GetSystemMessage(100353), GameRun.Screen());
				EngineHost.PressKey(KeyCode.Escape);
				GameRun.Run(1f);

				EnterCoupon("SHIELD10");
				Assert.Contains(B1DataNodeHelper.GetSystemMessage(9302), GameRun.Screen());
				Assert.Equal(shield + 10, player.GetShield());
				GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");

				// The server takes any code; the game grants only those of its CouponTable.
				EnterCoupon("NOSUCHCODE");
				Assert.Contains(B1DataNodeHelper.GetSystemMessage(9307), GameRun.Screen());
				Assert.Equal(3, server.Requests.Count);

				// The reward was saved.
				GameRun.Restart();
				Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));
				Assert.Equal(shield + 10, GameRun.Client.Player.GetShield());
			});
		}
	}

	[Fact]
	public void WithNoServerTheCouponShowsTheNetworkErrorNotice()
	{
		WithApiHost("http://127.0.0.1:" + FreePort(), () =>
		{
			GameRun.LobbyPlayer();
			int shield = GameRun.Client.Player.GetShield();
			OpenCouponPopup();
			EnterCoupon("SHIELD10");
			Assert.Contains(B1DataNodeHelper.GetSystemMessage(892), GameRun.Screen());
			Assert.Equal(shield, GameRun.Client.Player.GetShield());
		});
	}

	static void OpenCouponPopup()
	{
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Option_Open");
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickCoupon");
		Assert.Equal("Popup_Coupon", B1LobbyManager.Instance.CurrentPopupName);
	}

	/// <summary>Types the code into the popup's text box and taps OK.</summary>
	static void EnterCoupon(string code)
	{
		HostInput.TypeText("@UIRoot_Popup/GameScreenPanel/Popup_Coupon(Clone)/CouponLabel", code);
		GameRun.Tap("B1UIPopupCouponIdentity.OnClickOK");
	}

	static void WithApiHost(string url, Action test)
	{
		string before = Environment.GetEnvironmentVariable(B1BestHTTPManager.ApiHostVariable);
		Environment.SetEnvironmentVariable(B1BestHTTPManager.ApiHostVariable, url);
		try
		{
			test();
		}
		finally
		{
			Environment.SetEnvironmentVariable(B1BestHTTPManager.ApiHostVariable, before);
		}
	}

	static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	/// <summary>The coupon server built beside the tests, run with dotnet; it logs one line a request.</summary>
	sealed class CouponServer : IDisposable
	{
		readonly Process _process;
		readonly List<string> _lines = new List<string>();

		public string Url { get; }

		public List<string> Requests
		{
			get { lock (_lines) return _lines.Where(line => line.StartsWith("POST ")).ToList(); }
		}

		public CouponServer()
		{
			int port = FreePort();
			Url = "http://127.0.0.1:" + port;
			var start = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			start.ArgumentList.Add(ServerDll());
			start.ArgumentList.Add(port.ToString());
			_process = Process.Start(start);
			_process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (_lines) _lines.Add(e.Data); };
			_process.BeginOutputReadLine();
			_process.BeginErrorReadLine();
			var wait = Stopwatch.StartNew();
			while (!Listening())
			{
				if (_process.HasExited || wait.Elapsed > TimeSpan.FromSeconds(15))
					throw new InvalidOperationException("the coupon server did not start");
				Thread.Sleep(50);
			}
		}

		bool Listening()
		{
			lock (_lines) return _lines.Any(line => line.StartsWith("coupon server on"));
		}

		public void Dispose()
		{
			if (!_process.HasExited)
				_process.Kill(true);
			_process.WaitForExit(5000);
			_process.Dispose();
		}

		/// <summary>
		/// CouponServer.dll as the test project's build made it: beside the tests' own output folder
		/// (an --artifacts-path build: bin/CouponServer/&lt;config&gt;) or in the project's bin folder.
		/// </summary>
		static string ServerDll()
		{
			string output = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
			string pivot = Path.GetFileName(output), parent = Path.GetFileName(Path.GetDirectoryName(output));
			string[] candidates =
			{
				Path.Combine(output, "..", "..", "CouponServer", pivot, "CouponServer.dll"),
				Path.Combine(TestsFolder(), "..", "..", "stubs", "CouponServer", "bin", parent, pivot, "CouponServer.dll"),
			};
			return Path.GetFullPath(candidates.FirstOrDefault(File.Exists) ?? throw new FileNotFoundException("CouponServer.dll is not built", candidates[0]));
		}

		static string TestsFolder([CallerFilePath] string path = "") => Path.GetDirectoryName(path);
	}
}
