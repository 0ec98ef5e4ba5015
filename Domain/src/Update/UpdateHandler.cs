/*
 * Compares a server-reported version with the running one, then downloads the matching setup
 * executable into the application's data folder, checks its MD5, and later launches it.
 * CheckUpdate finds the update: it rewrites UpdateConfig.json with the latest version info, then
 * either verifies an existing setup file or downloads one, and raises UpdateAvailable,
 * UpdateNotAvailable or UpdateFailed. Update applies it: it reads that same JSON file back, so a
 * CheckUpdate call must have saved it first, and returns an integer code. The two halves share
 * state only through data/UpdateConfig.json and data/<version>.exe, and CleanTempUpdateFiles
 * deletes both kinds of file.
 */
using Common;
using Common.Constants;
using Common.Extensions;
using Common.Helpers;
using Common.Logging;
using Domain.Http;
using Domain.Models;
using Domain.Utils;
using Newtonsoft.Json;
using SDK;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Domain.Update
{
	public class UpdateHandler
	{
		#region Private Constants
		/// <summary>
		/// Return values of Update. When the user starts the update, Update instead returns the
		/// setup process's own exit code, so callers can receive values outside this set.
		/// </summary>
		private const int UPDATE_SUCCEEDED_CODE = 0;
		private const int UPDATE_FAILED_CODE = 1;
		private const int NO_UPDATE_FOUND_CODE = 2;
		private const int NO_FORCE_UPDATE_CODE = 3;
		#endregion

		#region Public Events
		public event EventHandler<UpdateFailedArgs> UpdateFailed;
		public event EventHandler<UpdateAvailableArgs> UpdateAvailable;
		public event EventHandler UpdateNotAvailable;
		#endregion

		#region Public Fields
		/// <summary>
		/// Optional callback. When set, DownloadUpdate subscribes it to the RequestManager's
		/// ProxyAuthRequired event for that one download request.
		/// </summary>
		public Func<bool> ProxyAuthRequired;
		#endregion

		#region Public Methods
		public void CheckUpdate(Models.Update latestVersionInfo)
		{
			var latestVersion = Common.Helpers.Utils.GetVersionAsInt(latestVersionInfo.LatestVersion);
			var currentVersion = Common.Helpers.Utils.GetVersionAsInt();
			Logger.Info("Checking updates... CurrentVersion: {0} LatestVersion: {1}", currentVersion, latestVersion);

			// If the latest version is equal or lower, the check ends with UpdateNotAvailable, and
			// any config or setup files already on disk are left untouched.
			if (latestVersion <= currentVersion)
			{
				Logger.Info("Product is up to date. Version: {0}", currentVersion);

				OnUpdateNotAvailable();

				return;
			}

			// The config is replaced before the setup file is checked or downloaded. A later
			// Update call therefore sees this version info even if the download fails; it then
			// fails verification because the file is missing, and returns 1.
			var configFilePath = GetUpdateConfigFilePath();

			if (!DeleteUpdateConfigIfExists(configFilePath))
			{
				Logger.Error("Cannot delete update config file to save fresh one. LatestVersion: {0}, Force: {1}", latestVersionInfo.LatestVersion, latestVersionInfo.Forced);

				return;
			}

			if (!SaveUpdateConfig(configFilePath, latestVersionInfo))
			{
				Logger.Error("Cannot save fresh update config file. LatestVersion: {0}, Force: {1}", latestVersionInfo.LatestVersion, latestVersionInfo.Forced);

				return;
			}

			var setupFullPath = GetSetupFilePath(latestVersionInfo.LatestVersion);

			// A setup file already named for this version is reused without downloading, but it is
			// still MD5-checked against SetupToken. A mismatch raises UpdateFailed and leaves the
			// file on disk.
			if (IsAlreadyExists(setupFullPath))
			{
				Logger.Info("{0} setup file is already on disk. Let's verify it.", latestVersionInfo.LatestVersion);

				if (!VerifyUpdate(latestVersionInfo))
				{
					Logger.Error(new ArgumentException("Setup file MD5 is missing or corrupted!"), "Update could not be verifed!");

					OnUpdateFailed(new UpdateFailedArgs { IsVerificationError = true, LatestVersionInfo = latestVersionInfo });

					return;
				}

				OnUpdateAvailable(new UpdateAvailableArgs {
					Forced = latestVersionInfo.Forced,
					LatestVersion = latestVersionInfo.LatestVersion,
					DownloadURL = latestVersionInfo.SetupUrl,
					Params = latestVersionInfo.Params
				});
			}
			else
			{
				// No event is raised here on failure. DownloadUpdate raises UpdateFailed only for
				// a verification mismatch, so network and disk errors are only logged.
				var succeed = DownloadUpdate(latestVersionInfo);

				if (succeed)
				{
					OnUpdateAvailable(new UpdateAvailableArgs {
						Forced = latestVersionInfo.Forced,
						LatestVersion = latestVersionInfo.LatestVersion,
						DownloadURL = latestVersionInfo.SetupUrl,
						Params = latestVersionInfo.Params
					});
				}
			}
		}

		/// <summary>
		/// Passing byUser true skips the Forced check and runs the setup directly through
		/// RunProcess. Otherwise only forced updates run, and they are launched through
		/// SDKManager.RunAsUser. Example: the config says Forced false, byUser is false and the
		/// version is newer, so the method returns 3 without verifying anything.
		/// </summary>
		public int Update(bool byUser = false)
		{
			Logger.Info("################## Update is being started. ByUser: {0} ##################", byUser);

			var configFilePath = GetUpdateConfigFilePath();

			if (!File.Exists(configFilePath))
			{
				Logger.Info("No update config file was found yet.");

				return NO_UPDATE_FOUND_CODE;
			}

			Models.Update versionInfo;
			var succeed = ReadUpdateConfig(configFilePath, out versionInfo);

			if (!succeed)
			{
				Logger.Error("Cannot read update config info. Exists: {0}", File.Exists(GetUpdateConfigFilePath()));

				return UPDATE_FAILED_CODE;
			}

			var currentVersion = Common.Helpers.Utils.GetVersionAsInt();
			var latestVersion = Common.Helpers.Utils.GetVersionAsInt(versionInfo.LatestVersion);
			
			// A config left over from a version that is already installed reports success (0), not
			// NO_UPDATE_FOUND_CODE.
			if (currentVersion >= latestVersion)
			{
				Logger.Info("Product is up to date. Version: {0}", Common.Helpers.Utils.GetVersionString());
				
				return UPDATE_SUCCEEDED_CODE;
			}

			if (!versionInfo.Forced && !byUser)
			{
				Logger.Info("It is not force update and not triggerd by user. Skipped.");

				return NO_FORCE_UPDATE_CODE;
			}

			// The stored SetupToken is checked against the file on disk again just before running
			// it. A missing setup file makes VerifyMD5 fail, so the method returns 1.
			if (!VerifyUpdate(versionInfo))
			{
				Logger.Error("Setup file could not be verified. Update is not run. LatestVersion: {0}", versionInfo.LatestVersion);

				return UPDATE_FAILED_CODE;
			}

			Logger.Info("Updating.... CurrentVersion: {0} - LatestVersion: {1} - Parameters: {2}", Common.Helpers.Utils.GetVersionString(), versionInfo.LatestVersion, versionInfo.Params);

			if (byUser)
			{
				Logger.Warn("Update scheduled task could not be run. Trying to run ourself as administrator to update.");

				// RunProcess overwrites exitCode through its out parameter, and that value is
				// returned as is. The boolean result is only logged.
				var exitCode = UPDATE_FAILED_CODE;
				var output = string.Empty;
				var result = Common.Helpers.Utils.RunProcess(GetSetupFilePath(versionInfo.LatestVersion), versionInfo.Params, out exitCode, out output, true, true);

				Logger.Info("Update has been run by user. Result: {0}, ExitCode: {1}, Output: {2}", result, exitCode, output);

				return exitCode;
			}

			// RunAsUser takes a single command string, so the path and Params are joined with a
			// space. Only RunAsUser's boolean is checked, never the setup's exit code.
			var command = string.Format("{0} {1}", GetSetupFilePath(versionInfo.LatestVersion), versionInfo.Params);
			Logger.Debug("Update command: {0}", command);

			var runAsUserResult = SDKManager.Instance.RunAsUser(command);

			if (!runAsUserResult)
			{
				Logger.Error(new InvalidOperationException("Could not be run setup file for force update"), "Cannot run setup file.");

				return UPDATE_FAILED_CODE;
			}

			return UPDATE_SUCCEEDED_CODE;
		}

		/// <summary>
		/// Deletes every .exe file and UpdateConfig.json found directly in the data folder, not
		/// just the current version's setup. The extension test is case-sensitive. Each failed
		/// delete is logged and the loop goes on, and a missing folder makes GetFiles throw into
		/// the outer handler.
		/// </summary>
		public void CleanTempUpdateFiles()
		{
			try
			{
				Logger.Info("Cleaning temporary update files...");

				var dataFolderPath = Path.Combine(Application.BaseDirectoryPath, "data");
				var files = Directory.GetFiles(dataFolderPath);
				Logger.Info("There are {0} file(s) in temporary data directory.", files.Count());

				var toBeDeleted = files.Where(f => Path.GetExtension(f) == ".exe" || Path.GetFileName(f) == "UpdateConfig.json");

				foreach (var file in toBeDeleted)
				{
					Logger.Info("Deleting {0} temporary update file...", file);

					try
					{
						File.Delete(file);
					}
					catch(Exception ex)
					{
						Logger.Error(ex, "Cannot delete file {0}", file);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "An error occurred while cleaning temporary update files.");
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Runs four steps in order: download, write to disk, verify, rewrite the config. The first
		/// step that fails returns false, and any exception is logged and also returns false. A
		/// file written before a failed verification stays on disk, so the next CheckUpdate takes
		/// the already-exists branch and verifies it again.
		/// </summary>
		private bool DownloadUpdate(Models.Update latestVersionInfo)
		{
			try
			{
				Logger.Info("Checking if there is a need to download version {0} from {1}", latestVersionInfo.LatestVersion, latestVersionInfo.SetupUrl);

				var setupFullPath = GetSetupFilePath(latestVersionInfo.LatestVersion);

				Logger.Info("Connecting to cloud for downloading version {0}...", latestVersionInfo.LatestVersion);

				using (var request = new RequestManager())
				{
					if (ProxyAuthRequired != null)
					{
						request.ProxyAuthRequired += ProxyAuthRequired;
					}

					Logger.Info("Downloading version {0}...", latestVersionInfo.LatestVersion);

					// The whole setup is held in memory as RawResponse before it is written to
					// disk.
					var response = request.DownloadData(latestVersionInfo.SetupUrl, null, null);

					if (!response.IsSuccessStatusCode)
					{
						Logger.Error(response.Error, "Version {0} downloading has been failed.", latestVersionInfo.LatestVersion);

						return false;
					}

					Logger.Info("Version {0} has been downloaded successfully.", latestVersionInfo.LatestVersion);

					var succeed = CreateSetupFileOnDisk(setupFullPath, response.RawResponse, latestVersionInfo.LatestVersion);

					if (!succeed)
					{
						Logger.Error("Cannot create Version {0} file on disk.", latestVersionInfo.LatestVersion);

						return false;
					}

					if (!VerifyUpdate(latestVersionInfo))
					{
						Logger.Error(new ArgumentException("Setup file MD5 is missing or corrupted!"), "Update could not be verifed!");

						OnUpdateFailed(new UpdateFailedArgs { IsVerificationError = true, LatestVersionInfo = latestVersionInfo });

						return false;
					}

					// The config is deleted and saved again after verification, with the same info
					// CheckUpdate saved before calling this method.
					var configFilePath = GetUpdateConfigFilePath();

					var deleted = DeleteUpdateConfigIfExists(configFilePath);

					if (!deleted)
					{
						Logger.Error("Cannot delete update config file.");

						return false;
					}

					succeed = SaveUpdateConfig(configFilePath, latestVersionInfo);

					if (!succeed)
					{
						Logger.Error("Cannot save update config file.");

						return false;
					}

					return true;
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "An error occurred while downloading setup file.");

				return false;
			}
		}

		private bool VerifyUpdate(Models.Update latestVersionInfo)
		{
			Logger.Info("Verifying update...");

			var setupFullPath = GetSetupFilePath(latestVersionInfo.LatestVersion);

			// A null or empty SetupToken fails before the file is read, so version info without a
			// hash can never pass verification.
			if (latestVersionInfo.SetupToken.IsNullOrEmpty())
			{
				Logger.Error("Setup file MD5 is missing!");

				return false;
			}

			if (!VerifyMD5(setupFullPath, latestVersionInfo.SetupToken))
			{
				Logger.Error("Setup file MD5 is corrupted! LatestVersion: {0}", latestVersionInfo.LatestVersion);

				return false;
			}

			Logger.Info("Update is verified successfully.");

			return true;
		}
		#endregion

		#region Update Config Methods
		private bool DeleteUpdateConfigIfExists(string configFilePath)
		{
			try
			{
				Logger.Info("Deleting update config file from {0}", configFilePath);

				if (!File.Exists(configFilePath))
				{
					Logger.Info("Update config file does not exist. Path: {0}", configFilePath);

					return true;
				}

				File.Delete(configFilePath);

				return true;
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "An error occurred while deleting update config file. Path: {0}", configFilePath);

				return false;
			}
		}

		private bool SaveUpdateConfig(string configFilePath, Models.Update latestVersionInfo)
		{
			try
			{
				Logger.Info("Saving update config file. LatestVersion: {0}, Path: {1}", latestVersionInfo.LatestVersion, configFilePath);

				using (var file = Common.Helpers.Utils.CreateFile(configFilePath))
				using (var sw = new StreamWriter(file))
				{
					var serializer = new JsonSerializer();
					serializer.Serialize(sw, latestVersionInfo);
				}

				return true;
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "An error occured while saving update config. Version: {0}", latestVersionInfo.LatestVersion);

				return false;
			}
		}

		private bool ReadUpdateConfig(string configFilePath, out Models.Update versionInfo)
		{
			versionInfo = null;

			try
			{
				Logger.Info("Reading update config file from {0}...", configFilePath);

				var fileContent = File.ReadAllText(configFilePath);
				Logger.Debug("Update config file content: {0}", fileContent);

				versionInfo = JsonConvert.DeserializeObject<Models.Update>(fileContent);
				
				return true;
			}
			catch (Exception ex)
			{
				Logger.Fatal(ex, "Cannot read update config file");

				return false;
			}
		}
		#endregion

		#region Update Setup Methods
		private bool IsAlreadyExists(string setupFullPath)
		{
			var isAlreadyExists = File.Exists(setupFullPath);
			Logger.Info("Checking file exists in {0}. Exists: {1}", setupFullPath, isAlreadyExists);

			return isAlreadyExists;
		}

		/// <summary>
		/// actualMD5 is the expected hash taken from the config. The check is an exact,
		/// case-sensitive string match, so the token must use the same format that
		/// MD5Utils.ComputeMD5 returns. A missing or unreadable file is caught and counts as a
		/// mismatch.
		/// </summary>
		private bool VerifyMD5(string setupFullPath, string actualMD5)
		{
			try
			{
				Logger.Info("Computing setup file md5. Path: {0}", setupFullPath);

				var computedMd5 = MD5Utils.ComputeMD5(File.ReadAllBytes(setupFullPath));
				Logger.Info("MD5 computed. ComputedMD5: {0} - ActualMD5: {1}", computedMd5, actualMD5);

				return computedMd5 == actualMD5;
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "Setup file MD5 compute failed. ActualMD5: {0}", actualMD5);

				return false;
			}
		}

		/// <summary>
		/// Writes the whole byte array to the stream from CreateFile in one call. A null array
		/// throws, and that is reported as a failure.
		/// </summary>
		private bool CreateSetupFileOnDisk(string setupFullPath, byte[] file, string version)
		{
			try
			{
				using (var stream = Common.Helpers.Utils.CreateFile(setupFullPath))
				{
					stream.Write(file, 0, file.Length);
				}

				return true;
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "Setup file creation failed", version);

				return false;
			}
		}
		#endregion

		#region Path Methods
		private string GetUpdateConfigFilePath()
		{
			// The config path sits in the same data folder that CleanTempUpdateFiles scans, under
			// the same file name it matches.
			var path = Path.Combine(Application.BaseDirectoryPath, "data", "UpdateConfig.json");
			Logger.Debug("Update Config File Path: {0}", path);

			return path;
		}

		private string GetSetupFilePath(string latestVersion)
		{
			// The setup file name is the version string plus .exe; for example, 2.1.0 gives
			// data/2.1.0.exe. CheckUpdate and Update find the same file only when given the same
			// LatestVersion string.
			var path = Path.Combine(Application.BaseDirectoryPath, "data", latestVersion + ".exe");
			Logger.Debug("Setup File Path: {0}", path);

			return path;
		}

		#endregion

		#region Event Invocation Methods
		/// <summary>
		/// Handlers run synchronously on the caller's thread. The null-conditional invoke makes
		/// raising the event a no-op when nothing is subscribed.
		/// </summary>
		protected virtual void OnUpdateAvailable(UpdateAvailableArgs e)
		{
			UpdateAvailable?.Invoke(this, e);
		}

		protected virtual void OnUpdateNotAvailable()
		{
			UpdateNotAvailable?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void OnUpdateFailed(UpdateFailedArgs e)
		{
			UpdateFailed?.Invoke(this, e);
		}
		#endregion
	}

	/// <summary>
	/// Carries the fields a listener needs to act on an update. DownloadURL is filled from
	/// SetupUrl.
	/// </summary>
	public class UpdateAvailableArgs : EventArgs
	{
		public bool Forced { get; set; }
		public string LatestVersion { get; set; }
		public string DownloadURL { get; set; }
		public string Params { get; set; }
	}

	/// <summary>
	/// Both places that raise UpdateFailed set IsVerificationError to true. LatestVersionInfo
	/// carries the full version info that failed.
	/// </summary>
	public class UpdateFailedArgs : EventArgs
	{
		public bool IsVerificationError { get; set; }
		public Models.Update LatestVersionInfo { get; set; }
	}
}
