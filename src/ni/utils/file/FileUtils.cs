/*
 * Finds files that match one or more '|'-separated patterns, and deletes the matches in a single
 * folder by collecting them with getFiles first.
 */
using System.Collections.Generic;
using System.IO;

namespace ni.utils.file {
	/// <summary>
	/// A search pattern may join several patterns with '|', e.g. "profile*.txt|profile*.tmp".
	/// </summary>
	public static class FileUtils {
		public static void getFiles(List<string> result, string path, string searchPattern, SearchOption option) {
			// Each pattern runs its own search, so a file that matches two patterns is added to
			// the result twice.
			foreach (string pattern in searchPattern.Split('|')) {
				result.AddRange(Directory.GetFiles(path, pattern, option));
			}
		}

		public static void deleteFiles(string path, string searchPattern) {
			List<string> files = new List<string>();
			getFiles(files, path, searchPattern, SearchOption.TopDirectoryOnly);
			foreach (string file in files) {
				File.Delete(file);
			}
		}
	}
}
