using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Program.Tests {
	// Runs the game as a user does: the player (stubs/Player) in a child process from the repository root,
	// with a script, and an application-data folder of its own (profiles, PlayerPrefs, errors.txt).
	public sealed class PlayerRun {
		public static readonly string RepoRoot = findRepoRoot();

		public readonly string AppData;
		private string myWorkingDirectory = RepoRoot;
		public string Output { get; private set; }
		public int ExitCode { get; private set; }

		public PlayerRun() {
			AppData = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(AppData);
		}

		// From now on the player runs from a copy of the repository's Assets whose sysConfig has these
		// settings changed, e.g. setSysConfig("DebugMode", "true", "CheatMode", "true").
		public void setSysConfig(params string[] keysAndValues) {
			changeConfig("sysConfig", keysAndValues);
		}

		// The same for appConfig, e.g. setAppConfig("useFish", "true").
		public void setAppConfig(params string[] keysAndValues) {
			changeConfig("appConfig", keysAndValues);
		}

		private void changeConfig(string name, string[] keysAndValues) {
			if (myWorkingDirectory == RepoRoot) {
				myWorkingDirectory = Path.Combine(AppData, "repo");
				string assets = Path.Combine(RepoRoot, "Assets");
				foreach (string file in Directory.GetFiles(assets, "*", SearchOption.AllDirectories)) {
					string copy = Path.Combine(myWorkingDirectory, Path.GetRelativePath(RepoRoot, file));
					Directory.CreateDirectory(Path.GetDirectoryName(copy));
					File.Copy(file, copy, true);
				}
			}
			string config = Path.Combine(myWorkingDirectory, "Assets/Resources/Common/Config/" + name + ".txt");
			string text = File.ReadAllText(config);
			for (int i = 0; i + 1 < keysAndValues.Length; i += 2) {
				text = Regex.Replace(text, "\"" + keysAndValues[i] + "\":[^,\n]*", "\"" + keysAndValues[i] + "\": " + keysAndValues[i + 1]);
			}
			File.WriteAllText(config, text);
		}

		// Runs the script's lines; a later run of the same PlayerRun sees what the earlier one saved.
		public string run(params string[] script) {
			string scriptFile = Path.Combine(AppData, "script.txt");
			File.WriteAllLines(scriptFile, script);
			ProcessStartInfo info = new ProcessStartInfo("dotnet") {
				WorkingDirectory = myWorkingDirectory,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
			info.ArgumentList.Add(scriptFile);
			info.Environment["XDG_CONFIG_HOME"] = AppData;
			using (Process process = Process.Start(info)) {
				System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
				Output = process.StandardOutput.ReadToEnd() + error.Result;
				if (!process.WaitForExit(120000)) {
					process.Kill(true);
				}
				ExitCode = process.ExitCode;
			}
			return Output;
		}

		// The part of the output after the script's line `> command` (its n-th occurrence, from 1).
		public string after(string command, int n = 1) {
			int at = -1;
			for (int i = 0; i < n; i++) {
				at = Output.IndexOf("> " + command + "\n", at + 1, StringComparison.Ordinal);
				if (at < 0) {
					return string.Empty;
				}
			}
			return Output.Substring(at);
		}

		// The repository root, two folders above this source file.
		private static string findRepoRoot([CallerFilePath] string sourceFile = "") {
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(sourceFile), "..", ".."));
		}
	}
}
