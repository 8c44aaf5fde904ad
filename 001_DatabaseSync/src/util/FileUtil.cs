/*
 * Reads a whole file as UTF-8 text, and hashes a file's bytes with MD5 into a lowercase hex string
 * of 32 characters with no dashes.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DatabaseSync.util {
	public class FileUtil {
		public static string ReadAllText(String path) {
			using (StreamReader reader = new StreamReader(path, Encoding.UTF8)) {
				String text = reader.ReadToEnd();
				reader.Close();
				reader.Dispose();
				return text;
			}
		}

		public static string fileToMD5(string filename) {
			using (var md5 = MD5.Create()) {
				using (var stream = File.OpenRead(filename)) {
					return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
				}
			}
		}
	}
}
