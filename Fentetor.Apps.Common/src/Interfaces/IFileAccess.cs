/*
 * File system contract for loading and saving bytes or streams, deleting files and directories,
 * and existence checks. It also covers listing by search pattern, removing expired files with an
 * int result, and locating the media, resource and temp directories. Its remaining members copy
 * resource files and directory trees and zip a list of files.
 */
using System.Collections.Generic;
using System.IO;

namespace Fentetor.Apps.Common.Interfaces
{
    public interface IFileAccess
    {
        byte[] Load(string filepath);

        void Save(string filepath, byte[] data);

        void Save(string filepath, Stream stream);

        void Delete(string filepath);

        void DeleteDir(string dirpath, bool recursive);

        bool FileExists(string filepath);

        bool DirExists(string filepath);

        void EnsureDirExists(string dirpath);

        string[] ListFiles(string dirpath, string searchpattern);

        int DeleteExpiredFiles(int dauer, string dirPath, string[] files);

        string GetMedienverzeichnis();

        string GetRessourcenverzeichnis();

        void KopiereRessourcenDateien();

        string GetTempDirectory();

        void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs);

        void SchreibeZip(IEnumerable<string> files, string zipfile);
    }
}
