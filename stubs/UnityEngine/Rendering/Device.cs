// Stand-in for the Unity engine (UnityEngine): Screen, SystemInfo and QualitySettings of the device the game runs on.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	/// <summary>The screen the host pretends to have: a landscape phone by default; the host may set other values.</summary>
	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get; set; } = 320f;
		/// <summary>Seconds before the screen dims; -2 (the default) leaves it to the system.</summary>
		public static int sleepTimeout { get; set; } = -2;
	}

	/// <summary>Describes the machine the program runs on.</summary>
	public static class SystemInfo
	{
		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}

		public static string deviceModel
		{
			get { return RuntimeInformation.OSArchitecture + " machine"; }
		}

		public static string deviceName
		{
			get { return Environment.MachineName; }
		}

		/// <summary>A hash of the machine and user names: the same on every run on this machine.</summary>
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant(); }
		}

		public static bool supportsImageEffects
		{
			get { return true; }
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}
}
