/*
 * Implements the app's file contract on Android with System.IO: reading, writing, deleting and
 * listing files and directories. It also adds helpers that delete files older than a number of
 * days, copy a directory tree and pack files into a zip archive with SharpZipLib. The members keep
 * no shared state, and each call stands alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.OS;
using Fentetor.Apps.Common.Interfaces;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using Path = System.IO.Path;

namespace Fentetor.App2.Droid.PlatformServices
{
	public class FileAccess : IFileAccess
	{
		public byte[] Load(string filepath)
		{
			return File.ReadAllBytes(filepath);
		}

		public void Save(string filepath, byte[] data)
		{
			File.WriteAllBytes(filepath, data);
		}

		public void Save(string filepath, Stream data)
		{
			using (var file = File.Create(filepath))
			{
				// Rewinds first so the whole stream is written even if it was read before; the
				// stream must support seeking.
				data.Seek(0, SeekOrigin.Begin);
				data.CopyTo(file);
			}
		}

		public void Delete(string filepath)
		{
			File.Delete(filepath);
		}

		public void DeleteDir(string dirpath, bool recursive)
		{
			Directory.Delete(dirpath, recursive);
		}

		public bool FileExists(string filepath)
		{
			return File.Exists(filepath);
		}

		public bool DirExists(string dirpath)
		{
			return Directory.Exists(dirpath);
		}

		public void EnsureDirExists(string dirpath)
		{
			Directory.CreateDirectory(dirpath);
		}

		public string[] ListFiles(string dirpath, string searchpattern)
		{
			return Directory.GetFiles(dirpath, searchpattern);
		}

		/// <summary>
		/// The entries of files are names relative to dirPath, and the method returns how many it
		/// deleted. Example: with dauer 7, a file created 8 days 3 hours ago gives Days 8 &gt; 7
		/// and is deleted; one created 7 days 20 hours ago gives Days 7 and is kept.
		/// </summary>
		public int DeleteExpiredFiles(int dauer, string dirPath, string[] files)
		{
			int deletedFiles = 0;
			foreach (string file in files)
			{
				DateTime created = File.GetCreationTime(Path.Combine(dirPath, file));

				if (((DateTime.Now - created).Days > dauer) && File.Exists(Path.Combine(dirPath, file)))
				{
					File.Delete(Path.Combine(dirPath, file));
					deletedFiles++;
				}
			}
			return deletedFiles;
		}

		public string GetMedienverzeichnis()
		{
			string externalStorageDir = Android.OS.Environment.ExternalStorageDirectory.Path;
			return Path.Combine(externalStorageDir, "FentetorApp2Medien");
		}

		public string GetRessourcenverzeichnis()
		{
			string localAppDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			return Path.Combine(localAppDataFolder, "Ressourcen");
		}

		public void KopiereRessourcenDateien()
		{
		}

		public string GetTempDirectory()
		{
			return "";
		}

		/// <summary>
		/// Existing files in the destination are overwritten, and subdirectories are copied only
		/// when copySubDirs is true.
		/// </summary>
		public void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
		{
			DirectoryInfo dir = new DirectoryInfo(sourceDirName);

			if (!dir.Exists)
			{
				throw new DirectoryNotFoundException("Quellverzeichnis existiert nicht oder konnte nicht gefunden werden: " + sourceDirName);
			}

			// The source subdirectories are listed before the destination is created, so a
			// destination inside the source is not copied into itself.
			DirectoryInfo[] dirs = dir.GetDirectories();

			if (!Directory.Exists(destDirName))
			{
				Directory.CreateDirectory(destDirName);
			}

			FileInfo[] files = dir.GetFiles();
			foreach (FileInfo file in files)
			{
				string temppath = Path.Combine(destDirName, file.Name);
				file.CopyTo(temppath, true);
			}

			if (copySubDirs)
			{
				foreach (DirectoryInfo subdir in dirs)
				{
					string temppath = Path.Combine(destDirName, subdir.Name);
					DirectoryCopy(subdir.FullName, temppath, true);
				}
			}
		}

		/// <summary>
		/// Each entry keeps only the file name, so two files with the same name from different
		/// folders give duplicate entry names. Level 3 sets moderate compression on SharpZipLib's 0
		/// to 9 scale, and setting Password encrypts the entries.
		/// </summary>
		public void SchreibeZip(IEnumerable<string> files, string zipfile)
		{
			FileStream zipStream = File.Create(zipfile);
			ZipOutputStream zipOutput = new ZipOutputStream(zipStream);
			zipOutput.SetLevel(3);
			zipOutput.Password = "ZIP_PASSWORD_PLACEHOLDER";
			foreach (string file in files)
			{
				FileInfo fi = new FileInfo(file);
				string entryName = Path.GetFileName(file);
				var newEntry = new ZipEntry(entryName)
				{
					DateTime = fi.LastWriteTime,
					Size = fi.Length
				};

				zipOutput.PutNextEntry(newEntry);
				byte[] buffer = new byte[4096];

				using (FileStream fileStream = File.OpenRead(file))
				{
					StreamUtils.Copy(fileStream, zipOutput, buffer);
				}
				zipOutput.CloseEntry();
			}
			// With IsStreamOwner set, Close also closes the underlying FileStream.
			zipOutput.IsStreamOwner = true;
			zipOutput.Close();
		}
	}
}
